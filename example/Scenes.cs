// The player's part: Unity would load these scenes and prefabs from its editor's files; here they are built in
// code, every serialized field that the scripts read filled as the editor's inspector would.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Builds both scenes and their prefabs in code. MakePrefabs makes the prefabs once and keeps them
/// in static fields, and MakeGameScene wires them into the scene's scripts. The public labels are
/// replaced each time the game scene is built.
/// </summary>
public static class Scenes
{
    /// The current game screen's labels, read by the show command.
    public static Text Score, Best, Combo, BinNum;
    public static Image VideoIcon;
    public static GameObject DotsStandard;

    /// <summary>
    /// One shared sprite fills every ring, combo image and AssetManager sprite slot.
    /// </summary>
    static Sprite _blank;
    static Grid _grid;
    static Rings[] _pieces, _tutorialPieces;
    static ComboWord _comboWord;
    static SpriteRenderer _matchLine;
    static ParticleSystem _matchEffect, _continueEffect;

    /// <summary>
    /// Seven piece shapes, one for each non-empty set of the three ring types. Their order lines up
    /// with _ringScores and _ringScoreWeights set on the RingGenerator.
    /// </summary>
    static readonly RingType[][] Shapes =
    {
        new[] { RingType.Dot }, new[] { RingType.Medium }, new[] { RingType.Large },
        new[] { RingType.Dot, RingType.Medium }, new[] { RingType.Dot, RingType.Large }, new[] { RingType.Medium, RingType.Large },
        new[] { RingType.Dot, RingType.Medium, RingType.Large }
    };

    /// <summary>
    /// Six colours, one per RingColor member in the same order. Its length sizes the AssetManager
    /// sprite arrays.
    /// </summary>
    static readonly Color[] Palette =
    {
        new Color(0.9f, 0.2f, 0.2f), new Color(1f, 0.85f, 0.2f), new Color(0.3f, 0.8f, 0.3f),
        new Color(0.2f, 0.5f, 1f), new Color(0.6f, 0.3f, 0.9f), new Color(1f, 0.55f, 0.1f)
    };

    /// <summary>
    /// Each sound is registered under "Sounds/" plus this path. The clip is named after the part
    /// past the last slash, so ComboSounds/combo_1 gives combo_1.
    /// </summary>
    static readonly string[] Sounds =
    {
        "match", "ring_eliminate", "game_start", "dustbin", "dustbin_refill", "button", "slide_in", "slide_out", "grab", "place",
        "ComboSounds/combo_1", "ComboSounds/combo_2", "ComboSounds/combo_3", "ComboSounds/combo_4", "ComboSounds/combo_5", "ComboSounds/combo_6"
    };

    /// Starts the player afresh: assets, both scenes, then the first scene, which opens the game screen.
    public static void Boot(int? seed, int width, int height)
    {
        Player.Reset();
        // Without a seed, Random keeps whatever state it already has.
        if (seed.HasValue)
            UnityEngine.Random.InitState(seed.Value);
        // The screen size is set before any scene loads, so scripts see the chosen size from their
        // first frame.
        Screen.width = width;
        Screen.height = height;
        // RateUsDialog builds its store link from this identifier.
        Application.identifier = "com.example.rings";

        _blank = new Sprite("blank");
        foreach (var sound in Sounds)
            Player.AddResource("Sounds/" + sound, new AudioClip(sound.Split('/').Last()));
        Player.AddResource("Musics/music_gameplay", new AudioClip("music_gameplay"));
        Player.Asset(MakePrefabs);

        // Scenes are registered as builders; loading "Init" then builds the first one.
        Player.AddScene("Init", () =>
        {
            MakeCamera();
            Make("InitGame").AddComponent<InitGame>();
        });
        Player.AddScene("GameScene", MakeGameScene);
        SceneManager.LoadScene("Init");
        // One second of frames lets Init run far enough to open the game screen before the first
        // command is read.
        Commands.Frames(1f);
    }

