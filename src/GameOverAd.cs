/*
 * Runs the game-over cross-promotion ad as one object that survives scene loads. On Awake it
 * fetches a JSON list of promoted packages when the network is reachable, saves it, keeps or
 * clears the image cache by version, and downloads each package's WebP image; offline it reuses
 * the saved JSON if both it and the image folder exist. ShowAd, called by GameOverPanel, first
 * puts up the static ad, then picks a package that is not installed and has a cached image, by
 * Option 1 (next in turn) or 2 (random). The chosen image fills the panel's Image and the button
 * opens that package's market page.
 */
using UnityEngine;
using System.IO;
using UnityEngine.UI;
using System;
using LitJson;
using System.Collections;
using System.Collections.Generic;

public class GameOverAd : MonoBehaviour
{
    private int VersionNum;
    /// <summary>
    /// Selection mode read from the JSON: 1 steps through packages in turn, 2 picks at random.
    /// </summary>
    int Option = 1;
    int entryCount = 1;
    /// <summary>
    /// Index of the last package shown; starting at -1 makes the first step in mode 1 land on 0,
    /// and it carries over between game overs since the object persists.
    /// </summary>
    int AdInt = -1;
    public static GameOverAd instance;
    string jsonURL = IconPromoAd.domainName + "games/android/crosspromotion/gameoverad/gamespromotion.JSON";
    string jsonIosURL = IconPromoAd.domainName + "games/ios/crosspromotion/gameoverad/gamespromotion.JSON";
    string jsonString;
    JsonData data;
    string GameURL;
    string filepath;
    /// <summary>
    /// 1 for landscape, 2 for portrait, set in Awake; any other orientation keeps 1.
    /// </summary>
    int screenOrientation = 1;
    int downloadedImgCount = 0;

    string[] packageNames;
    /// <summary>
    /// Packages with an image on disk, used by ShowAd when the folder holds fewer files than the
    /// JSON lists.
    /// </summary>
    string[] imageDownloadedPackageNames;

    public bool isAdLoaded = false;

    /// <summary>
    /// ShowAd picks a package only when one of these is set; otherwise the static ad stays.
    /// </summary>
    bool jsonDownloaded = false, usePreviousJson = false;
    Coroutine checkNetCoroutien;
    List<string> imageDownloadedPackageList = new List<string>();


    string imagesDirPath;
    [HideInInspector]
    public Sprite StaticAdImgLandscape;
    [HideInInspector]
    public Sprite StaticAdImgPortrait;

    string imagePath;
    string staticGameUrl = "market://details?id=com.jaltedex.cookinggame";
    public string gameName;

    private void Awake()
    {
        // A second copy is destroyed and returns before any setup, so only the first instance
        // downloads and holds state.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            DestroyObject(gameObject);
            return;
        }

        imagesDirPath = Application.persistentDataPath + "/crosspromotionimages/";
        filepath = Application.persistentDataPath + "/gamespromotion.JSON";

        Caching.CleanCache();

        if (Screen.orientation == ScreenOrientation.Portrait || Screen.orientation == ScreenOrientation.PortraitUpsideDown)
        {
            screenOrientation = 2;
        }
        else if (Screen.orientation == ScreenOrientation.LandscapeLeft || Screen.orientation == ScreenOrientation.LandscapeRight || Screen.orientation == ScreenOrientation.Landscape)
        {
            screenOrientation = 1;
        }


