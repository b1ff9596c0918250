/*
 * Shows one promoted-app icon with its game name while the object is enabled and the network is
 * reachable. OnEnable downloads a JSON list of packages and names; DownloadAndShowIcon picks a
 * random package that is not installed, then shows its cached WebP icon or downloads one into the
 * icon folder. JSONTRUE and the button are turned on only after an icon decodes, and OpenGame
 * opens the store page of the shown package. The first Awake in a run clears the icon folder once
 * it holds more than 10 files.
 */
using UnityEngine;
using System.IO;
using UnityEngine.UI;
using UnityEngine.Networking;
using System.Collections;
using System;
using LitJson;

public class IconPromoAd : MonoBehaviour
{
    public static string domainName = "http://crosspromo.example/";
    public static IconPromoAd instance;
    /// <summary>
    /// Static, so it survives scene loads and the cache check runs only on the first Awake of the
    /// run.
    /// </summary>
    public static bool OnGameStart = true;
    public Button ICONPromoButton;
    public Image ICON;
    public Text ICONPromoText;
    UnityWebRequest www;
    private JsonData data;
    private string[] packageNames, gameNames;
    private int entryCount;
    public int indexposition;
    private string currentAppOnPromo;
    private Sprite sprite;
    public GameObject JSONTRUE;

    string iconsDirPath;

    string imagePath;
    private string[] iconDownloadedPackageNames;

    private void Awake()
    {
        iconsDirPath = Application.persistentDataPath + "/iconspromo/";

        if (OnGameStart)
        {
            // More than 10 cached icons removes the whole folder, which is then recreated empty
            // below.
            if (System.IO.Directory.Exists(iconsDirPath) && System.IO.Directory.GetFiles(iconsDirPath).Length > 10)
            {
                System.IO.Directory.Delete(iconsDirPath, true);
            }

            if (!System.IO.Directory.Exists(iconsDirPath))
            {
                System.IO.Directory.CreateDirectory(iconsDirPath);
            }
            OnGameStart = false;
        }
    }

    private void OnEnable()
    {
        if (instance == null)
        {
            instance = this;
        }

        if (InternetStatus())
        {
            currentAppOnPromo = string.Empty;
            // The button and JSONTRUE stay off until an icon has been shown.
            ICONPromoButton.interactable = false;

            JSONTRUE.SetActive(false);
            StartCoroutine(DownloadJSONAsset());
        }
        else
        {
            JSONTRUE.SetActive(false);
        }
    }

