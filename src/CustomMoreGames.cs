/*
 * Builds and shows a scrolling list of other games to promote. A JSON list of package and game
 * names is fetched, one button per entry is cloned from a prefab, and each button's WebP icon is
 * downloaded and cached under the persistent data path. ShowMoreGames is the entry point: it
 * starts DownloadJSON, which parses the list and, through WaitToInstantiating, calls
 * StartInstantiating, which in turn starts DownloadImages. Progress is shared through the
 * jsonDownloaded, allGamesInstatiated, allImagesDownloaded and coroutienCalled flags, so a later
 * click resumes at the first unfinished stage. When the connection drops mid-download, CheckNet
 * polls once a second and restarts the JSON or icon stage.
 */
using UnityEngine;
using System.IO;
using System.Collections;
using LitJson;
using UnityEngine.UI;
using System;
using UnityEngine.Networking;
using WebP;

/// <summary>
/// Singleton component kept across scene loads; it must sit on the object that also carries the
/// CanvasScaler read in ResetLayoutSizes.
/// </summary>
public class CustomMoreGames : MonoBehaviour
{

    /// <summary>
    /// Package name of the running game. The entry matching it gets no button and no icon download;
    /// when this is null, no buttons are created and no icons are fetched at all.
    /// </summary>
    public string gameIdentifier;

    /// <summary>
    /// Reference width of the CanvasScaler, used as the width of every row.
    /// </summary>
    float canvasWidth;
    

    string jsonString;
    /// <summary>
    /// Parsed JSON root; its PackagesURL array is the source of the name arrays below.
    /// </summary>
    JsonData data;
    string ImgURL;
    string GameURL;
    string filepath;
    /// <summary>
    /// Number of PackagesURL entries; it sizes games, gameNames and packageNames, which share one
    /// index.
    /// </summary>
    int entryCount;
    string[] packageNames;
    string[] gameNames;
    

    /// <summary>
    /// Set by the first Awake; any later copy destroys its own GameObject.
    /// </summary>
    public static CustomMoreGames instance=null;
    /// <summary>
    /// Row, icon, install-button, strip and close-button sizes and the font sizes below are filled
    /// per orientation by ResetLayoutSizes.
    /// </summary>
    Vector2 buttonsize;
    Vector2 iconSize;
    Vector2 InstalBtnSize;
    Vector2 stripSize;
    Vector2 btnsize;
    Vector2 closebtnsize;
    int GameNameTextSize;
    int TitleTextSize;

    [HideInInspector]
    public RectTransform ScrollRect;
    [HideInInspector]
    public GameObject parentobj;
    [HideInInspector]
    public GameObject gamePrefab;
    [HideInInspector]
    public GameObject AdPanel;
    [HideInInspector]
    public GameObject stripImg;
    [HideInInspector]
    public GameObject closeButtonImg;
    [HideInInspector]
    public GameObject btn;
    [HideInInspector]
    public Text titleText;
    GameObject[] gameButtons;
    /// <summary>
    /// Set by ShowMoreGames so the panel opens by itself once instantiation or icon downloading
    /// finishes; each place that opens the panel for it clears it.
    /// </summary>
    bool alreadyClicked;
    bool jsonDownloaded;
    /// <summary>
    /// Set when the last entry's slot is processed in StartInstantiating; DownloadImages does
    /// nothing until it is true.
    /// </summary>
    bool allGamesInstatiated;
    bool allImagesDownloaded;
    /// <summary>
    /// True while DownloadImages is fetching an icon; CheckNet and ShowMoreGames skip restarting
    /// downloads while it is set, and it is cleared whenever the connection is found lost.
    /// </summary>
    bool coroutienCalled;
    /// <summary>
    /// Set when creating an icon request throws, which also ends that download walk.
    /// </summary>
    bool exception;
    bool AllCoroutiensStopped;
    /// <summary>
    /// Keeps the buttons from being built twice when the JSON is fetched again.
    /// </summary>
    bool alreadyStartedInstatiating;
    /// <summary>
    /// Icon cache folder holding one file per package, named by the package name with no extension;
    /// its file count is compared with entryCount-failedtoDownload to decide that all icons are in.
    /// </summary>
    string iconsPath;
    [HideInInspector]
	public bool MoreGamesShown;
    /// <summary>
    /// One clone per JSON entry, indexed like packageNames; the slot for the running game's package
    /// stays null.
    /// </summary>
    GameObject[] games;
    /// <summary>
    /// Coroutine handles are stopped before being restarted so only one of each runs at a time.
    /// </summary>
    Coroutine DownloadCoroutien;
    Coroutine checkNetCoroutien;
    /// <summary>
    /// Count of icon requests that came back with an error; it is subtracted from entryCount in the
    /// all-downloaded checks and is only ever incremented.
    /// </summary>
    int failedtoDownload;
    [HideInInspector]
    public Text NoMoreGamesText;

    

