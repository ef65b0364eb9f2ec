using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// Each test starts the player afresh, as a new run of the example, from an empty PlayerPrefs file;
/// everything printed is captured, and no test may print an exception.
public abstract class GameTest : IDisposable
{
    protected static readonly string PrefsPath = Path.Combine(Path.GetTempPath(), "ring-tests.playerprefs");
    readonly StringWriter _output = new StringWriter();
    readonly TextWriter _console = Console.Out;

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", PrefsPath);
        File.Delete(PrefsPath);
        PlayerPrefs.DeleteAll();
        GlobalVariables.CurrentGameTurn = 0;
        GlobalVariables.TotalGames = 0;
        Application.version = "1.0";
        Console.SetOut(_output);
    }

    protected string Output => _output.ToString();

    /// Boots the game; past the tutorial unless told otherwise.
    protected void Boot(bool tutorialDone = true, int width = 1080, int height = 1920)
    {
        if (tutorialDone)
            PlayerPrefs.SetInt("TuteIndex", 1);
        Scenes.Boot(1, width, height);
    }

    /// Runs commands as typed in the example and returns what they printed.
    protected string Run(params string[] commands)
    {
        int start = _output.GetStringBuilder().Length;
        foreach (var command in commands)
            Commands.Run(command);
        return _output.ToString().Substring(start);
    }

    protected static Grid Cell(int h, int v) => GameObject.Find($"Grid{h},{v}").GetComponent<Grid>();

    protected static Rings Piece => RingGenerator.Instance.NewRings;

    /// Gives the dealt piece these rings, all of one colour, or one colour a ring in Dot, Medium, Large order.
    protected static void Deal(RingType[] shape, params RingColor[] colours)
    {
        int i = 0;
        foreach (var slot in Piece.Slots)
        {
            bool wanted = shape.Contains(slot.Key);
            slot.Value.gameObject.SetActive(wanted);
            if (wanted)
                slot.Value.SetColor(colours[Math.Min(i++, colours.Length - 1)]);
        }
    }

    protected static readonly RingType[] Full = { RingType.Dot, RingType.Medium, RingType.Large };

    /// Three colours a cell on a drawn noughts-and-crosses board of two colour sets: no line or cell matches.
    protected static RingColor[] BoardColours(int h, int v)
    {
        string[] rows = { "XOX", "XOO", "OXX" };
        return rows[2 - v][h] == 'X'
            ? new[] { RingColor.Red, RingColor.Yellow, RingColor.Green }
            : new[] { RingColor.Blue, RingColor.Purple, RingColor.Orange };
    }

    /// Fills every cell with three rings and no match, so the next piece fits nowhere.
    protected void FillBoard()
    {
        for (int i = 0; i < 9; i++)
        {
            Deal(Full, BoardColours(i % 3, i / 3));
            Run($"drop {i % 3} {i / 3}");
        }
    }

    public void Dispose()
    {
        Console.SetOut(_console);
        Assert.DoesNotContain("Exception", Output);
    }
}
