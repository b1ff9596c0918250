/*
 * Calls GameManager's rules directly on a level loaded through Play.Run, then reads the printed
 * output, the time scale, the game state and the saved preferences. GameOver is tried with balls
 * and bottles left, with no balls and with no bottles. The camera-return loop is tried through a
 * level's balls, and GameWon's unlocked-level bookkeeping up to the last level.
 */
using System.Linq;
using Assets.Scripts;
using UnityEngine;
using Xunit;

/// <summary>The rules the level jobs rest on, called on a level the player has set up.</summary>
public class GameRulesTests
{
    [Fact]
    public void GameOverWinsLosesOrWaits()
    {
        // The scene stays loaded after `quit`, so GameManager.instance can still be called, and
        // its output still lands in Play.Output.
        Play.Run("level 5\nwait 0.5\nquit\n");
        // With balls and bottles both still in play, GameOver logs nothing and time keeps running.
        GameManager.instance.GameOver();
        Assert.DoesNotContain("GameOver", Play.Output);
        Assert.Equal(1, Time.timeScale);

        // Deactivating every Bird-tagged object leaves no ball, so GameOver logs GameOver2 and
        // stops time.
        foreach (var ball in GameObject.FindGameObjectsWithTag("Bird")) ball.SetActive(false);
        GameManager.instance.GameOver();
        Assert.Contains("[log] GameOver2", Play.Output);
        Assert.Equal(0, Time.timeScale);

        foreach (var bottle in GameObject.FindGameObjectsWithTag("Pig")) Object.Destroy(bottle);
        // Destroy is deferred as in Unity, so one frame must run before GameOver can find no
        // bottles.
        Engine.Frame();
        GameManager.instance.GameOver();
        Assert.Contains("[analytics] LEVEL_COMPLETE: LEVEL_NUMBER=5", Play.Output);
        Assert.Equal(GameState.Won, GameManager.CurrentGameState);
        // Winning level 5 moves the selected level on to 6.
        Assert.Equal(6, PlayerPrefs.GetInt("SelectedLevelNumber"));

        // The last level has no next one: its won panel stays.
        Play.Run("level 24\nwait 0.5\nquit\n");
        foreach (var bottle in GameObject.FindGameObjectsWithTag("Pig")) Object.Destroy(bottle);
        Engine.Frame();
        GameManager.instance.GameOver();
        Engine.Frame();
        // At level 24 the selected level stays 24 and the won panel stays active instead of the
        // game moving on.
        Assert.Equal(24, PlayerPrefs.GetInt("SelectedLevelNumber"));
        Assert.True(GameManager.instance.GameWonPanel.activeInHierarchy);
    }

    [Fact]
    public void CameraReturnLoadsTheNextBallUntilTheLastIsLost()
    {
        // A touch and release with no pull drops the ball, and 7 s lets it settle and the camera
        // return; three drops move currentBirdIndex to 3.
        var drop = "touch 259 454\nrelease\nwait 7\n";
        Play.Run("level 1\nwait 0.5\n" + drop + drop + drop + "quit\n");
        Assert.Equal(3, GameManager.instance.currentBirdIndex);
        Assert.Equal(GameState.Playing, GameManager.CurrentGameState);
        // Level 1 has four balls, so the fourth drop is the last: the index stays 3 and the state
        // turns to Lost 6.2 s later.
        Play.Run("level 1\nwait 0.5\n" + drop + drop + drop + "touch 259 454\nrelease\nwait 6.2\nquit\n");
        Assert.Equal(3, GameManager.instance.currentBirdIndex);
        Assert.Equal(GameState.Lost, GameManager.CurrentGameState);
    }

    [Fact]
    public void GameWonNeverLowersTheUnlockedLevelAndHidesNextAfterTheLast()
    {
        Play.Run("level 5\nwait 0.5\nquit\n");
        // An unlocked level above the won one is kept: 7 stays 7 after winning level 5.
        PlayerPrefs.SetInt("UnlockedLevel", 7);
        GameManager.instance.GameWon();
        Assert.Equal(7, PlayerPrefs.GetInt("UnlockedLevel"));
        Assert.True(GameManager.instance.NextLevelButton.activeSelf);

        GameManager.instance.GameWonPanel.SetActive(false);
        PlayerPrefs.SetInt("UnlockedLevel", 4);
        // With only 4 unlocked, winning level 5 raises it to 5.
        GameManager.instance.GameWon();
        Assert.Equal(5, PlayerPrefs.GetInt("UnlockedLevel"));

        GameManager.instance.GameWonPanel.SetActive(false);
        // Selecting level 24, the last, makes the unlocked level 24 and hides the next-level
        // button.
        PlayerPrefs.SetInt("SelectedLevelNumber", 24);
        GameManager.instance.GameWon();
        Assert.Equal(24, PlayerPrefs.GetInt("UnlockedLevel"));
        Assert.False(GameManager.instance.NextLevelButton.activeSelf);
    }
}
