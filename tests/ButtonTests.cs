/*
 * Drives the on-screen buttons through typed commands and checks the printed output, the saved
 * PlayerPrefs and the shared singletons that result. Each test boots a fresh game and clicks
 * buttons by name with Run, which returns only the text printed by those commands, so each
 * assertion sees just that step. Some tests write PlayerPrefs or GlobalVariables directly first,
 * such as a bin count of 0 or 1, so that the next click meets that state.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ButtonTests : GameTest
{
    [Fact]
    public void BinDiscardsThePieceAndAtZeroAVideoRefillsIt()
    {
        Boot();
        // The dealt piece is kept so the test can check it is destroyed; the check uses == so that
        // a destroyed Unity object compares equal to null.
        var discarded = Piece;
        // A booted game starts with 5 bins, so one discard leaves 4.
        Assert.Contains("bin: 4", Run("click ButtonBin", "show"));
        Assert.True(discarded == null);
        Assert.NotNull(Piece);

        // With BinNum at 1, this click uses the last bin, and the bin then offers a video instead
        // of a count.
        PlayerPrefs.SetInt("BinNum", 1);
        var shown = Run("click ButtonBin", "show");
        Assert.Contains("bin: video", shown);
        Assert.Contains("ButtonBin", shown);

        // At zero bins, a click plays the reward video, whose reward sets the count back to 5 and
        // marks the video as watched.
        shown = Run("click ButtonBin", "show");
        Assert.Contains("Ad shown: RewardBasedVideoAd", shown);
        Assert.Contains("bin: 5", shown);
        Assert.Equal(5, PlayerPrefsManager.BinNum);
        Assert.True(AdvertisementManager.Instance.IsVideoWatched);
    }

    [Fact]
    public void MuteButtonsAreSavedAndRestoredAndSettingsSlidesThePanel()
    {
        Boot();
        // Sound is muted first and then music, and neither click prints a button sound.
        var clicked = Run("click ButtonSound", "click ButtonMusic");
        Assert.DoesNotContain("audio: button", clicked);
        Assert.True(PlayerPrefsManager.SoundMuted && PlayerPrefsManager.MusicMuted);

        // Booting again without clearing PlayerPrefs acts as a relaunch, so both mute flags must
        // come back from the saved file.
        Scenes.Boot(1, 1080, 1920);
        // With both muted, the first second after launch plays nothing, not even music.
        var started = Run("wait 1");
        Assert.DoesNotContain("audio:", started);
        var buttons = Object.FindObjectsOfType<Button>();
        Assert.Equal("sound off", buttons.First(b => b.name == "ButtonSound").image.overrideSprite.name);
        // This click unmutes sound, so it does play the button sound.
        Assert.Contains("audio: button", Run("click ButtonSound"));

        var panel = (RectTransform)GameObject.Find("TopInfoPanel").transform;
        // The first settings click slides the top panel 270 units left, and the second click
        // returns it to 0.
        Assert.Contains("audio: slide_in", Run("click ButtonSetting"));
        Assert.Equal(-270f, panel.anchoredPosition.x, 1);
        Run("click ButtonSetting");
        Assert.Equal(0f, panel.anchoredPosition.x, 1);
    }

    [Fact]
    public void RetryShowsAnInterstitialFirstUnlessAnAdWasJustShown()
    {
        Boot();
        // The placed ring lets the test see the retry clear the board.
        Run("drop 1 1");
        var retried = Run("click ButtonRetry");
        Assert.Contains("Ad shown: InterstitialAd", retried);
        // The interstitial must appear before the restart prints GameOver.
        Assert.True(retried.IndexOf("Ad shown") < retried.IndexOf("GameOver."));
        Assert.Null(Cell(1, 1).Rings);

        // The reward video played by the empty-bin click counts as an ad just shown, so the next
        // retry restarts without an interstitial.
        PlayerPrefs.SetInt("BinNum", 0);
        Run("click ButtonRetry", "click ButtonBin");
        retried = Run("click ButtonRetry");
        Assert.DoesNotContain("Ad shown", retried);
        Assert.Contains("GameOver.", retried);
    }

    [Fact]
    public void RateUsPromptsOnTheFifthGameScreenAndRatingIsKept()
    {
        Boot();
        // Boot is the first entry to the game screen, so these retries are entries two to four and
        // show no prompt; the fifth entry shows RateUsDialog.
        for (int entry = 2; entry <= 4; entry++)
            Assert.DoesNotContain("dialog RateUsDialog", Run("click ButtonRetry", "show"));
        Assert.Contains("dialog RateUsDialog", Run("click ButtonRetry", "show"));

        // Rating closes the dialog and saves Rated, so later entries do not prompt.
        var rated = Run("click ButtonRate", "show");
        Assert.Contains("open URL: market://details?id=com.example.rings", rated);
        Assert.DoesNotContain("dialog RateUsDialog", rated);
        Assert.True(PlayerPrefsManager.Rated);
        Assert.DoesNotContain("dialog", Run("click ButtonRetry", "show"));
    }

    [Fact]
    public void LaterClosesThePromptAndARatedPlayerIsNotAsked()
    {
        Boot();
        Run("click ButtonRetry", "click ButtonRetry", "click ButtonRetry", "click ButtonRetry");
        Assert.DoesNotContain("dialog", Run("click ButtonLater", "show"));
        Assert.False(PlayerPrefsManager.Rated);

        // Resetting CurrentGameTurn to 0 restarts the entry count, so the fifth retry below
        // reaches the prompt point, and the saved Rated flag must keep the prompt away.
        PlayerPrefsManager.Rated = true;
        GlobalVariables.CurrentGameTurn = 0;
        Run("click ButtonRetry", "click ButtonRetry", "click ButtonRetry", "click ButtonRetry");
        Assert.DoesNotContain("dialog", Run("click ButtonRetry", "show"));
    }

    [Fact]
    public void PauseSendsGamesAndSavesResumeShowsAnInterstitialOnceAndQuitSaves()
    {
        Boot();
        // Pausing reports the games played while in focus, resets the count to 0 and writes
        // PlayerPrefs to the file at PrefsPath as tab-separated lines.
        GlobalVariables.TotalGames = 3;
        Assert.Contains("analytics: TOTAL_GAMES_WHILE_FOCUS NUMBER_OF_GAMES=3", Run("pause"));
        Assert.Equal(0, GlobalVariables.TotalGames);
        Assert.Contains("BinNum\tint\t5", File.ReadAllText(PrefsPath));

        // A resume shows an interstitial and leaves DoNotShowInterstitial false.
        Assert.Contains("Ad shown: InterstitialAd", Run("resume"));
        Assert.False(AdvertisementManager.Instance.DoNotShowInterstitial);

        // After the empty-bin click plays a reward video, only the next resume skips its
        // interstitial; the resume after that shows one again.
        PlayerPrefs.SetInt("BinNum", 0);
        Run("click ButtonBin");
        Assert.DoesNotContain("Ad shown", Run("resume"));
        Assert.Contains("Ad shown", Run("resume"));

        // Quitting saves again and reports games a second time, so the whole output holds two
        // analytics lines.
        Run("quit");
        Assert.Contains("BinNum\tint\t5", File.ReadAllText(PrefsPath));
        Assert.Equal(2, Regex.Matches(Output, "TOTAL_GAMES_WHILE_FOCUS").Count);
    }
}
