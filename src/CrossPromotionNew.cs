/*
 * Fills a scroll list with buttons for other games, each opening a store page when tapped. On
 * enable it removes earlier entries tagged prototype. If the device reports a network, it
 * downloads a JSON list in a coroutine; otherwise it shows eight bundled games. ProcessJSON
 * picks the list matching this object's tag and starts one coroutine per entry, which fetches a
 * WebP icon, makes a sprite and adds a button. Every request URL carries a seconds timestamp so a
 * cached copy is not reused.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Net.Sockets;
using LitJson;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using WebP;

public class CrossPromotionNew : MonoBehaviour
{
    private string ANDROID_JSON_URL = "http://promo.example/games/android/crosspromotion/newpromotion/gamepromotion.JSON";
    private string IOS_JSON_URL = "http://promo.example/games/ios/crosspromotion/newpromotion/gamepromotion.JSON";
    private JsonData jsonData;
    public GameObject button;
    public GameObject content;
    public Sprite[] GameImages;
    public string[] textfiles;
    public GameObject loading;
    private bool status;
    /// <summary>
    /// Shared by all icon coroutines and holds the sprite decoded most recently.
    /// </summary>
    private Sprite iconSprite;

    void OnEnable()
    {
        Debug.logger.logEnabled = false;
        // Runs on every enable so that reopening the panel does not add a second set of buttons.
        DestroyAll();
        if (InternetStatus())
        {
            StartCoroutine(DownloadJSON());
        }
        else
        {
            showDefaultGames();
        }
    }

    void DestroyAll()
    {
        GameObject[] goList = GameObject.FindGameObjectsWithTag("prototype");
        if (goList.Length > 0)
        {
            for (int i = 0; i < goList.Length; i++)
            {
                Destroy(goList[i]);
            }
        }
        Caching.CleanCache();
    }

    public void showDefaultGames()
    {
        loading.SetActive(false);
        // Needs at least eight entries in both GameImages and textfiles. Each sprite's name is
        // used as the store package id.
        for (int i = 0; i < 8; i++)
        {
            GameObject prefab = Instantiate(button);
            prefab.transform.SetParent(content.transform);
            prefab.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            prefab.gameObject.transform.GetChild(0).GetComponent<Image>().sprite = GameImages[i];
            prefab.gameObject.transform.GetChild(1).GetComponent<Text>().text = textfiles[i];
            // Declared inside the loop so each listener captures its own package rather than the
            // last one.
            string package = GameImages[i].name;
            prefab.GetComponent<Button>().onClick.AddListener(() => { OnClick(package); });
        }
    }

    IEnumerator DownloadJSON()
    {
        // Requests the Android list URL, then polls once a frame until the request finishes,
        // dropping it if reachability is lost.
        WWW www = new WWW(ANDROID_JSON_URL + getUTCTime());
        while (www != null && !www.isDone)
        {
            if (!InternetStatus())
            {
                www.Dispose();
                www = null;
                break;
            }
            yield return null;
        }
        try
        {
            if (www != null && www.error == null && www.isDone && www.bytes.Length > 0)
            {
                ProcessJSON(www.text);
                www.Dispose();
                www = null;
            }
            else if (www != null)
            {
                www.Dispose();
            }
        }
        catch (Exception e) { Debug.Log("Download Exception" + e.Message); }
    }

    void ProcessJSON(string jsonString)
    {
        if (jsonString != null)
        {
            jsonData = JsonMapper.ToObject(jsonString);
            int length = 0;
            string tab = string.Empty;
            // Any tag other than gamequit or gameover leaves length at 0, so no buttons are made.
            if (this.gameObject.tag == "gamequit")
            {
                length = jsonData["game_quit_games"].Count;
                tab = "game_quit_games";
            }
            else if (this.gameObject.tag == "gameover")
            {
                length = jsonData["game_over_games"].Count;
                tab = "game_over_games";
            }
            for (int i = 0; i < length; i++)
            {
                if (InternetStatus())
                {
                    // Each entry gets its own index and the total, so only the coroutine for the
                    // last entry hides the loading indicator, and only if its download succeeds.
                    StartCoroutine(DownloadICON(jsonData[tab][i]["app_name"].ToString(), jsonData[tab][i]["app_package"].ToString(), jsonData[tab][i]["icon_url"].ToString(), length, i));
                }
            }
        }
    }

    /// <summary>
    /// Waits for the icon, decodes it from WebP and builds a button showing the app name with a
    /// click handler for the package. A failed download adds nothing.
    /// </summary>
    IEnumerator DownloadICON(string name, string package, string url, int length, int i)
    {

        WWW www = new WWW(url + getUTCTime());
        yield return www;
        while (www != null && !www.isDone)
        {
            if (!InternetStatus())
            {
                www.Dispose();
                www = null;
                break;
            }
        }
        if (www != null && www.error == null && www.isDone && www.bytes.Length > 0)
        {
            iconSprite = ConvertToWebP(www.bytes);
            GameObject prefab = Instantiate(button);
            prefab.transform.SetParent(content.transform);
            prefab.transform.localScale = new Vector3(3.0f, 3.0f, 3.0f);
            prefab.gameObject.transform.GetChild(0).GetComponent<Image>().sprite = iconSprite;
            prefab.gameObject.transform.GetChild(1).GetComponent<Text>().text = name;
            prefab.transform.parent = content.transform;
            // After being parented to content, the button ends at scale 1.
            prefab.transform.localScale = new Vector3(1f, 1f, 1);
            prefab.GetComponent<Button>().onClick.AddListener(() => { OnClick(package); });
            if (i + 1 == length)
                loading.SetActive(false);
            www.Dispose();
            www = null;
        }
        else if (www != null)
        {
            www.Dispose();
        }
    }

    private void OnClick(string pckgName)
    {
        Application.OpenURL("market://details?id=" + pckgName);
    }

    /// <summary>
    /// Returns null when bytes are null, when decoding reports an error, or when anything throws;
    /// each case is logged. The sprite covers the whole texture with its pivot at the bottom-left,
    /// and point filtering keeps pixels sharp.
    /// </summary>
    Sprite ConvertToWebP(byte[] bytes)
    {
        Sprite sprite = null;
        if (bytes != null)
        {
            try
            {
                Error error;
                var texture = WebP.Texture2DExt.CreateTexture2DFromWebP(bytes, false, true, out error);
                texture.filterMode = FilterMode.Point;
                if (error == Error.Success)
                {
                    sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
                }
                else
                {
                    Debug.LogError("Webp Load Error : " + error);
                }
            }
            catch (Exception e)
            {
                Debug.LogError("Exception Error : " + e.Message);
            }
        }
        else
        {
            Debug.LogError("File not found error ");
        }
        return sprite;
    }

    private string getUTCTime()
    {
        // Counts whole seconds since 1970 UTC, cast to int. A time 90 seconds after that point
        // gives "?t=90".
        int SinceEpoch = (int)DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
        return "?t=" + SinceEpoch;
    }

    /// <summary>
    /// Returns false only when Unity reports no reachability. Any carrier or local network counts
    /// as online without testing a real connection.
    /// </summary>
    public static bool InternetStatus()
    {
        bool status = true;
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            status = false;
        }
        return status;
    }

    /// <summary>
    /// Asks the Android package manager for a launch intent for bundleID. A null result, or an
    /// exception from that call, means the app is not installed.
    /// </summary>
    public bool IsAppInstalled(string bundleID)
    {
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
        AndroidJavaObject launchIntent = null;
        try
        {
            launchIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", bundleID);
        }
        catch (Exception ex)
        {
            Debug.Log("exception" + ex.Message);
        }
        if (launchIntent == null)
            return false;
        else
            return true;
    }

    /// <summary>
    /// Requests a quit and then kills the current process.
    /// </summary>
    public void QuitApplication()
    {
        Application.Quit();
        System.Diagnostics.Process.GetCurrentProcess().Kill();
    }
}
