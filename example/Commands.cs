// The player's part at run time: frames, and touches and clicks typed one a line.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Commands are one line of space-separated words, and each one drives the game through the same
/// messages and frames the Unity player would use.
/// </summary>
public static class Commands
{
    /// <summary>
    /// Seconds per frame: 1 over Application.targetFrameRate, or 1/60 when that rate is zero or
    /// below. At 30 it is about 0.033.
    /// </summary>
    static float FrameLength => 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);

    public static void Frames(float seconds)
    {
        // Starting at half a frame keeps float drift from adding a frame. One second at 60 runs t
        // = 1/120, 3/120 … 119/120, which is 60 frames. Zero seconds runs none.
        for (float t = FrameLength / 2f; t < seconds; t += FrameLength)
            Player.RunFrame(FrameLength);
    }

    /// Runs one command, then a second of frames; false once the game quits.
    public static bool Run(string line)
    {
        // Empty entries are dropped, so a blank line has no first word and does nothing. A missing
        // or unparsable argument throws IndexOutOfRangeException or FormatException out of Run.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            case null:
                return true;
            case "drop":
                Drop(int.Parse(words[1]), int.Parse(words[2]));
                break;
            case "click":
                Click(words[1]);
                break;
            case "wait":
                Frames(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "pause":
                Player.Broadcast("OnApplicationPause", true);
                break;
            case "resume":
                Player.Broadcast("OnApplicationPause", false);
                break;
            case "show":
                Show();
                break;
            case "quit":
                Player.Broadcast("OnApplicationQuit");
                // Quit returns before the second of frames below, and so does an unknown command.
                return false;
            default:
                Console.WriteLine("unknown command: " + line);
                return true;
        }
        // Every other command is followed by one second of frames, so whatever it started has run
        // on before the next line is read.
        Frames(1f);
        return true;
    }

    /// A finger presses on the dealt piece, follows it until it sits over cell h,v, and lets go.
    static void Drop(int h, int v)
    {
        var piece = RingGenerator.Instance == null ? null : RingGenerator.Instance.NewRings;
        if (piece == null)
        {
            Console.WriteLine("no piece to drop");
            return;
        }
        var camera = Camera.main;
        // The press starts on the piece's screen point, so OnMouseDown finds the pointer over the
        // piece.
        Input.mousePosition = camera.WorldToScreenPoint(piece.transform.position);
        piece.gameObject.SendMessage("OnMouseDown");
        Player.RunFrame(FrameLength);
        // Selecting is read only after one frame has run past the press.
        if (!piece.Selecting)
        {
            Console.WriteLine("the piece cannot be grabbed");
            return;
        }
        // The pointer moves by the screen offset from the piece's current place to the cell. A
        // piece that follows the pointer at a fixed offset therefore ends over the cell.
        Input.mousePosition += camera.WorldToScreenPoint(Cell(h, v)) - camera.WorldToScreenPoint(piece.transform.position);
        piece.gameObject.SendMessage("OnMouseDrag");
        Player.RunFrame(FrameLength);
        piece.gameObject.SendMessage("OnMouseUp");
    }

    /// Where cell h,v lies, off the board too, from where the cells are.
    static Vector3 Cell(int h, int v)
    {
        // Cells are extrapolated linearly from 0,0, 1,0 and 0,1. For example, h=3, v=-1 gives
        // origin + 3·right − up. If any of these three objects is missing, this throws.
        var origin = GameObject.Find("Grid0,0").transform.position;
        var right = GameObject.Find("Grid1,0").transform.position - origin;
        var up = GameObject.Find("Grid0,1").transform.position - origin;
        return origin + right * h + up * v;
    }

    static void Click(string name)
    {
        // Only enabled buttons with exactly this name count; among several, the first one found is
        // used.
        var button = Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == name && b.enabled);
        if (button == null)
            Console.WriteLine($"no button {name} on screen");
        else
            button.onClick.Invoke();
    }

    public static string Describe(Rings rings)
    {
        // A null piece counts as empty. Inactive rings are skipped, so a piece prints like "Red
        // Dot Blue Large".
        var active = rings == null ? new Ring[0] : rings.GetComponentsInChildren<Ring>();
        return active.Length == 0 ? "empty" : string.Join(" ", active.Select(r => r.RingColor + " " + r.RingType));
    }

    static void Show()
    {
        Console.WriteLine("board, top row first:");
        // Rows run from v=2 down to 0 so the top row prints first. Each cell is padded to 30
        // characters.
        for (int v = 2; v >= 0; v--)
            Console.WriteLine("  " + string.Join(" | ", Enumerable.Range(0, 3).Select(h => Describe(GameObject.Find($"Grid{h},{v}").GetComponent<Grid>().Rings).PadRight(30))));
        Console.WriteLine("piece: " + (RingGenerator.Instance.NewRings == null ? "none" : Describe(RingGenerator.Instance.NewRings)));
        Console.WriteLine($"score {Scenes.Score.text}, best {Scenes.Best.text}, combo {(Scenes.Combo.gameObject.activeSelf ? Scenes.Combo.text : "none")}");
        Console.WriteLine("bin: " + (Scenes.BinNum.gameObject.activeSelf ? Scenes.BinNum.text : Scenes.VideoIcon.gameObject.activeSelf ? "video" : "none"));
        Console.WriteLine("buttons: " + string.Join(", ", Object.FindObjectsOfType<Button>().Where(b => b.enabled).Select(b => b.name)));
        Console.WriteLine("dots: " + (Scenes.DotsStandard.activeSelf ? "standard" : "full screen"));
        // Each showing dialog is listed with "(Clone)" cut from its name, then the name and text
        // of each active Text under it.
        foreach (var dialog in Object.FindObjectsOfType<BaseDialog>().Where(d => d.IsShowing))
            Console.WriteLine($"dialog {dialog.name.Replace("(Clone)", "")}: " + string.Join(", ", dialog.GetComponentsInChildren<Text>().Select(t => $"{t.name} {t.text}")));
    }
}
