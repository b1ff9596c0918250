/*
 * Checks that the Sound and Music buttons' choices are saved and read back when a level loads
 * again, through the buttons and background music shown after each reload.
 */
using Xunit;

public class GameManagerTests
{
    [Fact]
    public void SoundAndMusicSwitchesSaveWhatAwakeReadsBack()
    {
        // Each `level 1` reloads the scene, so each `show` reflects only what the clicks before it
        // saved; the trailing spaces in the names keep "UICanvas/Sound " from matching inside
        // "UICanvas/NoSound ".
        var shows = Play.Shows(Play.Run("level 1\nclick Sound\nclick Music\nlevel 1\nshow\nclick NoSound\nclick NoMusic\nlevel 1\nshow\nquit\n"));
        Assert.Contains("UICanvas/NoSound ", shows[0]);
        Assert.DoesNotContain("UICanvas/Sound ", shows[0]);
        Assert.Contains("UICanvas/NoMusic ", shows[0]);
        Assert.DoesNotContain("playing=background_music", shows[0]);
        Assert.Contains("UICanvas/Sound ", shows[1]);
        Assert.DoesNotContain("UICanvas/NoSound ", shows[1]);
        Assert.Contains("UICanvas/Music ", shows[1]);
        Assert.Contains("playing=background_music", shows[1]);
    }
}
