/*
 * Plays the game scene through Play.Run scripts of touches, drags, waits, clicks, keys and native
 * messages. It then checks the `show` dumps, the printed audio, analytics, URL and native-call
 * lines, and the saved preferences. The gesture constants give a pull that hits level 1's first
 * bottle, a plain drop, and a run of drops that uses up a level's balls.
 */
using System.Linq;
using Assets.Scripts;
using UnityEngine;
using Xunit;

/// <summary>Each job of the game scene, played through the player's command loop.</summary>
public class LevelPlayTests
{
    // The ball waits at screen (259, 454); pulled 126 px straight back it hits the first bottle.
    const string Hit = "touch 259 454\ndrag 133 454\nrelease\n";
    /// <summary>
    /// Touching and releasing with no drag just drops the ball at the slingshot, so it serves as a
    /// miss.
    /// </summary>
    const string Drop = "touch 259 454\nrelease\n";
    /// <summary>
    /// Four drops, each with 7 s to settle, use up level 2's four balls (balls[1] is 4), which
    /// loses the level.
    /// </summary>
    static readonly string Misses = string.Concat(Enumerable.Repeat(Drop + "wait 7\n", 4));

    [Fact]
    public void EachLevelGetsItsLayoutBallsAndBottles()
    {
        // Ball objects per level; the BallsCount label reads one fewer, for example 3 for level
        // 1's four balls.
        int[] balls = { 4, 4, 4, 4, 6, 4, 4, 4, 7, 6, 7, 8, 10, 12, 13, 10, 12, 14, 7, 9, 6, 7, 7, 9 };
        var script = string.Concat(Enumerable.Range(1, 24).Select(n => $"level {n}\nwait 0.5\nshow\n"));
        // Speed 200 keeps the 24 loads short; the dump for level n is shows[n - 1].
        var shows = Play.Shows(Play.Run(script + "quit\n", speed: 200));
        for (int n = 1; n <= 24; n++)
        {
            var show = shows[n - 1].Split('\n');
            Assert.Equal(balls[n - 1], show.Count(l => l.StartsWith("[show] Ball")));
            Assert.Contains($"text=\"{balls[n - 1] - 1}\"", show.Single(l => l.Contains("BallsCount")));
            // Bottles are counted as the `_bottle` lines under that level's own Levels/LevelN path
            // and compared with Scenes.BottlesPerLevel.
            Assert.Equal(Scenes.BottlesPerLevel[n - 1], show.Count(l => l.Contains($"Levels/Level{n}/") && l.Contains("_bottle")));
            Assert.DoesNotContain(show, l => l.Contains("Levels/Level") && !l.Contains($"Levels/Level{n}"));
            // Split on spaces, field 2 of the wait-position line is its (x,y), for example
            // "(259,454)", which Ball1's line must start with.
            var wait = show.Single(l => l.StartsWith("[show] Slingshot/BirdWaitPosition ")).Split(' ')[2];
            Assert.Contains(show, l => l.StartsWith("[show] Ball1 " + wait));
            // Only the y values, 324 for the slingshot and 54 for the stick, are checked across
            // levels.
            Assert.Contains(show, l => l.StartsWith("[show] Slingshot (") && l.Contains(",324)"));
            Assert.Contains(show, l => l.StartsWith("[show] Slingshot/Stick (") && l.Contains(",54)"));
        }
    }

    [Fact]
    public void AThrownBallFliesTheCameraFollowsAndTheNextBallComes()
    {
        // Four dumps: at full pull, 1 s after the release, after the camera returns, and after two
        // more drops, when the last ball waits.
        var shows = Play.Shows(Play.Run("level 1\nwait 0.5\ntouch 259 454\ndrag 160 400\nshow\nrelease\nwait 1\nshow\nwait 7\nshow\n" + Drop + "wait 7\n" + Drop + "wait 7\nshow\nquit\n"));
        // While held, the ball sits at the drag point (160,400), and the counter still reads 3.
        Assert.Contains("[show] Ball1 (160,400)", shows[0]);
        Assert.Contains("BallsCount (110,990) text=\"3\"", shows[0]);
        var flying = shows[1].Split('\n');
        // In flight the camera follows the ball, so Ball1 shows at x 960 and the slingshot is no
        // longer at x 259.
        Assert.StartsWith("[show] Ball1 (960,", flying.Single(l => l.StartsWith("[show] Ball1 ")));
        Assert.DoesNotContain("[show] Slingshot (259,", shows[1]);
        Assert.Contains("[show] Slingshot (259,324)", shows[2]);
        Assert.Contains("[show] Ball2 (259,454)", shows[2]);
        Assert.Contains("text=\"2\"", shows[2]);
        // With Ball4, the last of four, on the slingshot, the counter and its background are no
        // longer shown.
        Assert.Contains("[show] Ball4 (259,454)", shows[3]);
        Assert.DoesNotContain("BallsCount", shows[3]);
        Assert.DoesNotContain("BallsBg", shows[3]);
    }

