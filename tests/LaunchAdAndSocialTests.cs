/*
 * Plays scene 0's launch advert and scene 3's social sample menus through Play.Run and checks the
 * printed [ads], [show] and [fb] lines. The advert is tried online, offline, when paused while its
 * request is open, and with a saved NoAds preference; each time the loading canvas must end up
 * hidden.
 */
using System.IO;
using Xunit;

/// <summary>The launch advert of scene 0 and the social SDK's sample menus of scene 3.</summary>
public class LaunchAdAndSocialTests
{
    /// <summary>
    /// The ad unit that the expected [ads] lines name.
    /// </summary>
    const string Unit = "ca-app-pub-0000000000000000/0000000000";

    [Fact]
    public void OnlineTheAdLoadsShowsOnceAndTheCanvasHides()
    {
        // The first `show` comes before the advert closes, the second after it; scene 0 is loaded
        // again later, and the single request line shows that this second load asks for no new
        // advert.
        var output = Play.Run("show\nwait 1.5\nshow\nlevel 1\nload 0\nwait 1.5\nquit\n");
        var shows = Play.Shows(output);
        Assert.Contains("[show] LoadingCanvas/LoadingSpinner ", shows[0]);
        Assert.Contains($"[ads] show interstitial {Unit}", output);
        Assert.Contains($"[ads] closed {Unit}", output);
        Assert.DoesNotContain("LoadingCanvas", shows[1]);
        Assert.Single(Play.Lines(output, "[ads] request"));
    }

    [Fact]
    public void OfflineNothingIsRequestedAndAFailedLoadHidesTheCanvas()
    {
        // With the network cut as the script begins, the load fails and the loading canvas is
        // hidden anyway.
        var output = Play.Run("network off\nwait 1.5\nshow\nquit\n");
        Assert.Contains($"[ads] failed to load {Unit}", output);
        Assert.DoesNotContain("LoadingCanvas", Play.Shows(output)[0]);

        // Launched offline, a pause and a resume online don't request it either.
        output = Play.Run("wait 2\npause\nnetwork on\nresume\nwait 2\nshow\nquit\n", network: "off");
        // Launched offline, no request is sent even after resuming online, and nothing throws.
        Assert.DoesNotContain("[ads] request", output);
        Assert.DoesNotContain("[exception]", output);
        Assert.DoesNotContain("LoadingCanvas", Play.Shows(output)[0]);
    }

    [Fact]
    public void PausingWhileRequestingRequestsAgainOnResume()
    {
        // At speed 1 instead of the default 30, the pause at 0.2 s comes while the first request
        // is still open; resuming sends a second request, and only one loaded line follows.
        var output = Play.Run("wait 0.2\npause\nshow\nresume\nwait 1.5\nquit\n", speed: 1);
        Assert.DoesNotContain("LoadingCanvas", Play.Shows(output)[0]);
        Assert.Equal(2, Play.Lines(output, "[ads] request").Length);
        Assert.Single(Play.Lines(output, "[ads] loaded"));
        Assert.Contains($"[ads] show interstitial {Unit}", output);
    }

    [Fact]
    public void TheNoAdsPreferenceSkipsTheAd()
    {
        var data = Play.NewDataFolder();
        // A prefs file written before launch sets NoAds=1, so no [ads] line at all is printed and
        // the canvas still hides.
        File.WriteAllText(Path.Combine(data, "playerprefs.txt"), "NoAds=1\n");
        var output = Play.Run("show\nwait 1.5\nquit\n", data: data);
        Assert.DoesNotContain("[ads]", output);
        Assert.DoesNotContain("LoadingCanvas", Play.Shows(output)[0]);
    }

    [Fact]
    public void SampleMenusDrawTheirButtonsAndPrintEachResult()
    {
        // `gui x y` taps a screen point: at x 100, the y values 35, 95, 155 and 215 fall inside
        // the four 50-high buttons at y 10, 70, 130 and 190, in that order.
        var output = Play.Run("load 3\nwait 0.1\nshow\ngui 100 35\ngui 100 95\ngui 100 155\ngui 100 215\nquit\n");
        var show = Play.Shows(output)[0];
        Assert.Contains("[show] gui \"Refresh Access Token\" (10, 10, 400, 50)", show);
        Assert.Contains("[show] gui \"Log FB App Event\" (10, 70, 400, 50)", show);
        Assert.Contains("[show] gui \"Get App Link\" (10, 130, 400, 50)", show);
        Assert.Contains("[show] gui \"Fetch Deferred App Link\" (10, 190, 400, 50)", show);
        // Four taps give five lines, because the second tap prints both its logged event and a
        // hint about where its results show.
        Assert.Equal(new[]
        {
            "[fb] AccessTokenMenu error: no user is signed in",
            "[fb] app event fb_mobile_achievement_unlocked fb_description=Clicked 'Log AppEvent' button",
            "[fb] You may see results showing up at 000000000000000",
            "[fb] AppLinks result: {\"url\":\"\"}",
            "[fb] AppLinks result: {\"did_complete\":true}",
        }, Play.Lines(output, "[fb]"));
    }
}
