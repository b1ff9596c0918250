/*
 * Runs one level. Each ball in Birds is moved to the slingshot in turn, and the camera follows a
 * thrown ball. After a fixed delay the camera flies back, and then either the next ball is loaded
 * or the result is decided. Progress is held in the static CurrentGameState, which Update switches
 * on, and in currentBirdIndex, which rises only when the camera returns to a scene where bottles
 * still stand. A separate repeating GameOver check counts tagged objects in the scene and opens
 * the won or failed panel, saving the unlocked level and sending analytics events. The class also
 * drives the pause, rate, sound, music and background controls.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts;
using UnityEngine.UI;
using UnityEngine.Analytics;

public class GameManager : MonoBehaviour
{
    public CameraFollow cameraFollow;

    /// <summary>
    /// Index into Birds of the ball at or heading to the slingshot; Awake sets it to 0 and only the
    /// camera-return callback raises it.
    /// </summary>
    public int currentBirdIndex;

    public SlingShot slingshot;
    
    [HideInInspector]
    public static GameState CurrentGameState;

    private List<GameObject> Bricks;
    public List<GameObject> Birds;
    /// <summary>
    /// Replaced by SetAllBottlesRigidbody2D_BodyType_Dynamic with every object tagged Pig;
    /// AllPigsDestroyed reads it.
    /// </summary>
    public List<GameObject> Pigs;
    public static GameManager instance;
    public Text BallsCount;
    public GameObject BallsBg;
    public GameObject GameFailedPanel;
    public GameObject GameWonPanel;
    public GameObject BackgroundColor;
    public GameObject PausePanel;
    public GameObject RatePanel;
    public bool isThrownBirdDestroyed = false;
    /// <summary>
    /// While true, GameOver may start the failure sequence; the delayed coroutine that declares the
    /// loss sets it false.
    /// </summary>
    public bool FinalBallDestroyGameOverCheck = true;
    public GameObject SlingshotGameObject;
    public GameObject LevelsGameObject;
    public GameObject LifeManagementGameObject;
    public GameObject BackgroundDark;

    public GameObject Music;
    public GameObject NoMusic;
    public GameObject Sound;
    public GameObject NoSound;
    public GameObject UICanvas;
    public GameObject GameLevelStatus;
    public GameObject NextLevelButton;
    /// <summary>
    /// Handle of the delay started by the latest throw, kept so StopCoroutine can cancel it.
    /// </summary>
    IEnumerator coroutine;
    /// <summary>
    /// Set five seconds after a throw; Update treats it as the signal to recall the camera.
    /// </summary>
    public bool AnimateBirdToSlingshotAfterDelayComplete = false;
    private bool isPaused;
    public bool isAnimateBirdToSlingshot = false;
    public GameObject GameOver_ScrollView;
    private string PackageName = "com.jaltedex.knockdownbottles";
    private string email = "quasavel@gmail.com";
    /// <summary>
    /// Escape opens the pause panel only while this is false.
    /// </summary>
    private bool isRateUSClicked = false;

    private void Awake()
    {
        Input.multiTouchEnabled = false;
        
        QualitySettings.vSyncCount = 1;
        Application.targetFrameRate = 60;
        instance = this;
        currentBirdIndex = 0;
        CurrentGameState = GameState.Start;

        // A saved 0, which is also what GetInt returns for a key never saved, shows the on icon; 1
        // shows the off icon; any other value leaves both icons as placed in the scene.
        if (PlayerPrefs.GetInt("BackgroundMusic") == 0)
        {
            Music.SetActive(true);
            NoMusic.SetActive(false);
        }
        else if (PlayerPrefs.GetInt("BackgroundMusic") == 1)
        {
            Music.SetActive(false);
            NoMusic.SetActive(true);
        }

        if (PlayerPrefs.GetInt("KnockDownBottleGameSound") == 0)
        {
            Sound.SetActive(true);
            NoSound.SetActive(false);
        }
        else if (PlayerPrefs.GetInt("KnockDownBottleGameSound") == 1)
        {
            Sound.SetActive(false);
            NoSound.SetActive(true);
        }
    }

    void Start()
    {
        // Time scale carries across scene loads, and OnPause and GameOver leave it at 0, so it is
        // restored here.
        Time.timeScale = 1;
        CurrentGameState = GameState.Start;
        // Stays off until the first ball reaches the wait position; the tween callback in
        // AnimateBirdToSlingshot turns it back on.
        slingshot.enabled = false;

        Bricks = new List<GameObject>(GameObject.FindGameObjectsWithTag("Brick"));
        
        // Removing before adding keeps exactly one subscription, since removing a handler that is
        // not attached does nothing.
        slingshot.BirdThrown -= new EventHandler(Slingshot_BirdThrown);
        slingshot.BirdThrown += new EventHandler(Slingshot_BirdThrown);        
        BallsCount.text = Birds.Count.ToString();
    }

    /// <summary>
    /// Puts every bottle under physics and refreshes Pigs; it must run before AllPigsDestroyed.
    /// Each tagged object needs a Rigidbody2D, or the loop stops with a NullReferenceException.
    /// </summary>
    public void SetAllBottlesRigidbody2D_BodyType_Dynamic()
    {
        Pigs = new List<GameObject>(GameObject.FindGameObjectsWithTag("Pig"));
        for (int v = 0; v < Pigs.Count; v++)
        {
            Pigs[v].GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
        }
    }

    void Update()
    {
        MyTween.get_tw();
        MyTweens.get_tw();
        switch (CurrentGameState)
        {
            // When Birds[0] exists, loading it moves the state to BirdMovingToSlingshot, so this
            // case runs for a single frame; it schedules CommonGameOverChecking after 3 seconds
            // and then every second.
            case GameState.Start:
                AnimateBirdToSlingshot();
                InvokeRepeating("CommonGameOverChecking", 3, 1);
                break;
            case GameState.Playing:
                if (slingshot.slingshotState == SlingshotState.BirdFlying)
                {
                    // The camera is recalled only once the ball is flying and the five-second
                    // delay has passed; the flag is cleared at once so the recall starts one time.
                    if (AnimateBirdToSlingshotAfterDelayComplete == true)
                    {
                        slingshot.enabled = false;
                        AnimateCameraToStartPosition();
                        CurrentGameState = GameState.BirdMovingToSlingshot;
                        isThrownBirdDestroyed = false;
                        AnimateBirdToSlingshotAfterDelayComplete = false;
                    }
                }
                break;
            default:
                break;
        }

        // Escape pauses the game unless a result panel is showing.
        if (Input.GetKeyUp(KeyCode.Escape) && !GameFailedPanel.activeInHierarchy && !GameWonPanel.activeInHierarchy)
        {
            if (CurrentGameState != GameState.Won || CurrentGameState != GameState.Lost || Time.timeScale != 0)
            {
                if (isRateUSClicked == false)
                    OnPause();
            }
        }


        // Checked on its own, apart from the pause check: Escape also closes the rate panel
        // together with the scroll view.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (RatePanel.activeInHierarchy == true)
            {
                Debug.Log("this.GameOver_ScrollView.SetActive(true);1");
                RatePanel.SetActive(false);
                GameOver_ScrollView.SetActive(false);
                isRateUSClicked = false;
            }
        }
    }

    /// <summary>
    /// Button counterpart of the Escape branch in Update; does nothing when the rate panel is
    /// hidden.
    /// </summary>
    public void CloseRateUs()
    {
        if (RatePanel.activeInHierarchy == true)
        {
            Debug.Log("this.GameOver_ScrollView.SetActive(true);2");
            RatePanel.SetActive(false);
            GameOver_ScrollView.SetActive(false);
            isRateUSClicked = false;
        }
    }

    /// <summary>
    /// Unity passes true when the app leaves the foreground; the game pauses only then, and only
    /// while the level is undecided and not already paused (time scale 0).
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        isPaused = pauseStatus;
        if (isPaused)
        {
            if (CurrentGameState != GameState.Lost && Time.timeScale != 0 && CurrentGameState != GameState.Won)
            {
                OnPause();
            }
        }
    }

    public bool AllPigsDestroyed()
    {

        // Destroyed Unity objects compare equal to null, so this is true once every listed bottle
        // is gone; an empty list also gives true, and a null Pigs throws.
        return Pigs.All(x => x == null);

    }

    private void AnimateCameraToStartPosition()
    {
        // Moves at about 10 units per second: a distance of 25 gives 2.5 seconds. A zero distance
        // is raised to 0.1 s so the tween has a positive length.
        float duration = Vector2.Distance(Camera.main.transform.position, cameraFollow.StartingPosition) / 10;

        if (duration == 0f)
            duration = 0.1f;

        Camera.main.transform.positionTo(duration, cameraFollow.StartingPosition).setOnCompleteHandler(x =>
        {
            cameraFollow.IsFollowing = false;

            // The outcome is decided only after the camera arrives.
            if (AllPigsDestroyed())
            {
                CurrentGameState = GameState.Won;
            }

            else
            {
                // With 3 balls, index 2 equals Count - 1, so failing to clear the bottles with the
                // third ball sets Lost; with a lower index the next ball is loaded instead.
                if (currentBirdIndex == Birds.Count - 1)
                {
                    CurrentGameState = GameState.Lost;
                }
                else
                {
                    slingshot.slingshotState = SlingshotState.Idle;
                    currentBirdIndex++;                                        
                    AnimateBirdToSlingshot();
                }
            }
        });
    }

    private void AnimateBirdToSlingshot()
    {
        // A destroyed or missing entry is skipped and the state is left as it was.
        if (Birds[currentBirdIndex] != null)
        {
            // The collider stays off while the ball travels to the slingshot; the completion
            // handler turns it back on.
            Birds[currentBirdIndex].GetComponent<CircleCollider2D>().enabled = false;
            Birds[currentBirdIndex].GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
            CurrentGameState = GameState.BirdMovingToSlingshot;

            // The ball position is divided by 10 before the distance is taken: a ball at (-20,0)
            // and a wait point at (0,0) give distance 2 and a duration of 0.08 s.
            float duration = Vector2.Distance(Birds[currentBirdIndex].transform.position / 10, slingshot.BirdWaitPosition.transform.position) / 25;
            Birds[currentBirdIndex].transform.positionTo(duration, slingshot.BirdWaitPosition.transform.position).setOnCompleteHandler(x =>
            {
                x.complete();
                x.destroy();
                CurrentGameState = GameState.Playing;
                slingshot.enabled = true;
                slingshot.BirdToThrow = Birds[currentBirdIndex];
                
                // Balls still waiting after this one: with 3 balls and index 0 this is 2. At the
                // last ball it is 0, and the counter and its backdrop are hidden.
                int BirdsLeft = Birds.Count - (currentBirdIndex + 1);
                if (BirdsLeft == 0)
                {                    
                    BallsCount.gameObject.SetActive(false);
                    BallsBg.SetActive(false);
                }
                else
                {
                    BallsCount.text = BirdsLeft.ToString();
                }

                Birds[currentBirdIndex].GetComponent<CircleCollider2D>().enabled = true;
                // Each loaded ball shrinks to 78% in x and y; z keeps its value.
                slingshot.BirdToThrow.transform.localScale = new Vector3(slingshot.BirdToThrow.transform.localScale.x * 0.78f, slingshot.BirdToThrow.transform.localScale.y * 0.78f, slingshot.BirdToThrow.transform.localScale.z);
            });
            isAnimateBirdToSlingshot = true;
        }
    }

    /// <summary>
    /// Raised by the slingshot on release. The camera starts following the ball, and a fresh
    /// five-second timer starts; when it ends, Update recalls the camera.
    /// </summary>
    private void Slingshot_BirdThrown(object sender, EventArgs e)
    {
        cameraFollow.BirdToFollow = Birds[currentBirdIndex].transform;
        cameraFollow.IsFollowing = true;

        AnimateBirdToSlingshotAfterDelayComplete = false;
        coroutine = AnimateBirdToSlingshotStatusOnDelay(5);
        StartCoroutine(coroutine);
        
    }
    /// <summary>
    /// Cancels the latest throw's timer, so the flag that triggers the camera return is not set for
    /// that throw.
    /// </summary>
    public void StopCoroutine()
    {
        StopCoroutine(coroutine);
    }

    IEnumerator AnimateBirdToSlingshotStatusOnDelay(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        AnimateBirdToSlingshotAfterDelayComplete = true;
    }

    private bool BricksBirdsPigsStoppedMoving()
    {
        return false;
    }

    /// <summary>
    /// Scales IMGUI drawing so a layout made for screenWidth x screenHeight fills the real screen;
    /// 800x480 on a 1600x960 screen gives a factor of 2 on both axes.
    /// </summary>
    public static void AutoResize(int screenWidth, int screenHeight)
    {
        // Find edge scale relation
        Vector2 resizeRatio = new Vector2((float)Screen.width / screenWidth, (float)Screen.height / screenHeight);

        // Set scale for GUI Matrix
        GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(resizeRatio.x, resizeRatio.y, 1.0f));
    }
    /// <summary>
    /// Judges the scene by tag counts, not by Pigs. If no Pig-tagged object is left, the level is
    /// won at once and, below the last level, OnNext raises the level and reloads. If Pig objects
    /// remain, no Bird-tagged object is left and the flag is still set, the failure sequence
    /// starts. Any other case does nothing, and the repeating check tries again.
    /// </summary>
    public void GameOver()
    {        
        List<GameObject> GetAllBirds = new List<GameObject>(GameObject.FindGameObjectsWithTag("Bird"));
        List<GameObject> GetAllPigs = new List<GameObject>(GameObject.FindGameObjectsWithTag("Pig"));
        if (GetAllPigs.Count == 0 && GetAllBirds.Count >= 0)
        {
            Debug.Log("GameOver1");
            CurrentGameState = GameState.Won;
            GameWon();
            GameOver_ScrollView.SetActive(false);
            // The last level has no next one, so its won panel stays.
            if (PlayerPrefs.GetInt("SelectedLevelNumber") != 24)
                OnNext();
        }
        else if (GetAllPigs.Count != 0 && GetAllBirds.Count == 0 && FinalBallDestroyGameOverCheck == true)
        {
            Debug.Log("GameOver2");
            // The loss is declared by the coroutine below, which counts real time, so it comes
            // although time scale is set to 0 at the end of this branch.
            StartCoroutine(GameLostAfterDelay(5));
            GameOver_ScrollView.SetActive(false);
            // Each call builds a Java object by class name and calls a static method on its class;
            // this works only in an Android player.
            AndroidJavaObject mInstance = new AndroidJavaObject("com.dradatia.qqkd.vivo.HhMy");
            mInstance.CallStatic("shibai");

            AndroidJavaObject mInstances = new AndroidJavaObject("com.dradatia.qqkd.vivo.PString");
            mInstances.CallStatic("adkaiguankongzhi", 9);

            MyTween.get_tw();

            AndroidJavaObject mInstance2 = new AndroidJavaObject("com.dradatia.qqkd.vivo.PString");
            mInstance2.CallStatic("ob");

            MyTweens.get_tw();

            AndroidJavaObject mInstance21 = new AndroidJavaObject("com.dradatia.qqkd.vivo.PString");
            mInstance21.CallStatic("obb");

            // The background label sits in child 0 of the pause panel's sixth child; saved index 0
            // shows the fixed text alone, and any other index is appended to it.
            if (PlayerPrefs.GetInt("UserSelectedBgIndex") == 0)
            {
                PausePanel.transform.GetChild(5).GetChild(0).GetComponent<Text>().text = "背景";
            }
            else
            {
                PausePanel.transform.GetChild(5).GetChild(0).GetComponent<Text>().text = "背景" + PlayerPrefs.GetInt("UserSelectedBgIndex");
            }
            PausePanel.SetActive(false);
            Time.timeScale = 0;
        }
    }

    /// <summary>
    /// Declares the loss after the delay and clears FinalBallDestroyGameOverCheck so GameOver's
    /// failure branch is not taken again.
    /// </summary>
    IEnumerator GameLostAfterDelay(float seconds)
    {
        yield return new WaitForSecondsRealtime(seconds);
        CurrentGameState = GameState.Lost;
        FinalBallDestroyGameOverCheck = false;
        GameLost();
    }

    /// <summary>
    /// Called by the InvokeRepeating set up in Update; CancelInvoke in GameWon and GameLost stops
    /// it.
    /// </summary>
    public void CommonGameOverChecking()//The method is used for common checking for gameover.
    {
        GameOver();
    }

    public void OnBgChange(GameObject obj)
    {
        RandomColor.instance.ChangeBackground(obj, BackgroundDark);
    }
    /// <summary>
    /// Each toggle swaps which of its two icons is active, then passes the new choice to the sound
    /// or music manager.
    /// </summary>
    public void SoundButtonClick()
    {
        Sound.SetActive(false);
        NoSound.SetActive(true);
        SoundManager.instance.SoundButtonClick("Sound");
    }
    public void NoSoundButtonClick()
    {
        Sound.SetActive(true);
        NoSound.SetActive(false);
        SoundManager.instance.SoundButtonClick("Mute");
    }
    public void MusicButtonClick()
    {
        Music.SetActive(false);
        NoMusic.SetActive(true);
        BackgroundMusic.instance.ChangeMusicStatus(0);
    }
    public void NoMusicButtonClick()
    {
        Music.SetActive(true);
        NoMusic.SetActive(false);
        BackgroundMusic.instance.ChangeMusicStatus(1);
    }

    public void OnColorChange()
    {
        RandomColor.instance.OnColorChange();
    }

    /// <summary>
    /// Pauses by setting time scale to 0 after refreshing the background label the same way
    /// GameOver does; OnPlay hides the panel and restores time.
    /// </summary>
    public void OnPause()
    {
        AndroidJavaObject mInstance = new AndroidJavaObject("com.dradatia.qqkd.vivo.HhMy");
        mInstance.CallStatic("zhanting", 1);
        if (PlayerPrefs.GetInt("UserSelectedBgIndex") == 0)
        {
            PausePanel.transform.GetChild(5).GetChild(0).GetComponent<Text>().text = "背景";
        }
        else
        {
            PausePanel.transform.GetChild(5).GetChild(0).GetComponent<Text>().text = "背景" + PlayerPrefs.GetInt("UserSelectedBgIndex");
        }
        PausePanel.SetActive(true);
        Time.timeScale = 0;
    }

    public void OnPlay()
    {
        PausePanel.SetActive(false);
        Time.timeScale = 1;        
    }

    public void OnClose()
    {
        // Time scale is reset first because it would otherwise stay at 0 in the loaded scene.
        Time.timeScale = 1;
        Application.LoadLevel(1);
    }

    /// <summary>
    /// Sends a restart event with the saved level number, then loads build index 2, the same scene
    /// OnNext loads.
    /// </summary>
    public void OnReload()
    {
        var myBundle = new Dictionary<string, object>();
        myBundle.Add("LEVEL_NUMBER", PlayerPrefs.GetInt("SelectedLevelNumber"));
        Analytics.CustomEvent("LEVEL_RESTART:", myBundle);
        Time.timeScale = 1;
        CurrentGameState = GameState.Start;
        
        Application.LoadLevel(2);
    }

    public void OnHome()
    {
        // As in OnClose: time scale would otherwise stay at 0 in the menu.
        Time.timeScale = 1;
        Application.LoadLevel(0);
    }

    /// <summary>
    /// Raises the saved level number by one (7 becomes 8) before loading, so the loaded scene reads
    /// the new number.
    /// </summary>
    public void OnNext()
    {
        var myBundle = new Dictionary<string, object>();
        myBundle.Add("LEVEL_NUMBER", PlayerPrefs.GetInt("SelectedLevelNumber"));
        Analytics.CustomEvent("LEVEL_CLICK:", myBundle);
        int SelectedLevelNum = PlayerPrefs.GetInt("SelectedLevelNumber");
        PlayerPrefs.SetInt("SelectedLevelNumber", SelectedLevelNum + 1);
        Application.LoadLevel(2);
    }

    public void GameWon()
    {
        // Once the won panel shows, further calls do nothing, so the repeated GameOver checks
        // don't resend the event.
        if (GameWonPanel.activeInHierarchy == false)
        {
            Debug.Log("GameWon1");
            CancelInvoke();
            // A value of 1 makes the CanvasScaler match the screen height.
            UICanvas.GetComponent<CanvasScaler>().matchWidthOrHeight = 1;
            GameLevelStatus.GetComponent<Text>().text = "LEVEL " + PlayerPrefs.GetInt("SelectedLevelNumber") + " COMPLETED.";
            if (RatePanel.activeInHierarchy == false)
            {
                Debug.Log("GameWon2");
                GameFailedPanel.SetActive(false);
                GameWonPanel.SetActive(true);

                // Level 24 hides the next button; every other level shows it.
                if (PlayerPrefs.GetInt("SelectedLevelNumber") == 24)
                {
                    Debug.Log("GameWon3");
                    NextLevelButton.SetActive(false);
                }
                else
                {
                    Debug.Log("GameWon4");
                    NextLevelButton.SetActive(true);
                }
            }

            

            // On levels 4, 8, 12 and so on, while KnockDownRateUs is still 0, the rate panel and
            // scroll view are set hidden.
            if (PlayerPrefs.GetInt("SelectedLevelNumber") % 4 == 0 && PlayerPrefs.GetInt("KnockDownRateUs") == 0)
            {
                Debug.Log("GameWon5");
                GameOver_ScrollView.SetActive(false);
                RatePanel.SetActive(false);
                isRateUSClicked = false;
            }
            // UnlockedLevel never goes down: winning level 5 with 7 unlocked keeps 7, and with 4
            // unlocked it becomes 5.
            if (PlayerPrefs.GetInt("SelectedLevelNumber") > PlayerPrefs.GetInt("UnlockedLevel"))
            {
                Debug.Log("GameWon6");
                PlayerPrefs.SetInt("UnlockedLevel", PlayerPrefs.GetInt("SelectedLevelNumber"));
            }
            Debug.Log("GameWon8");
            var myBundle = new Dictionary<string, object>();
            myBundle.Add("LEVEL_NUMBER", PlayerPrefs.GetInt("SelectedLevelNumber"));
            Analytics.CustomEvent("LEVEL_COMPLETE:", myBundle);            
        }
        
    }


    public void GameLost()
    {
        if (GameFailedPanel.activeInHierarchy == false)
        {
            CancelInvoke();
            UICanvas.GetComponent<CanvasScaler>().matchWidthOrHeight = 1;
            GameLevelStatus.GetComponent<Text>().text = "LEVEL " + PlayerPrefs.GetInt("SelectedLevelNumber") + " FAILED!";

            // The failed panel and its analytics event both wait while the rate panel is open; a
            // later call shows them.
            if (RatePanel.activeInHierarchy == false)
            {
                GameWonPanel.SetActive(false);
                GameFailedPanel.SetActive(true);

                var myBundle = new Dictionary<string, object>();
                myBundle.Add("LEVEL_NUMBER", PlayerPrefs.GetInt("SelectedLevelNumber"));
                Analytics.CustomEvent("LEVEL_FAILED:", myBundle);
            }
        }
    }



    /// <summary>
    /// Clears the rate flag, records the click, and hides the rate panel with its scroll view.
    /// </summary>
    public void OnRateButtonClick()
    {
       
        isRateUSClicked = false;
        Analytics.CustomEvent("RATEUS_CLICK");
        GameOver_ScrollView.SetActive(false);
        RatePanel.SetActive(false);
    }

    /// <summary>
    /// Opens the game's store page and records that the player rated it.
    /// </summary>
    public void GiveStar()
    {
        PlayerPrefs.SetInt("KnockDownRateUs", 1);
        Application.OpenURL("market://details?id=" + PackageName);
    }

    public void Suggestions()
    {
        string subject = MyEscapeURL("Suggestions");
        string body = MyEscapeURL("Please write your suggestions here");
        Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
    }

    string MyEscapeURL(string url)
    {
        return WWW.EscapeURL(url).Replace("+", "%20");
    }
}