    [Fact]
    public void AHitBreaksTheBottleAndTheGroundBounces()
    {
        // One dump 1 s after the hit, while the fragments and particle show, and one 3 s later,
        // when the bottle and its fragments are gone.
        var output = Play.Run("level 1\nwait 0.5\n" + Hit + "wait 1\nshow\nwait 3\nshow\nquit\n");
        var shows = Play.Shows(output);
        // Audio lines name the clip and the object that plays it: the break sound on the ball, the
        // hit sound on the bottle, the bounce sound on the ground.
        Assert.Contains("[audio] one shot bottle_break on Ball1", output);
        Assert.Contains("[audio] play bottle_hit on Blue", output);
        Assert.Contains("[audio] one shot ball_bounce on Ground", output);
        Assert.Contains("[show] BlueFragments (1068,205) sprite=blue_fragments", shows[0]);
        Assert.Contains("[show] Levels/Level1/Blue/Particle (1068,205)", shows[0]);
        // No line still shows the intact blue_bottle sprite next to the fragments.
        Assert.DoesNotContain("sprite=blue_bottle", shows[0]);
        Assert.DoesNotContain("Level1/Blue", shows[1]);
        Assert.DoesNotContain("BlueFragments", shows[1]);
    }

    [Fact]
    public void AHitCrateFliesOff()
    {
        // A pull to (140,424), higher than Hit's (133,454), sends the ball into the crate.
        Play.Run("level 1\nwait 0.5\ntouch 259 454\ndrag 140 424\nrelease\nwait 1.5\nquit\n");
        var crate = GameObject.Find("Crate");
        // A bounced crate has turned dynamic, with its collider off and its animator on.
        Assert.True(crate.GetComponent<BreakableObject>().isbounced);
        Assert.False(crate.GetComponent<Rigidbody2D>().isKinematic);
        Assert.False(crate.GetComponent<PolygonCollider2D>().enabled);
        Assert.True(crate.GetComponent<Animator>().enabled);
    }

    [Fact]
    public void ASlowBallFadesOutAndIsRemoved()
    {
        // 4 s after a drop the ball is fading; by 6.5 s it is gone and Ball2 waits at the
        // slingshot.
        var shows = Play.Shows(Play.Run("level 1\nwait 0.5\n" + Drop + "wait 4\nshow\nwait 2.5\nshow\nquit\n"));
        var fading = shows[0].Split('\n').Single(l => l.StartsWith("[show] Ball1 "));
        // White colour with any two hex digits of alpha: the fade changes only the alpha.
        Assert.Matches(@"color=#FFFFFF[0-9A-F]{2}", fading);
        Assert.DoesNotContain("[show] Ball1 ", shows[1]);
        Assert.Contains("[show] Ball2 (259,454)", shows[1]);
    }

    [Fact]
    public void ClearingTheLastBottleWinsAndLoadsTheNextLevel()
    {
        var data = Play.NewDataFolder();
        // Four hits clear level 3; the extra 2 s lets Level4 load before the last dump.
        var output = Play.Run("level 3\nwait 0.5\n" + string.Concat(Enumerable.Repeat(Hit + "wait 7\n", 4)) + "wait 2\nshow\nquit\n", data: data);
        Assert.Contains("[analytics] LEVEL_COMPLETE: LEVEL_NUMBER=3", output);
        Assert.Contains("[show] Levels/Level4 ", Play.Shows(output).Last());
        Assert.Equal(4, PlayerPrefs.GetInt("SelectedLevelNumber"));
        // From a fresh data folder the unlocked level ends at the won level, 3, while the
        // selection moves on to 4.
        Assert.Equal(3, PlayerPrefs.GetInt("UnlockedLevel"));
    }