    static void MakePrefabs()
    {
        var grid = Make("Grid");
        // The grid prefab gets a FillHint child whose SpriteRenderer goes into _fillHint.
        _grid = grid.AddComponent<Grid>().With("_fillHint", Make("FillHint", grid).AddComponent<SpriteRenderer>());

        // Each prefab is named after its types joined, for example DotLarge. No colours are passed
        // here, so their ring colours are left as they are.
        _pieces = Shapes.Select(shape => Piece(string.Join("", shape), shape)).ToArray();
        // Colours pair with the shape by index, so Tutorial1 has a blue dot and a red large ring.
        _tutorialPieces = new[]
        {
            Piece("Tutorial0", new[] { RingType.Large }, RingColor.Red),
            Piece("Tutorial1", new[] { RingType.Dot, RingType.Large }, RingColor.Blue, RingColor.Red),
            Piece("Tutorial2", new[] { RingType.Large }, RingColor.Red)
        };

        var word = Make("ComboWord", null, true);
        word.AddComponent<Image>();
        _comboWord = word.AddComponent<ComboWord>().With("comboImages", Enumerable.Repeat(_blank, 6).ToArray());

        _matchLine = Make("MatchLine").AddComponent<SpriteRenderer>();
        _matchEffect = Effect("MatchEffect");
        _continueEffect = Effect("ContinueEffect");

        // Each dialog is registered as Prefabs/UI/Dialogs/ plus its class name, matching
        // DialogType's members. The lambda returns name, value pairs for its serialized fields.
        Dialog<WatchToContinueDialog>(content => new object[]
        {
            "_buttonWatch", MakeButton("ButtonWatch", content), "_buttonDecline", MakeButton("ButtonDecline", content)
        }, "Title", "Continue? Watch a video to clear one cell.");
        Dialog<GameOverDialog>(content => new object[]
        {
            "_score", Label("Score", content, ""), "_bestScore", Label("Best", content, ""), "_buttonRestart", MakeButton("ButtonRestart", content)
        }, "Title", "Game Over");
        Dialog<RateUsDialog>(content => new object[]
        {
            "_buttonRate", MakeButton("ButtonRate", content), "_buttonLater", MakeButton("ButtonLater", content)
        }, "Title", "Enjoying the game? Rate us!");
    }

    static Rings Piece(string name, RingType[] shape, params RingColor[] colours)
    {
        var go = Make(name);
        // Every piece gets all three ring children in RingType order, and those not in shape are
        // made inactive. Given colours, colours[i] paints the ring of type shape[i]. A non-empty
        // colours array shorter than shape therefore throws.
        var rings = Enum.GetValues<RingType>().Select(type =>
        {
            var ringObject = Make(type.ToString(), go);
            var ring = ringObject.AddComponent<Ring>();
            ring.RingType = type;
            ring.Sprite = ringObject.AddComponent<SpriteRenderer>();
            ring.Sprite.sprite = _blank;
            int index = Array.IndexOf(shape, type);
            ringObject.SetActive(index >= 0);
            if (index >= 0 && colours.Length > 0)
                ring.RingColor = colours[index];
            return ring;
        }).ToArray();
        return go.AddComponent<Rings>().With("_ringsList", rings);
    }

    /// <summary>
    /// A particle system with two child systems, Sparks and Glow.
    /// </summary>
    static ParticleSystem Effect(string name)
    {
        var effect = Make(name).AddComponent<ParticleSystem>();
        Make("Sparks", effect.gameObject).AddComponent<ParticleSystem>();
        Make("Glow", effect.gameObject).AddComponent<ParticleSystem>();
        return effect;
    }

    static void Dialog<T>(Func<GameObject, object[]> makeFields, string titleName, string title) where T : BaseDialog, new()
    {
        // The dialog root gets a RectTransform and a Canvas. A Content child holds a title label
        // named titleName and everything makeFields adds.
        var go = Make(typeof(T).Name, null, true);
        go.AddComponent<Canvas>();
        var content = Make("Content", go, true);
        Label(titleName, content, title);
        var dialog = go.AddComponent<T>().With("_content", content.transform);
        var fields = makeFields(content);
        // The array is read two items at a time: a field name, then its value. An odd length
        // throws IndexOutOfRangeException on the last read.
        for (int i = 0; i < fields.Length; i += 2)
            dialog.With((string)fields[i], fields[i + 1]);
        Player.AddResource("Prefabs/UI/Dialogs/" + typeof(T).Name, go);
    }

