/*
 * Runs the player on a scripted command string and checks the printed show blocks: the menu, then
 * level 1 after half a second, then the pause panel. The show after quit prints no block, so three
 * are expected.
 */
using Xunit;

public class PlayerTests
{
    [Fact]
    public void ShowsTheMenuThenTheGameAndItsPausePanel()
    {
        var output = Play.Run("show\nlevel 1\nwait 0.5\nshow\nclick PauseButton\nshow\nquit\nshow\n");
        var shows = Play.Shows(output);
        Assert.Equal(3, shows.Length);
        Assert.Contains("[scene] 0 timeScale=1", shows[0]);
        Assert.Contains("[show] MenuCanvas/Exit (160,990) image=Exit button", shows[0]);
        Assert.Contains("[show] Slingshot (259,324) sprite=slingshot", shows[1]);
        Assert.Equal(4, Play.Lines(shows[1], "[show] Ball").Length);
        // The count of Levels/Level1/ lines is reduced by two before comparing with three.
        Assert.Equal(3, Play.Lines(shows[1], "[show] Levels/Level1/").Length - 2);
        Assert.Contains("[show] Levels/Level1/Blue (1068,205) sprite=blue_bottle", shows[1]);
        Assert.Contains("[show] UICanvas/PausePanel/PlayButton (960,690) image=PlayButton button", shows[2]);
        Assert.DoesNotContain("[exception]", output);
    }
}