    [Fact]
    public void LosingStopsTimeAndTheNativeButtonsReviveOrReturn()
    {
        // After the loss, `message` sends the native MyTT and MyTTs messages, and only then are
        // the two GUI buttons drawn; `gui 300 150` falls inside the first (x 150 to 450, y 100 to
        // 200), which restarts level 2 with time running.
        var output = Play.Run("level 2\nwait 0.5\n" + Misses + "wait 3\nshow\nmessage MyTT sse\nmessage MyTTs sse2\nshow\ngui 300 150\nwait 0.5\nshow\nquit\n");
        var shows = Play.Shows(output);
        Assert.Contains("[java] com.dradatia.qqkd.vivo.HhMy.shibai()", output);
        Assert.Contains("[scene] 2 timeScale=0", shows[0]);
        // Before the messages no GUI button is drawn.
        Assert.DoesNotContain("gui \"", shows[0]);
        Assert.Contains("gui \"看视频复活？\" (150, 100, 300, 100)", shows[1]);
        Assert.Contains("gui \"返回\" (150, 200, 300, 100)", shows[1]);
        Assert.Contains("[analytics] LEVEL_RESTART: LEVEL_NUMBER=2", output);
        Assert.Contains("[scene] 2 timeScale=1", shows[2]);
        // Ball1 is back at (269,454), level 2's wait point, and the revive button is gone.
        Assert.Contains("[show] Ball1 (269,454)", shows[2]);
        Assert.DoesNotContain("看视频复活", shows[2]);

        // Here only MyTTs is sent, and `gui 300 250` falls in the second button (y 200 to 300),
        // which loads scene 1 and makes a native call.
        output = Play.Run("level 2\nwait 0.5\n" + Misses + "wait 3\nmessage MyTTs sse2\ngui 300 250\nwait 0.2\nshow\nquit\n");
        Assert.Contains("[scene] 1 timeScale=1", Play.Shows(output).Last());
        Assert.Contains("[java] com.xss.qqkd.vivo.PString.adkaiguankongzhi(8)", output);
    }

    [Fact]
    public void FiveSecondsAfterTheLossTheFailedPanelShowsWhileTimeStaysStopped()
    {
        // 6 s after the loss is past the five-second delay, and time is still stopped.
        var output = Play.Run("level 2\nwait 0.5\n" + Misses + "wait 6\nshow\nquit\n");
        var show = Play.Shows(output).Last();
        Assert.Contains("[scene] 2 timeScale=0", show);
        Assert.Contains("[analytics] LEVEL_FAILED: LEVEL_NUMBER=2", output);
        Assert.Contains("UICanvas/GameLevelStatus (960,840) text=\"LEVEL 2 FAILED!\"", show);
        Assert.Contains("[show] UICanvas/GameFailedPanel/GameOverPanel/PromoAdButton (960,590) image=static_ad_portrait button", show);
        Assert.Contains("[audio] one shot level_failed on GameFailedPanel", output);
    }

    [Fact]
    public void PauseByButtonEscapeAndBackgroundThenPlayReloadHomeClose()
    {
        // Seven dumps: paused by the button, resumed by Play, paused by Escape, after Play
        // followed by an app pause and resume, after Reload, after Home, and after reloading level
        // 1 and pressing Close.
        var shows = Play.Shows(Play.Run("level 1\nwait 0.5\nclick PauseButton\nshow\nclick PlayButton\nshow\nkey Escape\nshow\nclick PlayButton\npause\nresume\nshow\n"
            + "click ReloadButton\nshow\nclick PauseButton\nclick HomeButton\nshow\nlevel 1\nclick PauseButton\nclick CloseButton\nshow\nquit\n"));
        // Dump 3 shows that an app pause and resume, even right after Play, leave the game paused
        // with the panel shown.
        foreach (int i in new[] { 0, 2, 3 })
        {
            Assert.Contains("[scene] 2 timeScale=0", shows[i]);
            Assert.Contains("[show] UICanvas/PausePanel ", shows[i]);
        }
        Assert.Contains("[scene] 2 timeScale=1", shows[1]);
        Assert.DoesNotContain("PausePanel", shows[1]);
        Assert.Contains("[scene] 2 timeScale=1", shows[4]);
        Assert.DoesNotContain("PausePanel", shows[4]);
        // Home leads to scene 0, and Close, in dump 6, to scene 1.
        Assert.Contains("[scene] 0 timeScale=1", shows[5]);
        Assert.Contains("[scene] 1 timeScale=1", shows[6]);
    }