    /// <summary>
    /// Sets up the singleton, prepares the icon cache folder and sizes the layout.
    /// </summary>
    void Awake()
    {
		
        #region 
        Caching.CleanCache();
        // A second instance destroys its own GameObject and returns before touching any files.
        if (instance == null) { instance = this; DontDestroyOnLoad(this); }
        else { DestroyObject(this.gameObject); return; }
        #endregion 
        filepath = Application.persistentDataPath + "/moregames.JSON";
        iconsPath = Application.persistentDataPath + "/moregamesicons/";
        #region Delete Old MoreGames Icons Directory
        // The PlayerPrefs key makes this a one-time wipe: the icon folder is deleted recursively
        // once, and after the key is 1 the cached icons are kept across launches.
        if (Directory.Exists(iconsPath) && PlayerPrefs.GetInt("DeleteOldMoreGamesIcons") != 1)
        {
            Directory.Delete(iconsPath, true);
            PlayerPrefs.SetInt("DeleteOldMoreGamesIcons", 1);
            if (!Directory.Exists(iconsPath))
            {
                Directory.CreateDirectory(iconsPath);
            }
        }
        #endregion
        // Creates the folder on first run or when it has been removed.
        if (!Directory.Exists(iconsPath))
        {
            Directory.CreateDirectory(iconsPath);
        }
        // ResetLayoutSizes reads the CanvasScaler and the assigned UI references, so these must
        // already be set when Awake runs.
        ResetLayoutSizes();
    }

    #region Download JSON
/// <summary>
/// Fetches the list, caches it to filepath, parses it into the name arrays and starts
/// instantiating. Any old cached file is deleted first, so a failed fetch leaves no list on disk.
/// </summary>
IEnumerator DownloadJSON()
    {
        if (File.Exists(filepath))
        {
            File.Delete(filepath);
        }

        // getUTCTime appends a seconds-since-epoch query, giving each request a distinct URL.
        WWW www_JSON = new WWW(IconPromoAd.domainName + "games/android/crosspromotion/moregames/moregames.JSON" + getUTCTime());
        // Polls once per frame; losing the connection disposes and nulls the request, so the block
        // below is skipped and jsonDownloaded stays false for a later retry.
        while (!www_JSON.isDone)
        {
          if (!InternetStatus())
          {
              www_JSON.Dispose();
              www_JSON = null;
              break;
          }
          yield return null;
        }

        try
        {
            // Only a finished request with no error and a non-empty body is used.
            if (www_JSON != null && www_JSON.error == null && www_JSON.isDone && www_JSON.bytes.Length > 0)
            {
                try
                {
                    File.WriteAllBytes(filepath, www_JSON.bytes);
                }
                catch (IOException ex)
                {
                    Debug.Log("JSON Download Error: " + ex.Message);
                }
                jsonDownloaded = true;
                // The text is read back from the file just written.
                jsonString = File.ReadAllText(filepath);
                if (jsonString != null)
                {
                    // A malformed text or a missing PackagesURL, gamename or packagename key ends
                    // in the outer catch, which only logs it.
                    data = JsonMapper.ToObject(jsonString);
                    entryCount = data["PackagesURL"].Count;

                    gameNames = new string[entryCount];
                    packageNames = new string[entryCount];
                    for (int i = 0; i < entryCount; i++)
                    {
                        gameNames[i] = data["PackagesURL"][i]["gamename"].ToString();
                        packageNames[i] = data["PackagesURL"][i]["packagename"].ToString();
                    }
                    games = new GameObject[entryCount];
                    if (jsonDownloaded)
                    {
                        if (!alreadyStartedInstatiating)
                        {
                            // Instantiation is handed to a separate coroutine that waits briefly
                            // before building the buttons.
                            StartCoroutine(WaitToInstantiating());
                        }
                    }

                }
            }
        }
        catch(Exception e)
        {
            Debug.Log("Download Exception" + e.Message);
        }
    }
#endregion

