/*
 * Checks what launch does with preset PlayerPrefs: first-launch defaults, the version check on
 * Rated, the tutorial index, the opening game screen and local notifications. Scenes.Boot is
 * called directly where a test must keep its own TuteIndex, because GameTest.Boot sets it to 1.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class LaunchTests : GameTest
{
    [Fact]
    public void FirstLaunchSetsBinsAndANewVersionClearsRated()
    {
        // The saved Version differs from Application.version, so launch clears Rated and stores
        // 1.0; no BinNum is saved, so launch sets it to 5.
        PlayerPrefs.SetInt("Rated", 1);
        PlayerPrefs.SetString("Version", "0.9");
        Boot(tutorialDone: false);

        Assert.Equal(5, PlayerPrefs.GetInt("BinNum"));
        Assert.False(PlayerPrefsManager.Rated);
        Assert.Equal("1.0", PlayerPrefsManager.Version);
        Assert.Contains("Successfully login to gpgs.", Output);
        Assert.NotNull(GameLogic.Instance);
    }

    [Fact]
    public void RelaunchKeepsRatedBinsAndMovesAStartedTutorialToItsEnd()
    {
        // The Version matches, so Rated and BinNum stay as saved, and a TuteIndex of 3 is moved to
        // 1.
        PlayerPrefs.SetInt("Rated", 1);
        PlayerPrefs.SetString("Version", "1.0");
        PlayerPrefs.SetInt("BinNum", 2);
        PlayerPrefs.SetInt("TuteIndex", 3);
        Scenes.Boot(1, 1080, 1920);

        Assert.True(PlayerPrefsManager.Rated);
        Assert.Equal(2, PlayerPrefs.GetInt("BinNum"));
        Assert.Equal(1, PlayerPrefsManager.TutorialIndex);
    }

    [Fact]
    public void GameScreenOpensWithSavedStateAndDotsForATallScreen()
    {
        PlayerPrefs.SetInt("HighScore", 120);
        PlayerPrefs.SetInt("SoundMuted", 1);
        // A 1080 by 2340 screen, taller than the default 1080 by 1920, is expected to show the
        // full-screen dots; the saved sound mute silences game_start while music still plays.
        Boot(height: 2340);
        var shown = Run("show");

        Assert.Contains("score 0, best 120, combo none", shown);
        Assert.Contains("bin: 5", shown);
        Assert.Contains("dots: full screen", shown);
        Assert.DoesNotContain("piece: none", shown);
        Assert.Equal(9, Regex.Matches(shown, "empty").Count);
        Assert.DoesNotContain("audio: game_start", Output);
        Assert.Contains("audio: music_gameplay", Output);
    }

    [Fact]
    public void NotificationsAreScheduledOncePerInstall()
    {
        Boot();
        var first = Output.Split('\n').Where(line => line.StartsWith("notification")).ToList();
        // The second boot must add no notification lines, because NotificationInit is already
        // saved.
        Scenes.Boot(1, 1080, 1920);
        var all = Output.Split('\n').Count(line => line.StartsWith("notification"));

        Assert.Equal(14, first.Count);
        Assert.Contains(first, line => line.StartsWith("notification 7 ") && line.Contains("(every 7 days)"));
        Assert.Equal(14, all);
        Assert.True(PlayerPrefsManager.NotificationInit);
    }
}