    [Fact]
    public void MutedSoundSilencesHitsAndMusicFollowsTheButtons()
    {
        // Both switches are clicked before Reload, so the checks after LEVEL_RESTART show the
        // muted state surviving the reload.
        var output = Play.Run("level 1\nwait 0.5\nclick Sound\nclick Music\nclick PauseButton\nclick ReloadButton\nwait 0.5\n" + Hit + "wait 2\nshow\nquit\n");
        // Only output from the restart on is checked, which leaves out the sounds of the first
        // load.
        var afterMute = output.Substring(output.IndexOf("LEVEL_RESTART"));
        Assert.DoesNotContain("bottle_break", afterMute);
        Assert.DoesNotContain("bottle_hit", afterMute);
        Assert.DoesNotContain("ball_bounce", afterMute);
        Assert.DoesNotContain("playing=background_music", afterMute);
        Assert.Contains("[show] UICanvas/NoSound ", afterMute);
        Assert.Contains("[show] UICanvas/NoMusic ", afterMute);
        // The particle still shows, so the hit did happen, only in silence.
        Assert.Contains("[show] Levels/Level1/Blue/Particle", afterMute);
    }

    [Fact]
    public void ColourAndBackgroundButtonsCycleAndAreKept()
    {
        // Three dumps: after one colour click and two background clicks, after Reload with the
        // pause panel opened again, and after two more background clicks.
        var output = Play.Run("level 1\nwait 0.5\nclick PauseButton\nclick ColorButton\nclick BackgroundButton\nclick BackgroundButton\nshow\n"
            + "click ReloadButton\nwait 0.2\nclick PauseButton\nshow\nclick BackgroundButton\nclick BackgroundButton\nshow\nquit\n");
        var shows = Play.Shows(output);
        Assert.Contains("[analytics] USER_COLOR: COLOR_INDEX=", output);
        Assert.Contains("[analytics] USER_BACKGROUND: BACKGROUND_INDEX=1", output);
        Assert.Contains("[analytics] USER_BACKGROUND: BACKGROUND_INDEX=2", output);
        // Two clicks step the background to index 2, whose label is 背景2, and show BackgroundDark.
        Assert.Contains("BackgroundLabel (810,390) text=\"背景2\"", shows[0]);
        Assert.Contains("[show] UICanvas/BackgroundDark ", shows[0]);
        // The text after color= on the BackgroundColor line is kept, so the colour can be compared
        // after the reload.
        string colour = shows[0].Split('\n').Single(l => l.Contains("UICanvas/BackgroundColor ")).Split("color=")[1];
        Assert.Contains("text=\"背景2\"", shows[1]);
        Assert.Contains("[show] UICanvas/BackgroundImage/BackgroundSprite (960,540) image=game_background_2", shows[1]);
        Assert.Contains("UICanvas/BackgroundColor (960,540) image=none color=" + colour, shows[1]);
        // Two more clicks bring back the plain label and remove BackgroundDark.
        Assert.Contains("BackgroundLabel (810,390) text=\"背景\"", shows[2]);
        Assert.DoesNotContain("BackgroundDark", shows[2]);
    }

    [Fact]
    public void RatePanelRatesGivesAStarSuggestsAndCloses()
    {
        // RateUs opens the panel, and GiveStar and Suggestions open URLs; Close, Escape and Rate
        // each close it, so only the first dump shows it.
        var output = Play.Run("level 1\nwait 0.5\nclick PauseButton\nclick RateUsButton\nshow\nclick GiveStarButton\nclick SuggestionsButton\nclick CloseRateButton\nshow\n"
            + "click RateUsButton\nkey Escape\nshow\nclick RateUsButton\nclick RateButton\nshow\nquit\n");
        var shows = Play.Shows(output);
        Assert.Contains("[show] UICanvas/RatePanel ", shows[0]);
        Assert.Contains("[url] market://details?id=com.jaltedex.knockdownbottles", output);
        Assert.Contains("[url] mailto:quasavel@gmail.com?subject=Suggestions&body=Please%20write%20your%20suggestions%20here", output);
        Assert.Equal(1, PlayerPrefs.GetInt("KnockDownRateUs"));
        Assert.Contains("[analytics] RATEUS_CLICK", output);
        foreach (var show in shows.Skip(1)) Assert.DoesNotContain("RatePanel", show);
    }