    string getUTCTime()
    {
        // Example: 1700000000 whole seconds since the Unix epoch gives "?t=1700000000".
        int seconds = (int)DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
        return "?t=" + seconds.ToString();
    }

    #region
    /// <summary>
    /// Waits 0.1 s, builds the buttons if that has not started yet, then shows the no-more-games
    /// text when every listed package is installed.
    /// </summary>
    IEnumerator WaitToInstantiating()
    {
        yield return new WaitForSeconds(0.1f);
        if (jsonDownloaded && !alreadyStartedInstatiating)
        {
            StartInstantiating();
        }
        if (AllGamesInstalled(packageNames))
        {
            NoMoreGamesText.gameObject.SetActive(true);
        }
    }
    #endregion

    /// <summary>
    /// True only when every package is installed; the loop stops at the first missing one. An empty
    /// array gives false, and each name triggers a full scan of installed packages.
    /// </summary>
    bool AllGamesInstalled(string[] packgs)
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
                allInstalled = false;
                break;
            }
        }
        return allInstalled;
    }

    /// <summary>
    /// Entry point for the more-games button. It records the click so whichever stage finishes next
    /// opens the panel, opens at once when everything is ready, or else starts the missing stage.
    /// Without internet nothing is started and alreadyClicked stays set.
    /// </summary>
    public void ShowMoreGames()
    {
        alreadyClicked = true;

        // jsonDownloaded is checked before AllGamesInstalled, so packageNames exists; with every
        // package installed the panel opens showing the no-more-games text.
        if (InternetStatus() && jsonDownloaded && AllGamesInstalled(packageNames))
        {
            AdPanel.SetActive(true);
            NoMoreGamesText.gameObject.SetActive(true);
        }

        #region already downloded and globals / gloabl downloded and not loaded
        if (InternetStatus() && jsonDownloaded && allGamesInstatiated) //already downloded
        {
            AdPanel.SetActive(true);
            // Images are resumed only when no fetch is in flight, and the old coroutine is stopped
            // first so two never walk the list together.
            if (!allImagesDownloaded && !coroutienCalled )
            {
                if (DownloadCoroutien != null)
                {
                    StopCoroutine(DownloadCoroutien);
                }
                DownloadCoroutien = StartCoroutine(DownloadImages());
            }

		

			MoreGamesShown = true;

        }
        else if (InternetStatus())
        {
            if (!jsonDownloaded)
            {
                StartCoroutine(DownloadJSON());
            }
            

            else
            {
                // The JSON is in, but the buttons may not be built yet; DownloadImages then does
                // nothing, and StartInstantiating starts it again itself.
                if (DownloadCoroutien != null)
                {
                    StopCoroutine(DownloadCoroutien);
                }
                DownloadCoroutien = StartCoroutine(DownloadImages());
            }
        }
        #endregion
    }
    
    #region Coroutien
    /// <summary>
    /// Retry loop started when a download is cut off by a lost connection. After 1 s, and then
    /// every second until allImagesDownloaded, it restarts the JSON or icon stage whenever the
    /// network is reachable and no icon fetch is running. While offline it clears coroutienCalled
    /// so the next online tick can restart. CloseIt and DownloadImages stop it.
    /// </summary>
    IEnumerator CheckNet()
    {
        yield return new WaitForSeconds(1f);
        if (CustomMoreGames .InternetStatus() && !coroutienCalled)
        {
            if (!jsonDownloaded)
            {
                StartCoroutine(DownloadJSON());
            }

            else
            {
                if (DownloadCoroutien != null)
                {
                    StopCoroutine(DownloadCoroutien);
                }
                DownloadCoroutien = StartCoroutine(DownloadImages());
            }
        }
        else if (!CustomMoreGames .InternetStatus())
        {
            coroutienCalled = false;
        }

        while (!allImagesDownloaded)
        {
            if (CustomMoreGames .InternetStatus() && !coroutienCalled)
            {
                if (!jsonDownloaded)
                {
                    StartCoroutine(DownloadJSON());
                }

                else
                {
                    if (DownloadCoroutien != null)
                    {
                        StopCoroutine(DownloadCoroutien);
                    }
                    DownloadCoroutien = StartCoroutine(DownloadImages());
                }
            }
            else if (!CustomMoreGames .InternetStatus())
            {
                coroutienCalled = false;
            }
            yield return new WaitForSeconds(1f);
        }
    }
    #endregion
    /// <summary>
    /// Icon URL for a package: a 100x100 WebP named after the package, followed by the time query.
    /// </summary>
    string GetImageURL(string pckgName)
    {
        return (IconPromoAd .domainName + "games/android/crosspromotion/moregames/100x100/" + pckgName + ".webp" + getUTCTime());
    }

    void OnClick(string pckgName)
    {
        Application.OpenURL("market://details?id=" + pckgName);
    }

    #region Close Ad
    /// <summary>
    /// Hides the panel after a short delay, resets the list position, and then stops CheckNet; an
    /// icon download already running keeps going.
    /// </summary>
    public void CloseAd()
    {
        StartCoroutine(CloseIt());
    }

    IEnumerator CloseIt()
    {
        yield return new WaitForSeconds(0.2f);
        AdPanel.SetActive(false);
        // Resets the list content's position for the next opening.
        parentobj.GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 0);
        yield return new WaitForSeconds(0.2f);
        // MoreGamesShown is cleared only after a second 0.2 s delay.
        MoreGamesShown = false;
        if (checkNetCoroutien != null)
        {
            StopCoroutine(checkNetCoroutien);
        }
    }