    static void MakeCamera()
    {
        // Both Init and the game scene get this same camera, placed at z = -10.
        var camera = Make("Main Camera").AddComponent<Camera>();
        camera.orthographicSize = 6.4f;
        camera.transform.position = new Vector3(0f, 0f, -10f);
    }

    static void MakeGameScene()
    {
        MakeCamera();
        Make("EventSystem").AddComponent<EventSystem>();

        var audio = Make("AudioManager");
        audio.AddComponent<AudioManager>().With("_soundEffect", audio.AddComponent<AudioSource>()).With("_music", audio.AddComponent<AudioSource>());
        Make("DialogManager").AddComponent<DialogManager>();
        Make("AdvertisementManager").AddComponent<AdvertisementManager>();

        var spawn = Make("RingGeneratorPosition");
        // The dealt piece spawns at y = -4.2, below the board set at y = 0.5.
        spawn.transform.position = new Vector3(0f, -4.2f);
        var assets = Make("AssetManager").AddComponent<AssetManager>();
        assets.RingGeneratorTransform = spawn.transform;
        // One blank sprite per Palette colour, so any RingColor index stays in range.
        assets.Dots = Enumerable.Repeat(_blank, Palette.Length).ToArray();
        assets.MediumRings = Enumerable.Repeat(_blank, Palette.Length).ToArray();
        assets.LargeRings = Enumerable.Repeat(_blank, Palette.Length).ToArray();
        assets.MatchEffectColors = Palette.ToArray();
        assets.MatchLineColors = Palette.ToArray();

        var notifications = Make("NotificationController").AddComponent<NotificationController>();
        // One pair a day for a week; each notification repeats weekly.
        notifications.MorningMessages = new[]
        {
            "Good morning! A fresh board is waiting.", "Three rings, one colour, one line. Ready?", "Your rings missed you this morning.",
            "Can you beat your best today?", "A quick game before work?", "Morning combos taste better.", "Start the day with a clean board."
        };
        notifications.NightMessages = new[]
        {
            "One more game before bed?", "Clear a line and call it a day.", "A new best is one drop away.", "The board misses you.",
            "Unwind with a few rings.", "Chase that high score tonight.", "End the day with a full clear."
        };

        // The top and bottom panels are 1080 by 240 whatever screen size was chosen.
        var canvas = Make("Canvas", null, true);
        var topPanel = Make("TopPanel", canvas, true);
        ((RectTransform)topPanel.transform).sizeDelta = new Vector2(1080f, 240f);
        var topInfoPanel = Make("TopInfoPanel", topPanel, true);
        // These labels are put in the public fields that the show command reads.
        Score = Label("Score", topInfoPanel, "0");
        Best = Label("Best", topInfoPanel, "0");
        var bottomPanel = Make("BottomPanel", canvas, true);
        ((RectTransform)bottomPanel.transform).sizeDelta = new Vector2(1080f, 240f);
        var buttonBin = MakeButton("ButtonBin", bottomPanel);
        var binFill = Make("BinFill", buttonBin.gameObject, true).AddComponent<Image>();
        BinNum = Label("BinNum", buttonBin.gameObject, "");
        VideoIcon = Make("VideoIcon", buttonBin.gameObject, true).AddComponent<Image>();
        Combo = Label("Combo", canvas, "");
        // Combo starts hidden, and show reports "none" while it stays so.
        Combo.gameObject.SetActive(false);
        var gameOverInfo = Make("GameOverInfo", canvas, true);
        // The game-over info starts scaled to zero, and its background is fully transparent.
        gameOverInfo.transform.localScale = Vector3.zero;
        var gameOverInfoBg = Make("GameOverInfoBg", canvas, true).AddComponent<Image>();
        gameOverInfoBg.color = new Color(0f, 0f, 0f, 0f);
        // Show tells standard from full screen only by whether this object is active.
        DotsStandard = Make("DotsStandard", canvas);
        canvas.AddComponent<GameSceneUIManager>()
            .With("_topInfoPanel", topInfoPanel.transform).With("_topPanel", topPanel.transform).With("_bottomPanel", bottomPanel.transform)
            .With("_buttonSetting", MakeButton("ButtonSetting", topPanel)).With("_buttonRetry", MakeButton("ButtonRetry", topPanel))
            .With("_buttonMusic", MakeButton("ButtonMusic", topPanel)).With("_buttonSound", MakeButton("ButtonSound", topPanel))
            .With("_buttonBin", buttonBin).With("binNumImage", binFill).With("_binNumText", BinNum).With("_videoIcon", VideoIcon)
            .With("_muteSoundSprite", new Sprite("sound off")).With("_muteMusicSprite", new Sprite("music off"))
            .With("_textCombo", Combo).With("_comboWordPrefab", _comboWord)
            .With("_dotsStandard", DotsStandard).With("_dotsFullScreen", Make("DotsFullScreen", canvas))
            .With("_comboTextColors", Palette.Take(5).ToArray());

        var board = Make("Grids");
        board.transform.position = new Vector3(0f, 0.5f);
        var tuteGridBg = Make("TuteGridBg").AddComponent<SpriteRenderer>();
        var tuteCursor = Make("TuteCursor").AddComponent<SpriteRenderer>();
        // Both tutorial sprites start inactive.
        tuteGridBg.gameObject.SetActive(false);
        tuteCursor.gameObject.SetActive(false);
        Make("GameLogic").AddComponent<GameLogic>()
            .With("_matchEffect", _matchEffect).With("_continueEffect", _continueEffect)
            .With("_gameOverInfo", gameOverInfo).With("_gameOverInfoBg", gameOverInfoBg)
            .With("_bestScore", Best).With("_score", Score)
            .With("_gridsTransform", board.transform).With("_gridPrefab", _grid).With("_matchLinePrefab", _matchLine)
            .With("_tutePositions", new[] { new Vector2(0f, 1f), new Vector2(1f, 1f), new Vector2(2f, 1f) })
            .With("_tuteGridBg", tuteGridBg).With("_tuteCursor", tuteCursor);

        // Shapes in the order of Shapes, unlocked by score; colours in RingColor's order.
        Make("RingGenerator").AddComponent<RingGenerator>()
            .With("_ringScores", new[] { 0, 0, 0, 100, 100, 100, 300 }).With("_ringScoreWeights", new[] { 10, 10, 10, 5, 5, 5, 2 })
            .With("_ringColorScores", new[] { 0, 0, 0, 0, 150, 400 }).With("_ringColorWeights", new[] { 10, 10, 10, 10, 8, 6 })
            .With("_ringsPrefabs", _pieces).With("_tutorialRings", _tutorialPieces);
    }

    /// <summary>
    /// With ui set, a RectTransform is added first. Parenting keeps local values, so a child of a
    /// moved parent moves with it.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, bool ui = false)
    {
        var go = new GameObject(name);
        if (ui)
            go.AddComponent<RectTransform>();
        if (parent != null)
            go.transform.SetParent(parent.transform, false);
        return go;
    }

    static Text Label(string name, GameObject parent, string text)
    {
        var label = Make(name, parent, true).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static Button MakeButton(string name, GameObject parent)
    {
        var go = Make(name, parent, true);
        var button = go.AddComponent<Button>();
        // The button's image is an Image on the same object.
        button.image = go.AddComponent<Image>();
        return button;
    }

    /// Sets a serialized field, as the editor's inspector does.
    static T With<T>(this T component, string field, object value) where T : Component
    {
        // Walks up from the runtime type, checking only fields declared at each level, so private
        // fields of base classes are found too. A name found nowhere makes type null, and the next
        // GetField throws NullReferenceException.
        var type = component.GetType();
        FieldInfo info;
        while ((info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) == null)
            type = type.BaseType;
        // SetValue throws ArgumentException when value does not fit the field's type. The
        // component is returned so calls chain.
        info.SetValue(component, value);
        return component;
    }
}
