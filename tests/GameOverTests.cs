/*
 * Covers how a game ends: FillBoard puts three unmatched rings in all nine cells, so the next
 * piece fits nowhere and GameLogic switches to GameState.Over. After one second the
 * watch-to-continue offer appears. Watching a reward video clears one cell and resumes play, once
 * per game. Declining shows an interstitial and then GameOverDialog, which saves a new best,
 * counts the game and can restart the board.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GameOverTests : GameTest
{
    [Fact]
    public void APieceThatFitsNowhereEndsTheGameAndOffersAContinue()
    {
        Boot();
        FillBoard();

        Assert.Equal(GameState.Over, GameLogic.Instance.State);
        // Once the game is over, the piece cannot be dropped.
        Assert.Contains("the piece cannot be grabbed", Run("drop 0 0", "wait 1"));
        Assert.Contains("dialog WatchToContinueDialog", Run("show"));
    }

    [Fact]
    public void WatchingClearsOneCellOnceAndTheNextGameOverEndsTheGame()
    {
        Boot();
        FillBoard();
        Run("wait 1");
        Assert.Contains("Ad shown: RewardBasedVideoAd", Run("click ButtonWatch"));

        // Lists the coordinates of the empty cells, with h from i % 3 and v from i / 3; exactly
        // one cell should have been cleared.
        var empty = Enumerable.Range(0, 9).Select(i => (h: i % 3, v: i / 3)).Where(c => Cell(c.h, c.v).Rings == null).ToList();
        Assert.Single(empty);
        Assert.Equal(GameState.Run, GameLogic.Instance.State);
        Assert.True(AdvertisementManager.Instance.IsVideoWatched);
        Assert.DoesNotContain("dialog", Run("show"));

        // A full piece coloured to the board pattern for that cell makes no match there, so the
        // board is full again.
        Deal(Full, BoardColours(empty[0].h, empty[0].v));
        Run($"drop {empty[0].h} {empty[0].v}", "wait 1");
        Assert.NotNull(Cell(empty[0].h, empty[0].v).Rings);
        Assert.Equal(GameState.Over, GameLogic.Instance.State);
        var shown = Run("show");
        Assert.Contains("dialog GameOverDialog", shown);
        Assert.DoesNotContain("WatchToContinueDialog", shown);
        // The continue is already used, so this game over goes straight to GameOverDialog, and no
        // interstitial appears anywhere in the test.
        Assert.DoesNotContain("Ad shown: InterstitialAd", Output);
    }

    [Fact]
    public void DecliningShowsAnInterstitialThenTheGameOverDialog()
    {
        Boot();
        FillBoard();
        Run("wait 1");
        var declined = Run("click ButtonDecline", "show");

        Assert.Contains("Ad shown: InterstitialAd", declined);
        Assert.Contains("dialog GameOverDialog", declined);
        Assert.DoesNotContain("WatchToContinueDialog", declined);
    }

    [Fact]
    public void GameOverDialogSavesANewBestCountsTheGameAndRestarts()
    {
        // A saved best of 50 is below the forced score of 120, so the dialog must replace it.
        PlayerPrefs.SetInt("HighScore", 50);
        Boot();
        GameLogic.Instance.Score = 120;
        FillBoard();
        var shown = Run("wait 1", "click ButtonDecline", "show");

        Assert.Contains("dialog GameOverDialog: Title Game Over, Score 120, Best 120", shown);
        Assert.Equal(120, PlayerPrefsManager.HighScore);
        Assert.Equal(1, GlobalVariables.TotalGames);

        shown = Run("click ButtonRestart", "show");
        Assert.Contains("score 0, best 120", shown);
        Assert.DoesNotContain("dialog", shown);
        // Restarting empties all nine cells.
        Assert.Equal(9, Enumerable.Range(0, 9).Count(i => Cell(i % 3, i / 3).Rings == null));

        // A second game ending at score 0 leaves the best at 120 and raises the game count to 2.
        FillBoard();
        shown = Run("wait 1", "click ButtonDecline", "show");
        Assert.Contains("Score 0, Best 120", shown);
        Assert.Equal(120, PlayerPrefsManager.HighScore);
        Assert.Equal(2, GlobalVariables.TotalGames);
    }
}