    public static bool InternetStatus()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return false;
        }

        return true;
    }

    public void OpenGame()
    {
        if (currentAppOnPromo != null)
        {
            Application.OpenURL("market://details?id=" + currentAppOnPromo);
        }
    }

    IEnumerator DownloadJSONAsset()
    {

        using (UnityWebRequest www = UnityWebRequest.Get(domainName + "games/android/crosspromotion/iconpromotion/nssproductapps.JSON" + getUTCTime()))
        {
            yield return www.Send();
            while (!www.isDone)
            {
                if (!InternetStatus())
                {
                    break;
                }
            }
            // A network or HTTP error, or an empty body, leaves the promo hidden.
            if (www.isNetworkError || www.isHttpError || www.downloadHandler.text.Length <= 0)
            {
            }
            else
            {
                if (www.downloadHandler.text != null)
                {
                    data = JsonMapper.ToObject(www.downloadHandler.text);
                    // The JSON needs an iconspromoapps array whose items carry packageid and
                    // gamename; the two arrays share one index.
                    entryCount = data["iconspromoapps"].Count;
                    packageNames = new string[entryCount];
                    gameNames = new string[entryCount];
                    for (int i = 0; i < entryCount; i++)
                    {
                        packageNames[i] = data["iconspromoapps"][i]["packageid"].ToString();
                        gameNames[i] = data["iconspromoapps"][i]["gamename"].ToString();
                    }

                    DownloadAndShowIcon();
                }
            }
        }
    }

    string getUTCTime()
    {
        int SinceEpoch = (int)DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
        return "?t=" + SinceEpoch.ToString();
    }

    public string GetImagePath(string imgName)
    {
        string filePath = iconsDirPath + imgName;

        if (IsInsideIconsDir(filePath) && System.IO.File.Exists(filePath))
        {
            return filePath;
        }

        return null;
    }

    private bool IsInsideIconsDir(string path)
    {
        string baseFull = Path.GetFullPath(iconsDirPath);
        string full = Path.GetFullPath(path);
        return full.Length > baseFull.Length && full.StartsWith(baseFull, StringComparison.Ordinal);
    }

    /// <summary>
    /// The label comes from indexposition, so callers set indexposition to the same index first, as
    /// DownloadAndShowIcon does.
    /// </summary>
    public void ShowIconAtIndex(int index)
    {
        ShowWebPIcon(GetImagePath(packageNames[index]));
    }

    void ShowWebPIcon(string ImagefilePath)
    {
        // A missing or invalid file is only logged; the button and JSONTRUE stay as they were.
        if (ImagefilePath != null)
        {
            try
            {
                byte[] bytes = System.IO.File.ReadAllBytes(ImagefilePath);
                WebP.Error error;
                var tex = WebP.Texture2DExt.CreateTexture2DFromWebP(
                           bytes, false, true, out error);

                tex.filterMode = FilterMode.Point;

                if (error == WebP.Error.Success)
                {
                    var sprite = Sprite.Create(tex, new UnityEngine.Rect(0, 0, tex.width, tex.height), new Vector2(0, 0));

                    ICON.sprite = sprite;
                    ICONPromoButton.interactable = true;
                    ICONPromoText.text = gameNames[indexposition];
                    JSONTRUE.SetActive(true);
                }
                else
                {
                    Debug.LogError("Webp Load Error : " + error.ToString());
                }
            }
            catch (Exception ex)
            {
                Debug.LogError("Exception Error : " + ex.Message);
            }

        }
        else
        {
            Debug.LogError("File not found error ");
        }
    }

    public void DownloadAndShowIcon()
    {
        // Makes up to as many random picks as there are packages, with repeats allowed; e.g. with
        // 4 packages, picks 2, 2 (both installed) then 0 (not installed) show package 0.
        for (int i = 0; i < packageNames.Length; i++)
        {
            int r = UnityEngine.Random.Range(0, packageNames.Length);
            string pack = packageNames[r];
            bool checkIfInstalled = checkPackageAppIsPresent(pack);

            if (!checkIfInstalled)
            {
                // Ends the loop after the current pick so only one icon is fetched.
                i = packageNames.Length;

                try
                {
                    indexposition = r;

                    currentAppOnPromo = packageNames[r];
                    // A cached icon is reused; otherwise it is downloaded, saved and shown in one
                    // step.
                    if (!System.IO.File.Exists(iconsDirPath + packageNames[r]))
                    {
                        Download(domainName + "games/android/crosspromotion/iconpromotion/100x100/" + packageNames[r] + ".webp" + getUTCTime(), r);
                    }
                    else
                    {
                        ShowIconAtIndex(r);
                    }
                }
                catch (System.Net.Sockets.SocketException)
                {
                    break;
                }
                catch (Exception)
                {
                    break;
                }
            }

        }

    }

    /// <summary>
    /// Waits in a loop without yielding, so the caller does not continue until the request ends or
    /// reachability drops.
    /// </summary>
    public void Download(string url, int index)
    {
        WWW www = new WWW(url);
        while (!www.isDone)
        {
            if (!InternetStatus())
            {
                www.Dispose();
                www = null;
                break;
            }
        }
        if (www != null)
        {
            if (www.error == null && www.isDone && www.bytes.Length > 0)
            {
                imagePath = iconsDirPath + packageNames[index];
                try
                {
                    // The icon is saved only when its name stays inside the icon folder; decoding
                    // below uses the downloaded bytes either way.
                    if (IsInsideIconsDir(imagePath))
                    {
                        File.WriteAllBytes(imagePath, www.bytes);
                    }
                }
                catch (IOException ex)
                {
                    Debug.Log("JSON File IO Error: " + ex.Message);
                }

                try
                {
                    WebP.Error error;
                    var tex = WebP.Texture2DExt.CreateTexture2DFromWebP(
                            www.bytes, false, true, out error);

                    tex.filterMode = FilterMode.Point;

                    if (error == WebP.Error.Success)
                    {
                        var sprite = Sprite.Create(tex, new UnityEngine.Rect(0, 0, tex.width, tex.height), new Vector2(0, 0));

                        ICON.sprite = sprite;
                        ICONPromoButton.interactable = true;
                        ICONPromoText.text = gameNames[indexposition];
                        JSONTRUE.SetActive(true);
                    }
                    else
                    {
                        Debug.LogError("Webp Load Error : " + error.ToString());
                    }
                }
                catch (Exception ex)
                {
                    Debug.LogError("Exception Error : " + ex.Message);
                }
            }
            www.Dispose();
        }
    }


    /// <summary>
    /// Looks for an exact match among Android's installed packages through JNI, fetching the full
    /// list on each call; it needs the Android player.
    /// </summary>
    bool checkPackageAppIsPresent(string package)
    {
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject PackageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
        AndroidJavaObject appList = PackageManager.Call<AndroidJavaObject>("getInstalledPackages", 0);

        int size = appList.Call<int>("size");
        for (int i = 0; i < size; i++)
        {
            AndroidJavaObject appInfo = appList.Call<AndroidJavaObject>("get", i);
            string packageNew = appInfo.Get<string>("packageName");
            if (packageNew.CompareTo(package) == 0)
            {
                return true;
            }
        }
        return false;
    }
}