    [Fact]
    public void PlacementAndEffectScriptsDoTheirWork()
    {
        // One dump after 1 s of level 1 and one 1 s into a throw.
        var output = Play.Run("level 1\nwait 1\nshow\ntouch 259 454\ndrag 160 400\nrelease\nwait 1\nshow\nquit\n");
        var shows = Play.Shows(output);
        // Align (slingshot and stick), SlingshotPosition, fade, UITextGradient on an empty text.
        Assert.Contains("[show] Slingshot (259,324)", shows[0]);
        Assert.Contains("[show] Slingshot/Stick (173,54)", shows[0]);
        Assert.Contains("[show] SlingshotDecoration (162,54)", shows[0]);
        // After 1 s the title's material alpha is partway through its fade: any two hex digits
        // except FF.
        Assert.Matches(@"LevelTitle \(960,864\) material=#FFFFFF[0-9A-F]{2}", shows[0]);
        Assert.DoesNotContain("material=#FFFFFFFF", shows[0]);
        var background = GameObject.Find("Background").transform.localScale;
        // The background is scaled to 17.78 by 10, a width-to-height ratio of 1.778, which is
        // 16:9.
        Assert.Equal(17.78f, background.x, 2);
        Assert.Equal(10f, background.y, 2);
        var title = GameObject.Find("LevelTitle").GetComponent<MeshRenderer>();
        Assert.Equal("Foreground", title.sortingLayerName);
        Assert.Equal(5, title.sortingOrder);
        // ParallaxScrolling: while the camera follows, each layer moves by its share of the camera.
        var flying = shows[1].Split('\n');
        // Splitting "[show] Ground (x,y)" on '(' and ',' leaves x in field 1.
        float X(string name) => float.Parse(flying.Single(l => l.StartsWith("[show] " + name + " ")).Split('(', ',')[1]);
        Assert.True(X("Ground") < X("Clouds") && X("Clouds") < X("Mountains") && X("Mountains") < 960);
        // ParticleDestroyer removes a shown particle five seconds later, its bottle staying.
        var particle = GameObject.Find("Blue").transform.GetChild(0).gameObject;
        particle.SetActive(true);
        Engine.Run(5.2f);
        // The check relies on a destroyed object comparing equal to null.
        Assert.True(particle == null);
        Assert.False(GameObject.Find("Blue") == null);
        // LoadingRotate in scene 0 turns half a turn a second.
        Play.Run("quit\n");
        Engine.Run(1);
        // Half a turn a second gives about -180 degrees after 1 s; the range allows for frame
        // steps.
        Assert.InRange(GameObject.Find("LoadingSpinner").transform.eulerAngles.z, -190f, -175f);
    }

    [Fact]
    public void TheTextGradientBlendsItsTwoColours()
    {
        Play.Run("level 24\nwait 0.5\nquit\n");
        // GameWon on level 24 puts the completed text on the panel; Engine.Show called after Run
        // still prints into Play.Output.
        GameManager.instance.GameWon();
        Engine.Show();
        Assert.Contains("text=\"LEVEL 24 COMPLETED.\" gradient=#FF6600FF,#FFD933FF,#FFD933FF,#FF6600FF", Play.Output);
    }

    [Fact]
    public void PublicCallsWork()
    {
        Play.Run("level 1\nwait 0.5\nquit\n");
        // Level 1 has three bottles, and the call makes each of them dynamic.
        GameManager.instance.SetAllBottlesRigidbody2D_BodyType_Dynamic();
        Assert.Equal(3, GameManager.instance.Pigs.Count);
        Assert.All(GameManager.instance.Pigs, p => Assert.Equal(RigidbodyType2D.Dynamic, p.GetComponent<Rigidbody2D>().bodyType));
        // One second after MoveBirdsPosition(2), ball 2 has the big collider radius, and all three
        // bottles are still there.
        LifeManagement.instance.MoveBirdsPosition(2);
        Engine.Run(1);
        Assert.Equal(Constants.BirdColliderRadiusBig, LifeManagement.instance.redBirds[2].GetComponent<CircleCollider2D>().radius);
        Assert.Equal(3, GameObject.FindGameObjectsWithTag("Pig").Length);
        // After AutoResize(960, 540), GUI.matrix maps (100,50) to (200,100), a scale of 2.
        GameManager.AutoResize(960, 540);
        Assert.Equal(new Vector3(200, 100, 0).ToString(), GUI.matrix.MultiplyPoint(new Vector3(100, 50, 0)).ToString());
    }
}
