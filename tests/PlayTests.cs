/*
 * Plays on the 3 by 3 board with pieces made to order: Deal sets which ring sizes the dealt piece
 * has and their colours, and a drop h v command places it in that cell. The tests cover the
 * scripted tutorial, placing and merging rings, fill hints, scoring of one-colour lines and full
 * cells with combo chains, how RingGenerator chooses deals by score and by what fits, and the
 * score count-up. Large and Dot are one-ring shapes for Deal.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests : GameTest
{
    static readonly RingType[] Large = { RingType.Large };
    static readonly RingType[] Dot = { RingType.Dot };

    [Fact]
    public void TutorialTakesOnlyTheScriptedCellAndEndsWithAClearedLine()
    {
        // With bins set to 0, the finished tutorial is expected to restore them to 5.
        PlayerPrefs.SetInt("BinNum", 0);
        Boot(tutorialDone: false);
        Assert.Contains("buttons: ButtonRetry, ButtonMusic, ButtonSound", Run("show"));

        // Cell (2, 2) is not the scripted cell, so the drop is refused and the cell stays empty.
        Run("drop 2 2");
        Assert.Null(Cell(2, 2).Rings);
        Run("drop 0 1", "drop 1 1", "drop 2 1");

        var shown = Run("show");
        Assert.Contains("score 30", shown);
        Assert.Contains("Blue Dot", shown);
        // Only the board listing before "piece:" is checked, and it must hold no Red Large, since
        // the tutorial line was cleared.
        Assert.DoesNotContain("Red Large", shown.Split("piece:")[0]);
        Assert.Contains("buttons: ButtonBin, ButtonSetting", shown);
        Assert.Contains("bin: 5", shown);
        Assert.Equal(1, PlayerPrefsManager.TutorialIndex);
        Assert.False(PlayerPrefsManager.FirstEnter);
    }

    [Fact]
    public void DropsPlaceMergeOrReturnThePiece()
    {
        Boot();
        // A Large and then a Dot in one cell merge into one stack.
        Deal(Large, RingColor.Red);
        Run("drop 1 1");
        Deal(Dot, RingColor.Blue);
        var placed = Piece;
        Run("drop 1 1");
        Assert.Equal("Blue Dot Red Large", Commands.Describe(Cell(1, 1).Rings));
        Assert.True(placed == null);

        // A second Large cannot join a cell that already has one, so the cell is unchanged and the
        // piece stays.
        Deal(Large, RingColor.Green);
        var returned = Piece;
        var home = returned.transform.position;
        Run("drop 1 1");
        Assert.Equal("Blue Dot Red Large", Commands.Describe(Cell(1, 1).Rings));
        // A drop at h 5, outside the grid, returns the same piece to its dealt height and ends its
        // selection.
        Run("drop 5 0");
        Assert.Same(returned, Piece);
        Assert.Equal(home.y, Piece.transform.position.y, 2);
        Assert.False(Piece.Selecting);
    }

    [Fact]
    public void FillHintsShowOnlyWhenFewCellsFit()
    {
        Boot();
        // Fills rows 0 and 1 with Large rings coloured (h + 2v) % 4, giving 0, 1, 2 in row 0 and
        // 2, 3, 0 in row 1, so no line matches and only the three cells of row 2 can take a Large.
        for (int h = 0; h < 3; h++)
        {
            for (int v = 0; v < 2; v++)
            {
                Deal(Large, (RingColor)((h + 2 * v) % 4));
                Run($"drop {h} {v}");
            }
        }
        Deal(Large, RingColor.Red);
        // Pressing the piece lists row 2 as the possible fills; after one second the hint on (0,
        // 2) is fully shown and the one on the filled (0, 0) stays hidden.
        Piece.gameObject.SendMessage("OnMouseDown");
        Assert.Equal(3, GameLogic.Instance.PossibleFill.Count);
        Commands.Frames(1f);
        Assert.Equal(1f, Cell(0, 2).GetComponentsInChildren<SpriteRenderer>().First().color.a, 2);
        Assert.Equal(0f, Cell(0, 0).GetComponentsInChildren<SpriteRenderer>().First().color.a, 2);
    }

    [Fact]
    public void OneColourLineAndFullCellScoreClearAndChain()
    {
        Boot();
        foreach (var v in new[] { 0, 1, 2 })
        {
            Deal(Large, RingColor.Red);
            Run($"drop 0 {v}");
        }
        Assert.Contains("score 30, best 30, combo none", Run("show"));
        Assert.Equal("empty", Commands.Describe(Cell(0, 1).Rings));

        // The next clearing drop chains the combo: 60 for the cell, doubled.
        Deal(Full, RingColor.Blue);
        Run("drop 2 2");
        // 30 from the column plus 120 for this drop gives 150.
        Assert.Equal(150, GameLogic.Instance.Score);
        Assert.Equal("empty", Commands.Describe(Cell(2, 2).Rings));
        // The saved HighScore stays 0 while the game goes on, although the displayed best follows
        // the score.
        Assert.Equal(0, PlayerPrefsManager.HighScore);

        // A drop that clears nothing ends the chain, so the combo shows none again.
        Deal(Large, RingColor.Blue);
        Run("drop 1 1");
        Assert.Contains("score 150, best 150, combo none", Run("show"));
    }

    [Fact]
    public void TwoLinesInOneDropMakeACombo()
    {
        Boot();
        (RingType[] shape, RingColor colour, int h, int v)[] moves =
        {
            (Large, RingColor.Red, 0, 0), (Large, RingColor.Red, 0, 1), (Dot, RingColor.Blue, 1, 2), (Dot, RingColor.Blue, 2, 2)
        };
        // Red Large rings go at (0,0) and (0,1) and blue Dots at (1,2) and (2,2), so a blue Dot
        // with a red Large dropped at (0,2) completes column 0 in red and row 2 in blue at once.
        foreach (var move in moves)
        {
            Deal(move.shape, move.colour);
            Run($"drop {move.h} {move.v}");
        }
        Deal(new[] { RingType.Dot, RingType.Large }, RingColor.Blue, RingColor.Red);
        var dropped = Run("drop 0 2");

        // The two lines score 120 and show combo x2, and clearing both empties all nine cells.
        Assert.Equal(120, GameLogic.Instance.Score);
        Assert.Contains("audio: combo_1", dropped);
        Assert.Contains("score 120, best 120, combo x2", Run("show"));
        Assert.Equal(9, Enumerable.Range(0, 9).Count(i => Commands.Describe(Cell(i % 3, i / 3).Rings) == "empty"));

        // Two rings of one colour in the dropped set count their line once.
        foreach (var v in new[] { 0, 1 })
        {
            Deal(Large, RingColor.Red);
            Run($"drop 0 {v}");
        }
        Deal(new[] { RingType.Dot, RingType.Large }, RingColor.Red);
        Run("drop 0 2");
        // Only column 0 clears here, and it adds 60 to reach 180.
        Assert.Equal(180, GameLogic.Instance.Score);
    }

    [Fact]
    public void DealingFollowsScoreWeightsAndPlaceableShapes()
    {
        Boot();
        var generator = RingGenerator.Instance;
        // The maximum ring level is 3 at score 0, 6 at score 100 and 7 at score 300.
        Assert.Equal(new[] { 3, 6, 7 }, new[] { 0, 100, 300 }.Select(generator.GetMaxLevelRings));

        // At score 0, each of 20 deals is a single ring with a colour value below 4.
        for (int i = 0; i < 20; i++)
        {
            generator.GenerateRings();
            Commands.Frames(0.1f);
            var rings = Piece.GetComponentsInChildren<Ring>();
            Assert.Single(rings);
            Assert.True((int)rings[0].RingColor < 4);
        }

        // Only shapes that some cell can take are dealt.
        GameLogic.Instance.possibleRingsIndex.AddRange(new[] { 0, 1 });
        for (int i = 0; i < 100; i++)
        {
            generator.GenerateRings();
            Commands.Frames(0.1f);
            Assert.NotEqual(RingType.Large, Piece.GetComponentsInChildren<Ring>().Single().RingType);
        }
        GameLogic.Instance.possibleRingsIndex.Clear();

        // At score 400 with only shape 6 possible, every deal has three rings in three different
        // colours.
        GameLogic.Instance.Score = 400;
        GameLogic.Instance.possibleRingsIndex.Add(6);
        for (int i = 0; i < 10; i++)
        {
            generator.GenerateRings();
            Commands.Frames(0.1f);
            var colours = Piece.GetComponentsInChildren<Ring>().Select(r => r.RingColor).ToList();
            Assert.Equal(3, colours.Distinct().Count());
        }
    }

    [Fact]
    public void CountUpShowsEachNumberOnTheWay()
    {
        Boot();
        // Counting from 10 up by 5 over 0.6 seconds, the text shows a number between 11 and 14
        // after 0.2 seconds and ends at 15.
        Scenes.Score.TweenNumberText(10, 5, 0.6f);
        Commands.Frames(0.2f);
        int halfway = int.Parse(Scenes.Score.text);
        Commands.Frames(0.5f);

        Assert.InRange(halfway, 11, 14);
        Assert.Equal("15", Scenes.Score.text);
    }
}
