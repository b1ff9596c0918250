// The scenes the engine would load, built in code: each builder creates the objects its scene
// holds and sets every field the game's scripts read. Art is a blank placeholder sprite and clips
// are named AudioClips.
using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity.Example;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>The game's own store package, installed on the device from the start.</summary>
    public const string Package = "com.jaltedex.knockdownbottles";

    /// <summary>The store packages of the eight games the quit panel lists when offline.</summary>
    public static readonly string[] BundledGames =
    {
        "com.example.cookingday", "com.example.bottleshoot", "com.example.cartoonpuzzle", "com.example.citybus",
        "com.example.fruitcut", "com.example.jellyjump", "com.example.ninjarun", "com.example.zoobubbles",
    };

    public static void Register()
    {
        // Each slot maps a scene number to a builder with no result. For scene 1, the lambda drops
        // the Camera that MainCamera returns, so the builder fits the same slot as the void ones.
        // That scene holds only a camera.
        Engine.Scenes[0] = Menu;
        Engine.Scenes[1] = () => MainCamera();
        Engine.Scenes[2] = Game;
        Engine.Scenes[3] = SocialMenus;
    }

    // ---- helpers ----
    static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, bool active = true, params Type[] components)
    {
        var go = new GameObject(name, components);
        // Passing false to SetParent followed by setting localPosition places x and y relative to
        // the parent. A null parent leaves the object at the scene root.
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Each call makes a fresh 100 by 100 texture that carries the given name, with the pivot at
    /// its centre. The name is all that tells one placeholder sprite from another.
    /// </summary>
    static UnityEngine.Sprite Art(string name) => UnityEngine.Sprite.Create(new Texture2D(100, 100) { name = name }, new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f));

    static AudioClip Clip(string name) => new AudioClip { name = name };

    static SpriteRenderer Sprite(GameObject go, string art)
    {
        var sr = go.AddComponent<SpriteRenderer>();
        sr.sprite = Art(art);
        return sr;
    }

    /// <summary>A UI object; its position is in screen pixels relative to its parent.</summary>
    static GameObject Ui(string name, Transform parent, float x, float y, float w = 100, float h = 100, bool active = true)
    {
        // Passing typeof(RectTransform) makes the object's transform a RectTransform, which the
        // cast on the next line depends on.
        var go = Obj(name, parent, x, y, active, typeof(RectTransform));
        ((RectTransform)go.transform).sizeDelta = new Vector2(w, h);
        return go;
    }

    static Text Label(string name, Transform parent, float x, float y, string text, float w = 300, float h = 60)
    {
        var t = Ui(name, parent, x, y, w, h).AddComponent<Text>();
        t.text = text;
        return t;
    }

    static GameObject ButtonObj(string name, Transform parent, float x, float y, UnityAction onClick, bool active = true)
    {
        // Every button is 160 by 80, with an Image whose sprite is named after the button. A null
        // onClick leaves no listener, so the caller can add one later, as the pause panel's
        // background button does.
        var go = Ui(name, parent, x, y, 160, 80, active);
        go.AddComponent<Image>().sprite = Art(name);
        var button = go.AddComponent<Button>();
        if (onClick != null) button.onClick.AddListener(onClick);
        return go;
    }

    static GameObject Canvas(string name)
    {
        // A canvas has no parent, sits at the centre of the screen and is as large as the screen.
        // On a 1920 by 1080 screen it sits at (960, 540) and measures 1920 by 1080.
        var canvas = Ui(name, null, Screen.width / 2f, Screen.height / 2f, Screen.width, Screen.height);
        canvas.AddComponent<CanvasScaler>();
        return canvas;
    }

    static Camera MainCamera()
    {
        var go = Obj("Main Camera", null, 0, 0);
        // Setting z to -10 after Obj puts the camera in front of sprites at z 0. The MainCamera
        // tag is what Camera.main, used by SlingShot, looks up.
        go.transform.position = new Vector3(0, 0, -10);
        go.tag = "MainCamera";
        return go.AddComponent<Camera>();
    }

    /// <summary>A promotion list entry: icon (child 0) and name (child 1) on a button, tagged
    /// prototype, kept under an inactive holder the way a prefab asset sits outside the scene.</summary>
    static GameObject PromoButtonPrefab(Transform holder)
    {
        var prefab = ButtonObj("PromoGame", holder, 0, 0, null);
        prefab.tag = "prototype";
        // Icon is added before Name, so Icon becomes child 0 and Name child 1, as the summary
        // requires.
        Ui("Icon", prefab.transform, 0, 20, 100, 100).AddComponent<Image>();
        Label("Name", prefab.transform, 0, -50, "");
        return prefab;
    }

    static CrossPromotionNew CrossPromotion(Transform parent, string tag, bool active)
    {
        // Callers pass the tag gamequit for the quit panel and gameover for the failed panel.
        var go = Ui("CrossPromotionNew", parent, 0, 0, 1200, 300, active);
        go.tag = tag;
        // The holder is inactive, so the entry built under it by PromoButtonPrefab is never shown
        // itself.
        var prefabs = Obj("Prefabs", go.transform, 0, 0, false);
        var promo = go.AddComponent<CrossPromotionNew>();
        promo.button = PromoButtonPrefab(prefabs.transform);
        promo.content = Ui("Content", go.transform, 0, 0, 1200, 250);
        promo.loading = Ui("Loading", go.transform, 0, 0, 80, 80);
        promo.loading.AddComponent<Image>().sprite = Art("loading");
        // Images and names are both built from BundledGames in the same order, so entry i's art
        // and name belong to the same game. Each name is the part after the last dot, so
        // com.example.citybus gives citybus.
        promo.GameImages = BundledGames.Select(Art).ToArray();
        promo.textfiles = BundledGames.Select(p => p.Substring(p.LastIndexOf('.') + 1)).ToArray();
        return promo;
    }

    // ---- scene 0: menu ----
    static void Menu()
    {
        MainCamera();
        var music = Obj("BackgroundMusic");
        // The clip is set before BackgroundMusic is added because its Awake fetches this
        // AudioSource and may start playing at once. Only the first music object survives later
        // scene loads.
        music.AddComponent<AudioSource>().clip = Clip("background_music");
        music.AddComponent<BackgroundMusic>();

        var loadingCanvas = Canvas("LoadingCanvas");
        var spinner = Ui("LoadingSpinner", loadingCanvas.transform, 0, 0, 120, 120);
        spinner.AddComponent<Image>().sprite = Art("loading");
        spinner.AddComponent<LoadingRotate>();
        var startup = Obj("GameStartup").AddComponent<GameStartup>();
        startup.LaunchAdUnitId = "ca-app-pub-0000000000000000/0000000000";
        startup.NoAdsPlayerPreference = "NoAds";
        startup.LoadingCanvas = loadingCanvas;

        var gameOverAd = Obj("GameOverAd").AddComponent<GameOverAd>();
        gameOverAd.StaticAdImgLandscape = Art("static_ad_landscape");
        gameOverAd.StaticAdImgPortrait = Art("static_ad_portrait");
        gameOverAd.gameName = "BottleSmash";

        var menuCanvas = Canvas("MenuCanvas");

        var iconHolder = Ui("IconPromoAd", menuCanvas.transform, 800, 350, 200, 250);
        var iconPromo = iconHolder.AddComponent<IconPromoAd>();
        var iconPanel = Ui("IconPromo", iconHolder.transform, 0, 0, 200, 250);
        // iconPromo is created before its button so that OpenGame can be bound as the button's
        // click listener.
        var iconButton = ButtonObj("IconPromoButton", iconPanel.transform, 0, 20, iconPromo.OpenGame);
        iconPromo.ICONPromoButton = iconButton.GetComponent<Button>();
        iconPromo.ICON = Ui("Icon", iconButton.transform, 0, 0, 100, 100).AddComponent<Image>();
        iconPromo.ICONPromoText = Label("IconPromoText", iconPanel.transform, 0, -90, "", 200, 40);
        iconPromo.JSONTRUE = iconPanel;

        MoreGamesCanvas();

        // The quit panel starts hidden. Exit shows it, No hides it again, and Yes calls
        // QuitApplication on the promotion inside it.
        var quitPanel = Ui("QuitPanel", menuCanvas.transform, 0, 0, 1400, 800, false);
        Label("QuitText", quitPanel.transform, 0, 300, "Do you want to quit?", 800, 80);
        // The promotion is created active inside the inactive panel, so it shows as soon as the
        // panel is opened.
        var quitPromo = CrossPromotion(quitPanel.transform, "gamequit", true);
        ButtonObj("Yes", quitPanel.transform, -200, -300, quitPromo.QuitApplication);
        ButtonObj("No", quitPanel.transform, 200, -300, () => quitPanel.SetActive(false));
        ButtonObj("Exit", menuCanvas.transform, -800, 450, () => quitPanel.SetActive(true));
    }

    static void MoreGamesCanvas()
    {
        var canvas = Canvas("MoreGamesCanvas");
        // The list panel starts hidden. MoreGamesButton calls ShowMoreGames, and the close button
        // calls CloseAd.
        var panel = Ui("MoreGamesPanel", canvas.transform, 0, 0, 1600, 900, false);
        // The strip prefab sits under an inactive holder, so only copies of it can appear in the
        // list.
        var prefabs = Obj("Prefabs", canvas.transform, 0, 0, false);
        var prefab = Ui("MoreGame", prefabs.transform, 0, 0, 1920, 120);
        prefab.AddComponent<Image>().sprite = Art("more_game_strip");
        prefab.AddComponent<Button>();
        prefab.AddComponent<LayoutElement>();
        var icon = Ui("Icon", prefab.transform, -800, 0, 100, 100);
        icon.AddComponent<Image>();
        Ui("IconLoading", icon.transform, 0, 0, 60, 60).AddComponent<LoadingRotate>();
        Ui("IconFrame", prefab.transform, -800, 0, 100, 100).AddComponent<Image>().sprite = Art("icon_frame");
        Label("GameName", prefab.transform, -300, 0, "");
        Ui("InstallButton", prefab.transform, 700, 0, 150, 77).AddComponent<Image>().sprite = Art("install");

        var moreGames = canvas.AddComponent<CustomMoreGames>();
        moreGames.gameIdentifier = Package;
        moreGames.gamePrefab = prefab;
        moreGames.AdPanel = panel;
        moreGames.stripImg = Ui("Strip", panel.transform, 0, 400, 1600, 80);
        moreGames.stripImg.AddComponent<Image>().sprite = Art("strip");
        moreGames.titleText = Label("MoreGamesTitle", moreGames.stripImg.transform, 0, 0, "MORE GAMES");
        moreGames.closeButtonImg = ButtonObj("CloseMoreGames", panel.transform, 750, 400, moreGames.CloseAd);
        var scroll = Ui("MoreGamesScroll", panel.transform, 0, -40, 1600, 800);
        // ScrollRect is given the scroll area's RectTransform, not a ScrollRect component.
        moreGames.ScrollRect = (RectTransform)scroll.transform;
        moreGames.parentobj = Ui("MoreGamesContent", scroll.transform, 0, 0, 1600, 800);
        moreGames.NoMoreGamesText = Label("NoMoreGames", panel.transform, 0, 0, "No more games", 600, 80);
        moreGames.NoMoreGamesText.gameObject.SetActive(false);
        moreGames.btn = ButtonObj("MoreGamesButton", canvas.transform, 800, -450, moreGames.ShowMoreGames);
        // Only this canvas gets a 1920 by 1080 reference resolution; the other canvases keep the
        // scaler's default.
        canvas.GetComponent<CanvasScaler>().referenceResolution = new Vector2(1920, 1080);
    }

    // ---- scene 2: the game ----
    public static readonly int[] BottlesPerLevel = { 3, 3, 4, 4, 5, 4, 5, 4, 6, 5, 6, 6, 7, 7, 8, 7, 8, 8, 6, 7, 6, 7, 7, 8 };
    /// <summary>
    /// The same names key the fragments dictionary and start each art name, such as green_bottle
    /// and green_fragments.
    /// </summary>
    static readonly string[] BottleColours = { "Green", "Blue", "Pink" };

    static void Game()
    {
        var camera = MainCamera();
        // CameraFollow records the camera's position at Start and never lets the camera's x go
        // left of it.
        var cameraFollow = camera.gameObject.AddComponent<CameraFollow>();

        // Fragments and balls first: the bottles and the ground point at them.
        var fragments = BottleColours.ToDictionary(c => c, c =>
        {
            // Each fragment object is inactive and is only referenced by the breakers. Green gives
            // GreenFragments with the art green_fragments.
            var f = Obj(c + "Fragments", null, 0, 0, false);
            Sprite(f, c.ToLower() + "_fragments");
            return f;
        });

        var slingshot = Obj("Slingshot", null, -6.5f, -2f);
        Sprite(slingshot, "slingshot");
        var sling = slingshot.AddComponent<SlingShot>();
        // The seven parts are made in this order, so BirdWaitPosition is child 2, which
        // GetChild(2) below depends on. It alone gets no sprite; every other part takes its
        // lowercased name as art, so LeftArm gets leftarm.
        foreach (var (part, x, y) in new[] { ("LeftArm", -0.3f, 0.8f), ("RightArm", 0.3f, 0.8f), ("BirdWaitPosition", 0f, 1.2f), ("LeftBand", -0.2f, 1f), ("RightBand", 0.2f, 1f), ("Base", 0f, -0.5f), ("Stick", 0f, -1f) })
        {
            var child = Obj(part, slingshot.transform, x, y);
            if (part != "BirdWaitPosition") Sprite(child, part.ToLower());
        }
        sling.BirdWaitPosition = slingshot.transform.GetChild(2);

        var life = Obj("LifeManagement").AddComponent<LifeManagement>();
        life.slingshot = slingshot;
        // Makes fourteen balls, Ball1 to Ball14, in a row on the ground.
        life.redBirds = Enumerable.Range(0, 14).Select(i => Ball(i, fragments)).ToArray();
        var levels = Obj("Levels").transform;
        // All 24 levels are built up front under one Levels object, each inactive. The array index
        // is the level number minus one.
        life.Levels = Enumerable.Range(1, 24).Select(n => Level(n, levels, fragments)).ToArray();
        // Alignments 3, 4 and 5 pin the slingshot to the left, middle and right of the screen; each
        // offset brings it back near the left edge.
        int[] alignment = { 3, 4, 3, 3, 3, 3, 3, 5, 5, 3, 4, 4, 3, 4, 5, 5, 3, 4, 4, 3, 3, 4, 3, 3 };
        // Alignment 3 gives x 3 and 4 gives -8; any other value gives -19. Level 8 has 5, so its
        // slingshot sits at (-19, -2).
        life.SlingshotPositions = alignment.Select(a => new Vector3(a == 3 ? 3f : a == 4 ? -8f : -19f, -2f, 0)).ToArray();
        // Each stick position is 2.5 below its slingshot, so (3, -2) gives (3, -4.5).
        life.CatapaultStickAlign = life.SlingshotPositions.Select(p => new Vector3(p.x, p.y - 2.5f, 0)).ToArray();

        var ground = Obj("Ground", null, 0, -4.5f);
        Sprite(ground, "ground");
        ground.AddComponent<PolygonCollider2D>().points = new[] { new Vector2(-100, -0.5f), new Vector2(100, 0.5f) };
        // The ground gets the same breaker setup as each ball, with the same clips and fragments.
        Breaker(ground, fragments);

        var background = Obj("Background", null, 0, 0);
        // Sprite returns the renderer it adds, so ScreenFit points at the very renderer that draws
        // the background.
        background.AddComponent<ScreenFit>().spriteRenderer = Sprite(background, "background");
        foreach (var (layer, factor) in new[] { ("Mountains", 2f), ("Clouds", 4f) })
        {
            var go = Obj(layer, null, 0, 2);
            Sprite(go, layer.ToLower());
            go.AddComponent<ParallaxScrolling>().ParallaxFactor = factor;
        }
        var title = Obj("LevelTitle", null, 0, 3);
        title.AddComponent<MeshRenderer>();
        title.AddComponent<fade>();
        var sorting = title.AddComponent<SortingLayerExposer>();
        sorting.SortingLayerName = "Foreground";
        sorting.SortingOrder = 5;
        var decoration = Obj("SlingshotDecoration");
        Sprite(decoration, "grass");
        var decorationPosition = decoration.AddComponent<SlingshotPosition>();
        decorationPosition.pivot = new[] { 6, 6 };
        decorationPosition.SlingshotPos = new[] { new Vector3(1, 0.5f, 0), new Vector3(1.5f, 0.5f, 0) };

        // SoundManager sets SoundManager.instance in its Awake, and it is added before GameManager
        // is created.
        Obj("SoundManager").AddComponent<SoundManager>();
        var gm = Obj("GameManager").AddComponent<GameManager>();
        gm.cameraFollow = cameraFollow;
        gm.slingshot = sling;
        gm.Birds = new List<GameObject>();
        gm.Pigs = new List<GameObject>();
        gm.SlingshotGameObject = slingshot;
        gm.LifeManagementGameObject = life.gameObject;
        gm.LevelsGameObject = levels.gameObject;

        var ui = Canvas("UICanvas");
        gm.UICanvas = ui;
        var colours = Obj("RandomColor").AddComponent<RandomColor>();
        var bgColour = Ui("BackgroundColor", ui.transform, 0, 0, 1920, 1080);
        colours.bg = bgColour.AddComponent<Image>();
        gm.BackgroundColor = bgColour;
        colours.Colors2 = new[] { new Color(0.53f, 0.81f, 0.92f), new Color(1f, 0.8f, 0.6f), new Color(0.6f, 0.9f, 0.6f), new Color(0.9f, 0.7f, 0.9f), new Color(1f, 1f, 0.7f) };
        // size is taken from Colors2.Length, five here, so the two always agree.
        colours.size = colours.Colors2.Length;
        colours.GameBackgrounds = Enumerable.Range(0, 4).Select(i => Art("game_background_" + i)).ToArray();
        colours.Background = Ui("BackgroundImage", ui.transform, 0, 0, 1920, 1080);
        // The sprite image under BackgroundImage starts hidden.
        Ui("BackgroundSprite", colours.Background.transform, 0, 0, 1920, 1080, false).AddComponent<Image>();
        gm.BackgroundDark = Ui("BackgroundDark", ui.transform, 0, 0, 1920, 1080, false);
        // Adds a 40 percent black overlay that starts hidden.
        gm.BackgroundDark.AddComponent<Image>().color = new Color(0, 0, 0, 0.4f);

        gm.BallsBg = Ui("BallsBg", ui.transform, -850, 450, 120, 80);
        gm.BallsBg.AddComponent<Image>().sprite = Art("balls_bg");
        gm.BallsCount = Label("BallsCount", gm.BallsBg.transform, 0, 0, "", 80, 60);
        var status = Label("GameLevelStatus", ui.transform, 0, 300, "", 900, 100);
        var gradient = status.gameObject.AddComponent<UITextGradient>();
        gradient.m_color1 = new Color(1, 0.85f, 0.2f);
        gradient.m_color2 = new Color(1, 0.4f, 0);
        gradient.m_angle = 90;
        // GameManager is given the status label's GameObject, not its Text.
        gm.GameLevelStatus = status.gameObject;

        ButtonObj("PauseButton", ui.transform, 850, 450, gm.OnPause);
        gm.Music = ButtonObj("Music", ui.transform, 850, 330, gm.MusicButtonClick);
        // Music and NoMusic share one spot, as do Sound and NoSound. Only Music and Sound start
        // active.
        gm.NoMusic = ButtonObj("NoMusic", ui.transform, 850, 330, gm.NoMusicButtonClick, false);
        gm.Sound = ButtonObj("Sound", ui.transform, 850, 210, gm.SoundButtonClick);
        gm.NoSound = ButtonObj("NoSound", ui.transform, 850, 210, gm.NoSoundButtonClick, false);

        var rate = Ui("RatePanel", ui.transform, 0, 0, 900, 600, false);
        gm.RatePanel = rate;
        Label("RateText", rate.transform, 0, 200, "Enjoying the game? Rate us!", 800, 80);
        ButtonObj("RateButton", rate.transform, -250, -100, gm.OnRateButtonClick);
        ButtonObj("GiveStarButton", rate.transform, 0, -100, gm.GiveStar);
        ButtonObj("SuggestionsButton", rate.transform, 250, -100, gm.Suggestions);
        ButtonObj("CloseRateButton", rate.transform, 400, 250, gm.CloseRateUs);

        // The background label must be child 0 of the pause panel's sixth child.
        var pause = Ui("PausePanel", ui.transform, 0, 0, 1000, 700, false);
        gm.PausePanel = pause;
        Label("PauseTitle", pause.transform, 0, 280, "PAUSED");
        ButtonObj("PlayButton", pause.transform, 0, 150, gm.OnPlay);
        ButtonObj("ReloadButton", pause.transform, -200, 0, gm.OnReload);
        ButtonObj("HomeButton", pause.transform, 0, 0, gm.OnHome);
        ButtonObj("CloseButton", pause.transform, 200, 0, gm.OnClose);
        var bgButton = ButtonObj("BackgroundButton", pause.transform, -150, -150, null);
        // BackgroundButton comes after PauseTitle and four buttons, so it is the sixth child.
        // ButtonObj gives it no children, so this label becomes its child 0, which keeps the rule
        // stated above.
        var bgLabel = Label("BackgroundLabel", bgButton.transform, 0, 0, "背景", 150, 60);
        // The listener is added only now because OnBgChange is passed the label's GameObject. That
        // is why the button was made with a null onClick.
        bgButton.GetComponent<Button>().onClick.AddListener(() => gm.OnBgChange(bgLabel.gameObject));
        ButtonObj("ColorButton", pause.transform, 150, -150, gm.OnColorChange);
        // The rate us button only shows the rate panel and does not go through GameManager.
        ButtonObj("RateUsButton", pause.transform, 0, -280, () => rate.SetActive(true));

        var won = Ui("GameWonPanel", ui.transform, 0, 0, 1000, 700, false);
        gm.GameWonPanel = won;
        // The won and failed panels each hold their own AudioSource, with a clip and an
        // AudioPlayOneShot beside it.
        won.AddComponent<AudioSource>().clip = Clip("level_complete");
        won.AddComponent<AudioPlayOneShot>();
        // GameManager keeps a reference only to the next level button. Reload and home are wired
        // straight to its handlers.
        gm.NextLevelButton = ButtonObj("NextLevelButton", won.transform, 200, -200, gm.OnNext);
        ButtonObj("WonReloadButton", won.transform, -200, -200, gm.OnReload);
        ButtonObj("WonHomeButton", won.transform, 0, -200, gm.OnHome);

        var failed = Ui("GameFailedPanel", ui.transform, 0, 0, 1400, 900, false);
        gm.GameFailedPanel = failed;
        failed.AddComponent<AudioSource>().clip = Clip("level_failed");
        failed.AddComponent<AudioPlayOneShot>();
        var gameOverPanel = Ui("GameOverPanel", failed.transform, 0, 50, 600, 400);
        var panel = gameOverPanel.AddComponent<GameOverPanel>();
        var promoButton = ButtonObj("PromoAdButton", gameOverPanel.transform, 0, 0, null);
        panel.promoAdButton = promoButton.GetComponent<Button>();
        // The promo button's own Image doubles as the ad picture.
        panel.PromoAdImage = promoButton.GetComponent<Image>();
        gm.GameOver_ScrollView = CrossPromotion(failed.transform, "gameover", true).gameObject;
        // The failed panel's promotion, tagged gameover, is handed to GameManager and renamed
        // GameOver_ScrollView.
        gm.GameOver_ScrollView.name = "GameOver_ScrollView";
        ButtonObj("FailedReloadButton", failed.transform, -200, -350, gm.OnReload);
        ButtonObj("FailedHomeButton", failed.transform, 200, -350, gm.OnHome);
    }

    static GameObject Ball(int i, Dictionary<string, GameObject> fragments)
    {
        // Balls are placed from x -8.7 in steps of 0.45, so Ball14 (i = 13) stands at -2.85.
        var ball = Obj("Ball" + (i + 1), null, -8.7f + 0.45f * i, -3.7f);
        ball.tag = "Bird";
        // Balls start kinematic; SlingShot.ThrowBird turns this off and sets the velocity on
        // release.
        ball.AddComponent<Rigidbody2D>().isKinematic = true;
        // This radius is also the touch area, because SlingShot starts a pull only when the touch
        // is within the collider's radius of the ball.
        ball.AddComponent<CircleCollider2D>().radius = 0.3f;
        Sprite(ball, "ball");
        ball.AddComponent<TrailRenderer>();
        Breaker(ball, fragments);
        return ball;
    }

    static void Breaker(GameObject go, Dictionary<string, GameObject> fragments)
    {
        // Destroy here is a component type added to the object, not the Object.Destroy method.
        var breaker = go.AddComponent<Destroy>();
        breaker.ball_bounce = Clip("ball_bounce");
        breaker.bottle_break = Clip("bottle_break");
        breaker.GreenFlagments = fragments["Green"];
        breaker.BlueFlagments = fragments["Blue"];
        breaker.PinkFlagments = fragments["Pink"];
        // breakObj starts out as the green fragments.
        breaker.breakObj = fragments["Green"];
    }

    /// <summary>Bottles in a row on a shelf from x 1, one unit apart, and a crate on the first.</summary>
    static GameObject Level(int n, Transform levels, Dictionary<string, GameObject> fragments)
    {
        var level = Obj("Level" + n, levels, 0, 0, false);
        int count = BottlesPerLevel[n - 1];
        // For level 1 (count 3), the shelf centre is at x 2.5 and the bottles stand at 1, 2 and 3.
        // The collider runs from -2 to 2.5 around the centre, which is world x 0.5 to 5.
        var shelf = Obj("Shelf", level.transform, 1f + count / 2f, -3.8f);
        Sprite(shelf, "shelf");
        shelf.AddComponent<PolygonCollider2D>().points = new[] { new Vector2(-count / 2f - 0.5f, -0.2f), new Vector2(count / 2f + 1f, 0.2f) };
        for (int j = 0; j < count; j++)
        {
            // Adding n shifts the starting colour each level. Level 1 gives Blue, Pink, Green, and
            // level 2 starts with Pink.
            var colour = BottleColours[(n + j) % 3];
            var bottle = Obj(colour, level.transform, 1f + j, -3.1f);
            // Bottles carry the Pig tag, as balls carry Bird.
            bottle.tag = "Pig";
            Sprite(bottle, colour.ToLower() + "_bottle");
            bottle.AddComponent<PolygonCollider2D>().points = new[] { new Vector2(-0.2f, -0.5f), new Vector2(0.2f, 0.5f) };
            bottle.AddComponent<Rigidbody2D>().isKinematic = true;
            bottle.AddComponent<AudioSource>().clip = Clip("bottle_hit");
            bottle.AddComponent<Pig>();
            // Each bottle holds an inactive Particle child with a ParticleDestroyer.
            var particle = Obj("Particle", bottle.transform, 0, 0, false);
            Sprite(particle, "particle");
            particle.AddComponent<ParticleDestroyer>();
        }
        // The crate sits over the first bottle at x 1, one unit above the bottles' y of -3.1.
        var crate = Obj("Crate", level.transform, 1f, -2.1f);
        Sprite(crate, "crate");
        crate.AddComponent<PolygonCollider2D>();
        crate.AddComponent<Rigidbody2D>().isKinematic = true;
        // The crate's Animator is added disabled.
        crate.AddComponent<Animator>().enabled = false;
        crate.AddComponent<BreakableObject>();
        return level;
    }

    // ---- scene 3: the social SDK's sample menus ----
    static void SocialMenus()
    {
        // Scene 3 holds a camera and three sample menus from the social SDK's example namespace.
        MainCamera();
        Obj("AccessTokenMenu").AddComponent<AccessTokenMenu>();
        Obj("AppEvents").AddComponent<AppEvents>();
        Obj("AppLinks").AddComponent<AppLinks>();
    }
}
