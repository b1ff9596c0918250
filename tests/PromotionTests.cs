/*
 * Runs the player on scripted command strings, in most tests with a local promotion server process
 * running, and checks the printed show blocks, the market URLs opened and the files left in a data
 * folder. Install commands decide which of the three server games count as already present. The
 * Lose script brings a level to the point where the game-over promo button can be shown and
 * clicked.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The promotion panels against the promotion server stand-in.</summary>
public class PromotionTests
{
    /// <summary>
    /// Loads level 2, touches and releases at the same point four times with long waits, then waits
    /// again so the game-over promo is up by the next show.
    /// </summary>
    const string Lose = "level 2\nwait 0.5\n" + Misses + "wait 6\n";
    /// <summary>
    /// Used by Lose above; a const can be referenced before its declaration.
    /// </summary>
    const string Misses = "touch 269 454\nrelease\nwait 7\ntouch 269 454\nrelease\nwait 7\ntouch 269 454\nrelease\nwait 7\ntouch 269 454\nrelease\nwait 10\n";

    [Fact]
    public void IconPromoShowsAGameNotInstalledOpensItsPageAndKeepsItsIcon()
    {
        // Disposing at the end of the method clears http_proxy and kills the server process.
        using var server = new Server();
        var data = Play.NewDataFolder();
        // Each menu load tries three random picks, so with two of the three games installed it
        // may show none; six loads make that all but certain not to happen every time.
        var loads = string.Concat(Enumerable.Repeat("load 0\nwait 1\nshow\nclick IconPromoButton\n", 6));
        // With two of the three games installed, Puzzle Farm is the only one left to promote.
        var output = Play.Run("install com.example.skyracer\ninstall com.example.bubblepop\n" + loads + "quit\n", speed: 2, data: data);
        var shown = Play.Lines(output, "[show] MenuCanvas/IconPromoAd/IconPromo/IconPromoText");
        Assert.NotEmpty(shown);
        Assert.All(shown, l => Assert.EndsWith("text=\"Puzzle Farm\"", l));
        // Puzzle Farm's icon is served as a green 4x4 image.
        Assert.Contains("IconPromoButton/Icon (1760,910) image=4x4 #43A047FF", output);
        // Each load clicks the button, and a click yields a URL only when the promo was shown, so
        // the counts match.
        Assert.Equal(shown.Length, Play.Lines(output, "[url] market://details?id=com.example.puzzlefarm").Length);
        Assert.Single(Play.Lines(output, "[url]").Distinct());
        // The icon is kept on disk, named by its package id.
        Assert.True(File.Exists(Path.Combine(data, "iconspromo", "com.example.puzzlefarm")));
    }

    [Fact]
    public void MoreGamesListsTheOtherGamesOpensTheirPagesAndCloses()
    {
        using var server = new Server();
        // Puzzle Farm is installed, so only the other two games should be listed.
        var output = Play.Run("install com.example.puzzlefarm\nclick MoreGamesButton\nwait 6\nshow\nclick MoreGame(Clone)\nclick CloseMoreGames\nwait 1\nshow\nquit\n", speed: 2);
        var shows = Play.Shows(output);
        var names = Play.Lines(shows[0], "[show] MoreGamesCanvas/MoreGamesPanel/MoreGamesScroll/MoreGamesContent/MoreGame(Clone)/GameName").Select(l => l.Split('"')[1]);
        // The comparison is ordered, so the panel must list Sky Racer before Candy Tower.
        Assert.Equal(new[] { "Sky Racer", "Candy Tower" }, names);
        Assert.Contains("image=4x4 #E53935FF", shows[0]);
        // The green image belongs to Puzzle Farm, which is installed, while the red one is Sky
        // Racer's.
        Assert.DoesNotContain("#43A047", shows[0]);
        Assert.Contains("[url] market://details?id=com.example.skyracer", output);
        Assert.DoesNotContain("MoreGamesPanel", shows[1]);
    }

    [Fact]
    public void MoreGamesWithEveryGameInstalledSaysSo()
    {
        using var server = new Server();
        var installs = "install com.example.skyracer\ninstall com.example.puzzlefarm\ninstall com.example.candytower\n";
        var show = Play.Shows(Play.Run(installs + "click MoreGamesButton\nwait 4\nshow\nquit\n", speed: 2))[0];
        Assert.Contains("[show] MoreGamesCanvas/MoreGamesPanel/NoMoreGames (960,540) text=\"No more games\"", show);
        Assert.DoesNotContain("MoreGame(Clone)", show);
    }

    [Fact]
    public void QuitPanelListsTheServersGamesOnlineAndTheBundledOnesOffline()
    {
        using var server = new Server();
        // The first show is online; then a game is clicked, No closes the panel, and the network
        // is cut before the panel is reopened.
        var output = Play.Run("click Exit\nwait 2\nshow\nclick PromoGame(Clone)\nclick No\nnetwork off\nclick Exit\nshow\nquit\n", speed: 2);
        var shows = Play.Shows(output);
        string[] Names(string show) => Play.Lines(show, "[show] MenuCanvas/QuitPanel/CrossPromotionNew/Content/PromoGame(Clone)/Name").Select(l => l.Split('"')[1]).ToArray();
        // The online names are sorted first, so the panel's own order does not matter.
        Assert.Equal(new[] { "Bubble Pop", "Candy Tower", "Sky Racer" }, Names(shows[0]).OrderBy(n => n));
        // Exactly one URL opens, for whichever of the three games was clicked.
        Assert.Contains(Play.Lines(output, "[url] market://details?id=com.example.").Single().Split('.').Last(), new[] { "skyracer", "bubblepop", "candytower" });
        // Offline, the bundled package list is shown in its own order.
        Assert.Equal(Scenes.BundledGames.Select(p => p.Split('.').Last()), Names(shows[1]));
        Assert.Contains("PromoGame(Clone)/Icon (960,560) image=com.example.zoobubbles", shows[1]);
    }

    [Fact]
    public void GameOverPromoShowsTheNextGameNotInstalledAndIsKept()
    {
        var data = Play.NewDataFolder();
        using (new Server())
        {
            // Sky Racer is installed, so the promo moves on to Puzzle Farm.
            var output = Play.Run("install com.example.skyracer\n" + Lose + "show\nclick PromoAdButton\nquit\n", speed: 20, data: data);
            Assert.Contains("PromoAdButton (960,590) image=8x8 #43A047FF button", Play.Shows(output).Last());
            Assert.Contains("[url] market://details?id=com.example.puzzlefarm", output);
        }
        // After the server has stopped, the game list and its three images remain in the data
        // folder.
        Assert.True(File.Exists(Path.Combine(data, "gamespromotion.JSON")));
        Assert.Equal(3, Directory.GetFiles(Path.Combine(data, "crosspromotionimages")).Length);

        // With the server gone, the kept list and images are used.
        var kept = Play.Run(Lose + "show\nclick PromoAdButton\nquit\n", speed: 60, data: data);
        // Nothing is installed in this run, so the kept list yields Sky Racer's red image.
        Assert.Contains("PromoAdButton (960,590) image=8x8 #E53935FF button", Play.Shows(kept).Last());
        Assert.Contains("[url] market://details?id=com.example.skyracer", kept);
    }

    [Fact]
    public void GameOverPromoWithoutAListShowsTheStaticArt()
    {
        // With no server and no kept list, the static art and its fixed URL are used.
        var output = Play.Run(Lose + "show\nclick PromoAdButton\nquit\n", speed: 60);
        Assert.Contains("PromoAdButton (960,590) image=static_ad_portrait button", Play.Shows(output).Last());
        Assert.Contains("[url] market://details?id=com.jaltedex.cookinggame", output);
    }

    [Fact]
    public void IsAppInstalledAnswersFromTheDevice()
    {
        Play.Run("click Exit\nquit\n");
        // Opening the quit panel creates the component; the tag must match exactly one object.
        var promo = GameObject.FindGameObjectsWithTag("gamequit").Single().GetComponent<CrossPromotionNew>();
        Assert.False(promo.IsAppInstalled("com.example.skyracer"));
        // Installing after the run flips the answer, so it is not fixed at the first call.
        Engine.Install("com.example.skyracer");
        Assert.True(promo.IsAppInstalled("com.example.skyracer"));
    }
}