#endregion

    /// <summary>
    /// Walks the packages in order, downloading each missing icon, saving it to the cache, setting
    /// it on that button and showing the button if the package is not installed. Nothing happens
    /// until both the list and the buttons exist. Losing the connection ends the walk and hands
    /// over to CheckNet, which calls this again later; icons already on disk are skipped, so a
    /// restart resumes at the first missing one.
    /// </summary>
    IEnumerator DownloadImages()
    {
        string filename = null;

        if (jsonDownloaded && allGamesInstatiated)
        {

            #region
            if (!allImagesDownloaded)
            {
                for (int i = 0; i < packageNames.Length; i++)
                {
                    filename = iconsPath + packageNames[i];

                    // Existing files and the running game's entry are skipped. coroutienCalled is
                    // raised so CheckNet and ShowMoreGames do not restart this while the fetch
                    // runs.
                    if (!File.Exists(filename) && InternetStatus() && gameIdentifier != null && gameIdentifier != packageNames[i])
                    {
                        coroutienCalled = true;
                        if (checkNetCoroutien != null)
                        {
                            StopCoroutine(checkNetCoroutien);
                        }
                        WWW www_Img;
                        {
                            // If creating the request throws, the whole walk stops.
                            try
                            {
                                www_Img = new WWW(GetImageURL(packageNames[i]));
                                exception = false;
                            }
                            catch (Exception)
                            {
                                exception = true;
                                break;
                            }
                        }


                        // Waits in 1 s steps while online; going offline disposes the request and
                        // starts CheckNet, leaving www_Img null so the save step below is skipped.
                        while (!www_Img.isDone)
                        {
                            #region
                            if (InternetStatus())
                            {

                                yield return new WaitForSeconds(1f);

                            }
                            else if (!InternetStatus())
                            {
                                if (www_Img != null)
                                {
                                    www_Img.Dispose();
                                    www_Img = null;

                                    coroutienCalled = false;
                                    if (checkNetCoroutien != null)
                                    {
                                        StopCoroutine(checkNetCoroutien);
                                    }
                                    checkNetCoroutien = StartCoroutine(CheckNet());
                                }
                                break;
                            }
                            #endregion
                        }

                        if (www_Img != null && InternetStatus())
                        {
                            // The bytes are cached first and then decoded as WebP for the button's
                            // sprite. The icon's first child, which is shown while no icon file
                            // exists, is hidden.
                            if (www_Img.error == null && www_Img.texture != null && www_Img.isDone && www_Img.bytes.Length > 0)
                            {
                                #region
                                try
                                {
                                    File.WriteAllBytes(filename, www_Img.bytes);

                                    // The slot is null for the running game's entry.
                                    if (games[i] != null)
                                    {
                                        games[i].transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
                                        games[i].transform.GetChild(0).GetComponent<Image>().sprite = ConvertToWebP(www_Img.bytes);
                                        if (!checkPackageAppIsPresent(packageNames[i]))
                                        {
                                            games[i].SetActive(true);
                                        }
                                    }
                                }
                                catch (IOException ex)
                                {
                                    Debug.Log( "Icons Download Error" + ex.Message);
                                }
                                #endregion
                            }
                            else if (www_Img.error != null)
                            {
                                #region 
                                // A failed fetch deletes any file for that package, hides its
                                // button, counts the failure and moves on to the next package.
                                if (File.Exists(filename))
                                {
                                    File.Delete(filename);
                                }
                                if (!InternetStatus())
                                {
                                    coroutienCalled = false;
                                    if (checkNetCoroutien != null)
                                    {
                                        StopCoroutine(checkNetCoroutien);
                                    }
                                    checkNetCoroutien = StartCoroutine(CheckNet());
                                }
                                if (games[i] != null)
                                {
                                    games[i].SetActive(false);
                                }
                                failedtoDownload++;
                                continue;

                                #endregion
                            }
                        }
                        else if (!InternetStatus())
                        {
                            coroutienCalled = false;
                            if (checkNetCoroutien != null)
                            {
                                StopCoroutine(checkNetCoroutien);
                            }
                            checkNetCoroutien = StartCoroutine(CheckNet());
                        }
                        #region all downloaded
                        // All-downloaded test: the cache holds entryCount minus failures files,
                        // the current button's icon child is still active, and the previous one's
                        // is not. Example: 10 entries with 1 failure need 9 files. When it passes,
                        // the current button is hidden and the walk ends.
                        if (Directory.GetFiles(iconsPath).Length == entryCount-failedtoDownload &&games[i].transform .GetChild (0).GetChild(0).gameObject .activeInHierarchy && i > 0 && games[i - 1] != null && !games[i-1].transform.GetChild(0).GetChild(0).gameObject.activeInHierarchy )
                        {
                            allImagesDownloaded = true;
                            if (games[i] != null)
                            {
                                games[i].SetActive(false);
                            }
                            break;
                        }
                        #endregion
                    }
                    else if (!File.Exists(filename) && !InternetStatus())
                    {
                        #region

                        // With no file and no connection, the last entry's button is hidden when
                        // its icon child is active and the previous one's is not; CheckNet then
                        // takes over and the walk stops.
                        if (i == entryCount - 1 && i > 0 && games[i]!=null && games[i - 1] != null)
                        {
                            if (games[i].transform.GetChild(0).GetChild(0).gameObject.activeInHierarchy && !games[i - 1].transform.GetChild(0).GetChild(0).gameObject.activeInHierarchy )
                            {
                                games[i].SetActive(false);
                            }
                        }
                        coroutienCalled = false;
                        if (checkNetCoroutien != null)
                        {
                            StopCoroutine(checkNetCoroutien);
                        }
                        checkNetCoroutien = StartCoroutine(CheckNet());
                        break;
                        #endregion
                    }
                }
            }
            #endregion
            #region allGamesDownloaded
            #region
            else
            {          
               
                        // All icons were already in, so only the last button's check is repeated,
                        // hiding it when its icon child is active and the previous one's is not.
                        if (entryCount > 1 && games[entryCount-1] != null && games[entryCount-2] != null)
                        {
                            if (games[entryCount-1].transform.GetChild(0).GetChild(0).gameObject.activeInHierarchy && !games[entryCount - 2].transform.GetChild(0).GetChild(0).gameObject.activeInHierarchy )
                            {
                                games[entryCount - 1].SetActive(false);
                            }
                        }
                    
                
            }


            #endregion
            #endregion
            #region already clicked
            // A pending click opens the panel now that the icons are handled.
            if (alreadyClicked)
            {
                alreadyClicked = false;
                AdPanel.SetActive(true);
				MoreGamesShown = true;
                if (AllGamesInstalled(packageNames))
                {
                    NoMoreGamesText.gameObject.SetActive(true);
                }
            }
            #endregion
        }
    }

    /// <summary>
    /// Decodes WebP bytes into a texture with the WebP library and wraps it in a sprite pivoted at
    /// the bottom-left corner. It returns null on null bytes, on a decode error or on an exception,
    /// logging each case.
    /// </summary>
    Sprite ConvertToWebP( byte[] bytes)
    {
        Sprite sprite = null;
        if(bytes!=null )
        {

            try
            {
               
            Error error;
            Texture2D texture = Texture2DExt.CreateTexture2DFromWebP(bytes, false, true, out error);
            texture.filterMode = FilterMode.Point;
            if (error ==Error.Success)
            {
              
                // The sprite rect covers the whole texture.
                sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0f, 0f));

            }
            else
            {
                Debug.LogError("Webp Load Error : " + error.ToString());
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


    #region reset Layout
    /// <summary>
    /// Picks row, icon, install-button, strip and close-button sizes and text sizes for portrait or
    /// landscape, then applies them to the prefab and the fixed UI parts. For any other orientation
    /// value the size fields keep what they held, which is zero before the first match.
    /// </summary>
    void ResetLayoutSizes()
    {
        #region
        // Requires a CanvasScaler on this same GameObject.
        canvasWidth = transform.GetComponent<CanvasScaler>().referenceResolution.x;
        if (Screen.orientation == ScreenOrientation.Portrait || Screen.orientation == ScreenOrientation.PortraitUpsideDown)
        {
            
            // The scroll area's top anchor is set to 93% of its parent's height in portrait and
            // 86% in landscape.
            ScrollRect.anchorMax = new Vector2(1, .93f);
            Rect r = ScrollRect.rect;
            r.Set(0, 0, 0, 0);

            buttonsize = new Vector2(canvasWidth, 180);
            iconSize = new Vector2(150, 150);
            InstalBtnSize = new Vector2(215, 98);
            stripSize = new Vector2(0, 100);
            closebtnsize = new Vector2(40, 40);
            GameNameTextSize = 30;
            TitleTextSize = 75;
        }
        else if (Screen.orientation == ScreenOrientation.LandscapeLeft || Screen.orientation == ScreenOrientation.LandscapeRight)
        {
            ScrollRect.anchorMax = new Vector2(1, .86f);

            ScrollRect.rect.Set(0, 0, 0, 0);
          
            buttonsize = new Vector2(canvasWidth, 120);
            iconSize = new Vector2(100, 100);
            InstalBtnSize = new Vector2(150, 77);
            stripSize = new Vector2(0, 80);
            closebtnsize = new Vector2(22, 22);
            GameNameTextSize = 25;
            TitleTextSize = 55;
        }
        #endregion
        #region
        // The list content starts 15 units down.
        parentobj.GetComponent<RectTransform>().localPosition = new Vector3(0, -15, 0);
        // The prefab itself is resized so later clones inherit the size; StartInstantiating also
        // sets the size on each clone.
        gamePrefab.GetComponent<RectTransform>().sizeDelta = buttonsize;
        gamePrefab.GetComponent<LayoutElement>().preferredWidth = buttonsize.x;
        gamePrefab.GetComponent<LayoutElement>().preferredHeight = buttonsize.y;

        stripImg.GetComponent<RectTransform>().sizeDelta = stripSize;

        closeButtonImg.GetComponent<RectTransform>().sizeDelta = closebtnsize;
        titleText.fontSize = TitleTextSize;
        #endregion
    }
    #endregion



    /// <summary>
    /// Creates one button per listed package except the running game, sizes and names it, wires its
    /// click to the store page, and loads a cached icon if there is one. Buttons without a cached
    /// icon are hidden until DownloadImages fills them. Afterwards it starts DownloadImages and
    /// opens the panel if a click is pending.
    /// </summary>
    void StartInstantiating()
    {

        string filename = null;
        ResetLayoutSizes();

        alreadyStartedInstatiating = true;

        for (int i = 0; i < packageNames.Length; i++)
        {
            #region Instantiate
            
            // The running game's entry gets no clone, so its slot stays null and is skipped below.
            if (gameIdentifier!=null && gameIdentifier != packageNames[i])
            {
                games[i] = Instantiate(gamePrefab); 
            }
           

            #region

            if (games[i] != null)
            {
                games[i].transform.SetParent(parentobj.transform);

                // Child order the code relies on: 0 holds the icon Image, 1 is sized like the
                // icon, 2 carries the name Text, and 3 gets InstalBtnSize.
                Transform Icon = games[i].transform.GetChild(0);
                Text gameNameTxt = games[i].transform.GetChild(2).GetComponent<Text>();


                RectTransform r = games[i].GetComponent<RectTransform>();
                r.sizeDelta = buttonsize;

                LayoutElement le = games[i].GetComponent<LayoutElement>();
                le.preferredWidth = buttonsize.x;
                le.preferredHeight = buttonsize.y;
                games[i].transform.localScale = new Vector3(1.01f, 1, 1);
                r.localPosition = new Vector3(r.localPosition.x, r.localPosition.y, 0);

                Icon.GetComponent<RectTransform>().sizeDelta = iconSize;

                games[i].transform.GetChild(1).GetComponent<RectTransform>().sizeDelta = iconSize;

                games[i].transform.GetChild(3).GetComponent<RectTransform>().sizeDelta = InstalBtnSize;


                if (!checkPackageAppIsPresent(packageNames[i]))
                {
                    games[i].SetActive(true);
                }
                // j copies the index so each listener captures its own value; the for-loop
                // variable is shared by all iterations.
                int j = i;
                games[i].GetComponent<Button>().onClick.AddListener(() => { OnClick(packageNames[j]); });

                filename = iconsPath + packageNames[i];
                if (File.Exists(filename))
                {
                    byte[] bytes = File.ReadAllBytes(filename);
                    Texture2D texture = new Texture2D(1, 1, TextureFormat.RGBA32, false);
                    texture.LoadImage(bytes);
                    // An empty cached file is deleted so DownloadImages fetches it again.
                    // Otherwise the icon child is hidden and the decoded WebP sprite is set.
                    if (bytes.Length != 0)
                    {
                        Icon.GetChild(0).gameObject.SetActive(false);
                        Icon.GetComponent<Image>().sprite = ConvertToWebP(bytes);
                        // The same count test as in DownloadImages: for example, 8 entries, 0
                        // failures and 8 files mark all images as in.
                        if (Directory.GetFiles(iconsPath).Length == entryCount-failedtoDownload)
                        {
                            allImagesDownloaded = true;
                        }
                    }
                    else if (bytes.Length == 0)
                    {
                        File.Delete(filename);
                    }
                }
                else
                {
                    games[i].SetActive(false);
                    Icon.GetChild(0).gameObject.SetActive(true);
                }

                gameNameTxt.fontSize = GameNameTextSize;
                gameNameTxt.text = gameNames[i];
            }

            // With an empty list this never runs, so allGamesInstatiated stays false and
            // DownloadImages does nothing.
            if (i == entryCount - 1)
            {
                allGamesInstatiated = true;
            }

            #endregion
            #endregion
        }

        DownloadCoroutien = StartCoroutine(DownloadImages());
        #region
        if (alreadyClicked)
        {
            alreadyClicked = false;
            AdPanel.SetActive(true);
			MoreGamesShown = true;
            if (AllGamesInstalled(packageNames))
            {
                NoMoreGamesText.gameObject.SetActive(true);
            }
        }
        #endregion
    }

    /// <summary>
    /// Asks the Android PackageManager for all installed packages and returns true at the first
    /// name that CompareTo ranks equal. It goes through the UnityPlayer activity, so it works only
    /// in an Android player, and each call lists every package again.
    /// </summary>
    bool checkPackageAppIsPresent(string package)
    {
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
        AndroidJavaObject apps = packageManager.Call<AndroidJavaObject>("getInstalledPackages", 0);
        int count = apps.Call<int>("size");
        for (int i = 0; i < count; i++)
        {
            AndroidJavaObject appInfo = apps.Call<AndroidJavaObject>("get", i);
            string packageName = appInfo.Get<string>("packageName");
            if (packageName.CompareTo(package) == 0)
            {
                return true;
            }
        }

        return false;
    }


    /// <summary>
    /// Reports only whether the OS sees some network as reachable; it does not test that the server
    /// answers.
    /// </summary>
    public static bool InternetStatus()
    {
        if (UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.NotReachable)
        {
            return false;
        }
        return true;
    }
}
