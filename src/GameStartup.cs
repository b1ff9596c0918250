/*
 * Decides once per app process whether to show a full-screen interstitial ad at launch. The ad is
 * skipped when the ad-removal preference is 1 or the device has no network, and in those cases the
 * loading canvas is hidden. RequestAdmob creates the ad, hooks its events and starts the timeout,
 * and the load, fail, open and timeout paths each end by hiding the canvas. Static flags survive
 * scene loads, so later Awake calls skip the ad. launchAdState lets OnApplicationPause cancel a
 * pending request and request again on resume.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GoogleMobileAds.Api;
using UnityEngine.SceneManagement;



public class GameStartup : MonoBehaviour
{
    /// <summary>
    /// Static, so it stays false after the first Awake, and any later GameStartup in another scene
    /// skips the ad.
    /// </summary>
    public static bool veryFirstCallInApp = true;
    public static GameStartup instance;
    public string LaunchAdUnitId;
    public string NoAdsPlayerPreference;
    public enum State { Requesting, Interrupted, Completed, Failed };
    public State launchAdState;
    [HideInInspector]
    public int DefaultAdsTimeOut = 15;
    /// <summary>
    /// Set true once the ad is skipped, failed or opened, after which OnApplicationPause does
    /// nothing.
    /// </summary>
    public static bool LaunchAdsShownOnce = false;
    public InterstitialAd interstitial;
    public GameObject LoadingCanvas;
    IEnumerator coroutine;

    /// <summary>
    /// Runs before the first scene loads, so each play session starts with the flag false.
    /// </summary>
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void OnBeforeSceneLoadRuntimeMethod()
    {
        LaunchAdsShownOnce = false;
    }

    void Awake()
    {
        if (veryFirstCallInApp)
        {
            // PlayerPrefs.GetInt returns 0 for a missing key, so players without the preference
            // fall through to the network check.
            if (PlayerPrefs.GetInt(NoAdsPlayerPreference) == 1)
            {
                LaunchAdsShownOnce = true;
                if (LoadingCanvas.activeInHierarchy)
                {
                    LoadingCanvas.SetActive(false);
                }
            }
            else if (InternetStatus() && PlayerPrefs.GetInt(NoAdsPlayerPreference) != 1)
            {
                RequestAdmob();
            }
            else if (!InternetStatus() && LoadingCanvas.activeInHierarchy)
            {
                LaunchAdsShownOnce = true;
                LoadingCanvas.SetActive(false);
            }
        }
        else
        {
            LaunchAdsShownOnce = true;
            if (LoadingCanvas.activeInHierarchy)
            {
                LoadingCanvas.SetActive(false);
            }
        }
        veryFirstCallInApp = false;
        
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(this);
        }
    }

    public void HandleOnAdLoaded(object sender, System.EventArgs args)
    {
        // Stops the timeout so it cannot hide the canvas or destroy the ad after it has loaded.
        StopCoroutine(coroutine);

        // Shows the ad only while the canvas is still up; if the timeout already hid it, the late
        // ad is not shown.
        if (interstitial != null && interstitial.IsLoaded() && PlayerPrefs.GetInt(NoAdsPlayerPreference) != 1 && LoadingCanvas.activeInHierarchy)
        {
            interstitial.Show();
        }
        else
        {
            LoadingCanvas.SetActive(false);
        }
    }

    public void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        StopCoroutine(coroutine);

        launchAdState = State.Failed;
        // A failure counts as shown, so a later pause will not retry the request.
        LaunchAdsShownOnce = true;
        if (LoadingCanvas.activeInHierarchy)
        {
            LoadingCanvas.SetActive(false);
            if (interstitial != null)
            {
                interstitial.Destroy();
            }
        }
    }

    public void HandleOnAdOpened(object sender, System.EventArgs args)
    {
        // The canvas is hidden when the ad opens rather than when it closes, so it is already gone
        // when the player dismisses the ad.
        launchAdState = State.Completed;
        LaunchAdsShownOnce = true;
        if (LoadingCanvas.activeInHierarchy)
        {
            LoadingCanvas.SetActive(false);
        }
    }

    public void HandleOnAdClosed(object sender, System.EventArgs args)
    {
        if (interstitial != null)
        {
            interstitial.Destroy();
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (SceneManager.GetActiveScene().buildIndex == 0 && !LaunchAdsShownOnce)
        {
            if (pauseStatus)
            {
                // Pausing mid-request discards the ad and the timeout and marks the state
                // Interrupted, so resuming starts a fresh request.
                if (launchAdState == State.Requesting)
                {
                    launchAdState = State.Interrupted;
                    
                    if (interstitial != null)
                    {
                        interstitial.Destroy();
                    }
                    StopCoroutine(coroutine);
                    if (LoadingCanvas.activeInHierarchy)
                    {
                        LoadingCanvas.SetActive(false);
                    }
                }
            }
            else
            {
                if (launchAdState == State.Interrupted)
                {
                    if (InternetStatus() && PlayerPrefs.GetInt(NoAdsPlayerPreference) != 1)
                    {
                        // The canvas is reactivated first because HandleOnAdLoaded only shows the
                        // ad while the canvas is active.
                        LoadingCanvas.SetActive(true);
                        RequestAdmob();
                    }
                }
            }
        }
    }

    public static bool InternetStatus()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    public void TimeOut()
    {
        coroutine = CloseLoadingCanvasIfDelayExceed();
        StartCoroutine(coroutine);
    }

    IEnumerator CloseLoadingCanvasIfDelayExceed()
    {
        // With DefaultAdsTimeOut at 15, the canvas is hidden 15 seconds after the request unless
        // an ad event came first.
        yield return new WaitForSeconds(DefaultAdsTimeOut);
        if (interstitial != null)
        {
            interstitial.Destroy();
        }
        LoadingCanvas.SetActive(false);
        // Given up like a failed load, so a later pause does not request the ad again.
        launchAdState = State.Failed;
        StopCoroutine(coroutine);
    }

    public void RequestAdmob()
    {
        // Set before loading so that a pause during the load is caught by OnApplicationPause.
        launchAdState = State.Requesting;

        TimeOut();

        interstitial = new InterstitialAd(LaunchAdUnitId);
        interstitial.OnAdLoaded += HandleOnAdLoaded;
        interstitial.OnAdFailedToLoad += HandleOnAdFailedToLoad;
        interstitial.OnAdOpening += HandleOnAdOpened;
        interstitial.OnAdClosed += HandleOnAdClosed;

        AdRequest request = new AdRequest.Builder().Build();
        interstitial.LoadAd(request);
    }
}