        if (InternetStatus())
        {
            StartCoroutine(DownloadCrossPromotionJSON());
        }
        else
        {
            // Offline, the saved JSON is used only when the image folder also exists; otherwise
            // both flags stay false and only the static ad shows.
            if (File.Exists(filepath) && System.IO.Directory.Exists(imagesDirPath))
            {
                UsePreviousJson();
            }
        }

    }

    string getUTCTime()
    {
        // Seconds since 1970 UTC, used as a query value so each request URL differs; 1700000000
        // seconds gives "?t=1700000000".
        int SinceEpoch = (int)DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
        return "?t=" + SinceEpoch.ToString();
    }

    IEnumerator DownloadCrossPromotionJSON()
    {
        WWW www = new WWW(jsonURL + getUTCTime());

        // Polled once per frame; if reachability drops the request is dropped and www is left
        // null, which makes the check below throw, and the catch then falls back to the saved
        // JSON.
        while (!www.isDone)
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
            if (www.error == null && www.isDone && www.bytes.Length > 0)
            {
                jsonString = www.text;

                if (jsonString != null)
                {
                    data = JsonMapper.ToObject(jsonString);
                    // The JSON needs Option, Version and a PackagesURL array whose items have a
                    // name; a missing key or a non-number throws and routes to UsePreviousJson.
                    Option = int.Parse(data["Option"].ToString());
                    VersionNum = int.Parse(data["Version"].ToString());
                    entryCount = data["PackagesURL"].Count;
                    packageNames = new string[entryCount];

                    try
                    {
                        if (File.Exists(filepath))
                        {
                            File.Delete(filepath);
                        }
                        // The raw response replaces the saved copy so a later offline start can
                        // reuse it.
                        File.WriteAllBytes(filepath, www.bytes);
                    }
                    catch (IOException ex)
                    {
                        Debug.Log("JSON File IO Error: " + ex.Message);
                    }

                    // The stored version is per gameName and reads 0 when unset; a higher version
                    // clears the image folder so every image is fetched again.
                    if (VersionNum > PlayerPrefs.GetInt("GameOverAdVersionNum" + gameName))
                    {
                        PlayerPrefs.SetInt("GameOverAdVersionNum" + gameName, VersionNum);

                        if (System.IO.Directory.Exists(imagesDirPath))
                        {
                            System.IO.Directory.Delete(imagesDirPath, true);
                        }

                        if (!System.IO.Directory.Exists(imagesDirPath))
                        {
                            System.IO.Directory.CreateDirectory(imagesDirPath);
                        }
                    }
                    else
                    {
                        if (!System.IO.Directory.Exists(imagesDirPath))
                        {
                            System.IO.Directory.CreateDirectory(imagesDirPath);
                        }
                    }

                    // Image downloads go on in the background, so ShowAd can run before they
                    // finish; it counts files on disk to decide what it may show.
                    StartCoroutine(DownloadImage());

                    jsonDownloaded = true;

                }
                else
                {
                    UsePreviousJson();
                }
            }
            else
            {
                UsePreviousJson();
            }
        }
        catch (Exception ex)
        {
            Debug.Log("Download Exception " + ex.Message);
            UsePreviousJson();
        }
    }

    IEnumerator DownloadImage()
    {
        // packageNames is filled here entry by entry, not during JSON parsing.
        for (int i = 0; i < entryCount; i++)
        {

            packageNames[i] = data["PackagesURL"][i]["name"].ToString();
            imagePath = imagesDirPath + packageNames[i];

            // Rejects names that resolve outside the image folder, such as "../x", and an empty
            // name, which resolves to the folder itself.
            if (!IsInsideImagesDir(imagePath))
            {
                Debug.Log("Invalid image name: " + packageNames[i]);
            }
            else if (!File.Exists(imagePath))
            {
                // Added before the download and removed again if the network drops or the request
                // reports an error.
                imageDownloadedPackageList.Add(packageNames[i]);
                WWW www = new WWW(GetImageURL(packageNames[i]));

                while (!www.isDone)
                {
                    if (!InternetStatus())
                    {
                        if (imageDownloadedPackageList.Contains(packageNames[i]))
                        {
                            imageDownloadedPackageList.Remove(packageNames[i]);
                        }
                        www.Dispose();
                        www = null;
                        break;
                    }
                    yield return null;
                }

                if (www != null)
                {
                    if (www.error == null && www.isDone && www.bytes.Length > 0)
                    {
                        try
                        {
                            File.WriteAllBytes(imagePath, www.bytes);
                        }
                        catch (IOException ex)
                        {
                            Debug.Log("Image File IO Error: " + ex.Message);
                        }

                    }
                    else
                    {
                        if (www.error != null)
                        {
                            if (imageDownloadedPackageList.Contains(packageNames[i]))
                            {
                                imageDownloadedPackageList.Remove(packageNames[i]);
                            }
                        }
                    }
                }
            }
            else
            {
                imageDownloadedPackageList.Add(packageNames[i]);
            }

            // After the last entry, the downloaded-only list is published only when the folder
            // still holds fewer files than entries; with a full folder ShowAd uses the full list
            // instead.
            if (i == entryCount - 1)
            {
                if (System.IO.Directory.GetFiles(imagesDirPath).Length < entryCount)
                {
                    downloadedImgCount = imageDownloadedPackageList.Count;
                    imageDownloadedPackageNames = imageDownloadedPackageList.ToArray();
                }
            }
        }
    }

    /// <summary>
    /// Same parsing as the online path without the version check; it still starts DownloadImage,
    /// which fetches only images missing from disk. Any exception is swallowed and leaves
    /// usePreviousJson false.
    /// </summary>
    void UsePreviousJson()
    {
        try
        {
            if (File.Exists(filepath))
            {
                jsonString = File.ReadAllText(filepath);
                if (jsonString != null)
                {
                    data = JsonMapper.ToObject(jsonString);
                    Option = int.Parse(data["Option"].ToString());
                    entryCount = data["PackagesURL"].Count;
                    packageNames = new string[entryCount];

                    if (!System.IO.Directory.Exists(imagesDirPath))
                    {
                        System.IO.Directory.CreateDirectory(imagesDirPath);
                    }

                    StartCoroutine(DownloadImage());

                    usePreviousJson = true;

                }

            }
        }
        catch (Exception)
        {
        }
    }


    private void Start()
    {

    }

    /// <summary>
    /// Returns only false; its real result is AdInt, set to the first index found whose app is not
    /// installed. Trace with count 3, option 1, index 3: wraps to 0; image 0 missing so index 1;
    /// app 1 installed so recurse with 2; app 2 not installed so AdInt = 2.
    /// </summary>
    private bool CheckAppInstalledOrNO(int index, int option, string[] packags, int count)
    {
        if (index > count - 1)
        {
            index = 0;
        }

        // Skips one entry without an image; the next index is not checked for an image before the
        // installed test.
        if (!File.Exists(GetImagePath(packags[index])))
        {
            index++;
        }

        if (index > count - 1)
        {
            index = 0;
        }
        if (checkPackageAppIsPresent(packags[index]))
        {
            if (option == 2)
            {
                // Mode 2 draws over the whole array length, not count.
                index = UnityEngine.Random.Range(0, packags.Length);
            }
            else if (option == 1)
            {
                index++;
            }
            return CheckAppInstalledOrNO(index, option, packags, count);
        }
        else
        {
            AdInt = index;
            return false;
        }
    }

    /// <summary>
    /// Returns false as soon as it finds a package that is not installed and has an image, so
    /// something can be shown; installed packages and ones without images leave it true. An empty
    /// array returns false. Example: installed, no image, then not installed with image gives
    /// false.
    /// </summary>
    private bool AllGamesInstalled(string[] packgs)
    {
        bool allInstalled = false;
        for (int i = 0; i < packgs.Length; i++)
        {
            if (checkPackageAppIsPresent(packgs[i]))
            {
                allInstalled = true;
            }
            else
            {

                if (!File.Exists(GetImagePath(packgs[i])))
                {
                    // A game whose image is missing can't be shown, so the next one is checked.
                    allInstalled = true;
                    continue;
                }
                else
                {
                    allInstalled = false;
                }

                break;

            }
        }
        return allInstalled;
    }

    /// <summary>
    /// Called when every listed package has an image on disk; it advances or randomizes AdInt, then
    /// lets CheckAppInstalledOrNO settle on a showable index.
    /// </summary>
    void CheckIt(Image img)
    {
        if (!AllGamesInstalled(packageNames))
        {
            if (Option == 2)
            {
                AdInt = UnityEngine.Random.Range(0, entryCount);
            }
            else if (Option == 1)
            {
                AdInt++;
            }

            if (!CheckAppInstalledOrNO(AdInt, Option, packageNames, entryCount))
            {
                GameURL = GetMarketURL(packageNames[AdInt]);
                AddOnClickListener();
                ShowWebPImage(GetImagePath(packageNames[AdInt]), img);
            }
        }

    }

    /// <summary>
    /// Same as CheckIt but over the packages that have images, bounded by downloadedImgCount; AdInt
    /// is shared with CheckIt and wraps inside CheckAppInstalledOrNO.
    /// </summary>
    void CheckItForDownloadedImagesOnly(Image img)
    {
        if (!AllGamesInstalled(imageDownloadedPackageNames))
        {
            if (Option == 2)
            {
                AdInt = UnityEngine.Random.Range(0, downloadedImgCount);
            }
            else if (Option == 1)
            {
                AdInt++;
            }
            if (!CheckAppInstalledOrNO(AdInt, Option, imageDownloadedPackageNames, downloadedImgCount))
            {
                GameURL = GetMarketURL(imageDownloadedPackageNames[AdInt]);
                AddOnClickListener();
                ShowWebPImage(GetImagePath(imageDownloadedPackageNames[AdInt]), img);
            }
        }
    }

    private void AddOnClickListener()
    {
        // Clearing first keeps repeated ShowAd calls from stacking click handlers;
        // GameOverPanel.instance must already be set.
        GameOverPanel.instance.promoAdButton.onClick.RemoveAllListeners();
        GameOverPanel.instance.promoAdButton.onClick.AddListener(() =>
        {
            OnClickAd();
        });
    }

    /// <summary>
    /// Returns null when the name leaves the folder or the file is missing; ShowWebPImage turns
    /// null into the static ad.
    /// </summary>
    public string GetImagePath(string imgName)
    {
        string filePath = imagesDirPath + imgName;

        if (IsInsideImagesDir(filePath) && File.Exists(filePath))
        {
            return filePath;
        }

        return null;
    }

    private bool IsInsideImagesDir(string path)
    {
        string baseFull = Path.GetFullPath(imagesDirPath);
        string full = Path.GetFullPath(path);
        // Strict prefix test on resolved paths; imagesDirPath ends in "/", so a sibling such as
        // "crosspromotionimagesX" does not match.
        return full.Length > baseFull.Length && full.StartsWith(baseFull, StringComparison.Ordinal);
    }

    private string GetMarketURL(string pckgName)
    {
        return "market://details?id=" + pckgName;
    }

    private string GetImageURL(string pckgName)
    {
        string imgURL = null;

        if (screenOrientation == 1)
        {
            imgURL = IconPromoAd.domainName + "games/android/crosspromotion/gameoverad/portrait-images/" + pckgName + ".webp";
        }
        else if (screenOrientation == 2)
        {
            imgURL = IconPromoAd.domainName + "games/android/crosspromotion/gameoverad/landscape-images/" + pckgName + ".webp";
        }



        return imgURL;
    }

    /// <summary>
    /// Any failure (null path, read error, decode error) falls back to the static ad; isAdLoaded is
    /// set only after a decoded image is shown.
    /// </summary>
    void ShowWebPImage(string ImagefilePath, Image img)
    {
        if (ImagefilePath != null)
        {
            try
            {
                byte[] bytes = System.IO.File.ReadAllBytes(ImagefilePath);
                WebP.Error error;
                var tex = WebP.Texture2DExt.CreateTexture2DFromWebP(
                           bytes, false, true, out error);

                // If decoding returns no texture this line throws and the catch shows the static
                // ad.
                tex.filterMode = FilterMode.Point;

                if (error == WebP.Error.Success)
                {
                    // Pivot (0,0) is the bottom-left corner of the sprite.
                    var sprite = Sprite.Create(tex, new UnityEngine.Rect(0, 0, tex.width, tex.height), new Vector2(0, 0));

                    img.sprite = sprite;
                    isAdLoaded = true;
                }
                else
                {
                    SetStaticApp(img);

                    Debug.LogError("Webp Load Error : " + error.ToString());
                }
            }
            catch (Exception ex)
            {
                SetStaticApp(img);

                Debug.LogError("Exception Error : " + ex.Message);
            }

        }
        else
        {

            SetStaticApp(img);
            Debug.LogError("File not found error ");
        }
    }

    public void OnClickAd()
    {
        Application.OpenURL(GameURL);
    }

    /// <summary>
    /// Reports only whether a network is reachable, not whether the server answers.
    /// </summary>
    public static bool InternetStatus()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return false;
        }
        return true;
    }

    private void SetStaticApp(Image img)
    {
        if (screenOrientation == 2)
        {
            img.sprite = StaticAdImgLandscape;
        }
        else
        {
            img.sprite = StaticAdImgPortrait;
        }

        // Pointing the button at the fixed game URL keeps it usable whenever the static image is
        // shown.
        GameURL = staticGameUrl;
        AddOnClickListener();
    }

    public void ShowAd(Image img)
    {
        // The static ad is set first, so it stays visible if any later step gives up.
        SetStaticApp(img);

        if (jsonDownloaded || usePreviousJson)
        {
            if (System.IO.Directory.Exists(imagesDirPath))
            {
                // E.g. entryCount 5 with 5 files uses CheckIt; 3 files with downloadedImgCount 3
                // uses the downloaded-only list; 3 files with downloadedImgCount still 0 keeps the
                // static ad.
                if (System.IO.Directory.GetFiles(imagesDirPath).Length >= entryCount)
                {
                    CheckIt(img);
                }
                else if (System.IO.Directory.GetFiles(imagesDirPath).Length < entryCount && downloadedImgCount > 0)
                {
                    CheckItForDownloadedImagesOnly(img);
                }
            }
        }
        else
        {

            SetStaticApp(img);

        }
    }

    /// <summary>
    /// Asks Android's PackageManager for all installed packages through JNI and looks for an exact
    /// name match; this needs the Android player and fetches the full list on each call.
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
