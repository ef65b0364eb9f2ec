/*
 * Runs the game on a 3×3 array of Grid cells. A dropped Rings object is checked against cell
 * positions, then placed or merged, then scanned for single-cell and line color matches that are
 * scored, cleared and animated. The check methods write into shared state: _currMatchScore, _combo
 * and MatchedRings. CalculateScore turns that state into points and then resets the score and the
 * list, while _combo carries across placements until a placement matches nothing. While
 * PlayerPrefsManager.FirstEnter is set, placements follow scripted tutorial cells instead. Game
 * over chains an info animation into rewarded-video, interstitial and dialog choices held by other
 * singletons.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameLogic : MonoSingleton<GameLogic> {

    [SerializeField] ParticleSystem _matchEffect;
    [SerializeField] ParticleSystem _continueEffect;

    [SerializeField] GameObject _gameOverInfo;
    [SerializeField] Image _gameOverInfoBg;

    /// <summary>
    /// Indexed [h, v]: as laid out in InitGrids, the first index sets a cell's x position and the
    /// second its y.
    /// </summary>
    Grid[,] _grids;
    Rings _selected;
    /// <summary>
    /// Incremented once per single-cell match and once per matched line color. It multiplies the
    /// placement's points and is reset to zero only when a placement matches nothing.
    /// </summary>
    int _combo;
    /// <summary>
    /// Points gathered by the check methods during one placement, before the combo multiplier is
    /// applied; cleared at the end of CalculateScore.
    /// </summary>
    int _currMatchScore;
    /// <summary>
    /// Rings queued for clearing by the check methods, kept free of duplicates by AddMatchedRing
    /// and emptied by CalculateScore.
    /// </summary>
    [UnityEngine.Serialization.FormerlySerializedAs("matchedRings")]
    public List<Ring> MatchedRings;
    /// <summary>
    /// Filled by GetPossibleFill and emptied by DisablePossibleFill, so the two must be called in
    /// that order.
    /// </summary>
    public List<Grid> PossibleFill;

    /// <summary>
    /// World distance under which a dropped Rings snaps to a cell.
    /// </summary>
    protected float _offSet = 1f;

    /// <summary>
    /// Prefab indices of RingGenerator that can still be placed, rebuilt by SetPossibleRings.
    /// </summary>
    public List<int> possibleRingsIndex = new List<int>();

    public int Score { get; set; }

    GameState _state;
    public GameState State
    {
        get
        {
            return _state;
        }
    }

    [SerializeField] Text _bestScore;
    [SerializeField] Text _score;

    [SerializeField] Transform _gridsTransform;
    [SerializeField] Grid _gridPrefab;
    /// <summary>
    /// Spacing between cell centers is OffsetX - OffsetGrid = 1.95 units on each axis.
    /// </summary>
    const float OffsetX = 2f;
    const float OffsetY = 2f;
    const float OffsetGrid = 0.05f;

    [SerializeField] SpriteRenderer _matchLinePrefab;
    enum MatchDirection
    {
        Horizontal,
        Vertical,
        LeftSloppy,
        RightSloppy,
        SingleGrid
    }

    /// <summary>
    /// Each entry holds the integer cell indices for one tutorial move, read as [x, y] into _grids.
    /// </summary>
    [SerializeField] Vector2[] _tutePositions;
    /// <summary>
    /// Index into _tutePositions of the tutorial move the player must make next.
    /// </summary>
    public int CurrentMove;
    [SerializeField] SpriteRenderer _tuteGridBg;
    [SerializeField] SpriteRenderer _tuteCursor;
    /// <summary>
    /// Looping tutorial cursor sequence, killed and rebuilt each time UpdateTuteAnim runs.
    /// </summary>
    Sequence _seq;

    protected override void Awake()
    {
        base.Awake();

        _state = GameState.Run;

        // Allocated in Awake so other objects' Start methods find the array. Its cells stay null
        // until InitGrids fills them, which CheckGameOver guards against.
        _grids = new Grid[3, 3];
    }

    // Use this for initialization
    void Start() {
        Init();
    }

    public void Init()
    {
        // Clearing this flag at each game start allows one rewarded-video continue per game,
        // because ShowGameOverInfo only offers the video while it is false.
        MonoSingleton<AdvertisementManager>.Instance.IsVideoWatched = false;

        InitGrids();
        
        _bestScore.text = PlayerPrefsManager.HighScore.ToString();
        _score.text = Score.ToString();

        MatchedRings = new List<Ring>();
        PossibleFill = new List<Grid>();
    }

    private void InitGrids()
    {
        for (int h = 0; h < 3; h++)
        {
            for (int v = 0; v < 3; v++)
            {
                Grid grid = Instantiate(_gridPrefab);
                grid.transform.SetParent(_gridsTransform, false);
                // An index of 0, 1 or 2 gives -1.95, 0 or 1.95, which centers the board on
                // _gridsTransform.
                float x = (h - 1) * (OffsetX - OffsetGrid);
                float y = (v - 1) * (OffsetY - OffsetGrid);
                grid.transform.localPosition = new Vector3(x, y);

                _grids[h, v] = grid;

                grid.gameObject.name = "Grid" + h + "," + v;
            }
        }

        // Starting the parent at zero width and tweening it to full scale pops the whole board
        // open horizontally, with an overshoot.
        _gridsTransform.transform.localScale = new Vector3(0f, 1f, 1f);
        _gridsTransform.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
    }

    public void SetSelectedRing(Rings rings, bool selecting)
    {
        // Passing false clears the selection, whatever rings is given.
        if (selecting)
            _selected = rings;
        else
            _selected = null;
    }

    public bool CheckFillValidation(Rings rings)
    {
        if (PlayerPrefsManager.FirstEnter)
            return CheckTutorialValidations(rings);
        else
        {
            return CheckNormalFillValidation(rings);
        }

    }

    /// <summary>
    /// Scans cells in [0,0], [0,1]… order and accepts the rings at the first cell whose center lies
    /// within _offSet of it. An empty cell takes the rings as a child; an occupied cell must merge
    /// them. Returns false when no cell qualifies.
    /// </summary>
    private bool CheckNormalFillValidation(Rings rings)
    {
        for (int i = 0; i < 3; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                Grid grid = _grids[i, j];

                if (Vector2.Distance(grid.transform.position, rings.transform.position) < _offSet)
                {
                    if (grid.Rings == null)
                    {
                        grid.Rings = rings;
                        rings.transform.SetParent(grid.transform, true);
                        // Zeroing localPosition after the world-preserving SetParent snaps the
                        // rings onto the cell center.
                        rings.transform.localPosition = Vector3.zero;
                        if (CheckMatch(i, j, grid.Rings))
                        {
                            Debug.Log("Matched.");
                            CalculateScore();
                        }
                        else
                        {
                            // A placement with no match breaks the streak, so the next match
                            // starts its multiplier from 1 again.
                            _combo = 0;

                            MonoSingleton<GameSceneUIManager>.Instance.SetComboText(_combo);
                        }
                        return true;
                    }
                    else
                    {
                        // When CompareRings with true accepts, the dropped object is destroyed and
                        // the cell keeps its own Rings, which the match check then reads.
                        if (rings.CompareRings(grid.Rings, true))
                        {
                            Destroy(rings.gameObject);

                            if (CheckMatch(i, j, grid.Rings))
                            {
                                Debug.Log("Matched.");

                                CalculateScore();
                            }
                            else
                            {
                                _combo = 0;

                                MonoSingleton<GameSceneUIManager>.Instance.SetComboText(_combo);
                            }
                            return true;
                        }
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Appends rather than replaces, so DisablePossibleFill must run between calls. Hints show only
    /// when four or fewer cells qualify; for example, seven candidates light nothing.
    /// </summary>
    public void GetPossibleFill(Rings rings)
    {
        foreach (Grid g in _grids)
        {
            if (g.Rings == null)
                PossibleFill.Add(g);
            else
            {
                if (g.Rings.CompareRings(rings, false))
                    PossibleFill.Add(g);
            }
        }

        if (PossibleFill.Count <= 4)
        {
            foreach (Grid g in PossibleFill)
            {
                g.SetFillHintActive(true);
            }
        }
    }

    public void DisablePossibleFill()
    {
        foreach(Grid g in PossibleFill)
        {
            g.SetFillHintActive(false);
        }

        PossibleFill.Clear();
    }

    /// <summary>
    /// Runs every check without short-circuiting, so all matches from one placement are collected
    /// together. Each check adds rings, points and combo steps that CalculateScore later consumes.
    /// </summary>
    public bool CheckMatch(int row, int col, Rings rings)
    {
        bool check = false;
        if (CheckSingleGridMatch(row, col))
        {
            check = true;

            _combo++;
        }

        // The row and column checks use the placed cell's indices, while both diagonal checks run
        // for every placement, wherever it landed.
        if (CheckHorizontalMatch(row, rings))
        {
            check = true;
        }

        if (CheckVerticalMatch(col, rings))
        {
            check = true;
        }


        if (CheckLeftSloppyMatch(rings))
        {
            check = true;
        }

        if (CheckRightSloppyMatch(rings))
        {
            check = true;
        }

        if (check)
        {
            MonoSingleton<AudioManager>.Instance.PlaySound("Sounds/match", 3.6f);
        }

        return check;
    }

    /// <summary>
    /// Matches only when every slot's ring is active and all share one color. It then queues every
    /// slot and adds 60 points.
    /// </summary>
    public bool CheckSingleGridMatch(int row, int col)
    {
        Grid grid = _grids[row, col];
        Rings rings = grid.Rings;
        int color = -1;
        foreach(KeyValuePair<RingType, Ring> kvp in rings.Slots)
        {
            if (!kvp.Value.gameObject.activeSelf)
                return false;

            if(color == -1)
                color = (int)kvp.Value.RingColor;
            else
            {
                if (color != (int)kvp.Value.RingColor)
                    return false;
            }
        }

        foreach (KeyValuePair<RingType, Ring> kvp in rings.Slots)
        {
            AddMatchedRing(kvp.Value);
        }

        // A lone single-cell match with _combo starting at 0 scores 60 × 1 = 60 in CalculateScore.
        _currMatchScore += 60;

        return true;
    }

    /// <summary>
    /// Spawns a colored line at the placed rings' position, rotated by direction; SingleGrid leaves
    /// the rotation unchanged.
    /// </summary>
    void ShowMatchLineEffect(Rings rings, RingColor color, MatchDirection direction)
    {
        SpriteRenderer line = Instantiate(_matchLinePrefab);

        // The color's enum value indexes AssetManager's MatchLineColors array.
        line.color = MonoSingleton<AssetManager>.Instance.MatchLineColors[(int)color];

        line.transform.position = rings.transform.position;

        // Line height follows the screen: a height of 1920 pixels gives 1920 / 100 × 2 = 38.4
        // units.
        line.size = new Vector2(line.size.x, Screen.height / 100f * 2f);

        if (direction == MatchDirection.Horizontal)
            line.transform.localEulerAngles = new Vector3(0, 0, 90);
        else if (direction == MatchDirection.Vertical)
            line.transform.localEulerAngles = new Vector3(0, 0, 0);
        else if (direction == MatchDirection.LeftSloppy)
            line.transform.localEulerAngles = new Vector3(0, 0, 45);
        else if (direction == MatchDirection.RightSloppy)
            line.transform.localEulerAngles = new Vector3(0, 0, 135);

        // After a 0.3 s delay the width shrinks to zero over 0.65 s, and then the object is
        // destroyed.
        line.transform.DOScaleX(0f, 0.65f).SetDelay(0.3f).OnComplete(() =>
        {
            Destroy(line.gameObject);
        });
    }

    /// <summary>
    /// For each distinct active color in the placed rings, collects every active ring of that color
    /// from the three cells sharing the first index. Any cell without the color discards the whole
    /// line.
    /// </summary>
    public bool CheckHorizontalMatch(int row, Rings rings)
    {
        bool check = false;
        // Prevents scanning and scoring the same color twice when several slots carry it.
        HashSet<RingColor> checkedColors = new HashSet<RingColor>();

        foreach (KeyValuePair<RingType, Ring> kvp in rings.Slots)
        {
            if (kvp.Value.gameObject.activeSelf && checkedColors.Add(kvp.Value.RingColor))
            {
                List<Ring> lineRings = new List<Ring>();

                RingColor color = kvp.Value.RingColor;

                for (int i = 0; i < 3; i++)
                {
                    Rings gridRings = _grids[row, i].Rings;

                    var list = CheckHaveSameColor(color, gridRings);

                    if (list.Count > 0)
                    {
                        foreach (Ring ring in list)
                            lineRings.Add(ring);
                    }
                    else
                    {
                        lineRings.Clear();
                        break;
                    }
                }

                // Three rings give (1 + 0) × 30 = 30, four give (1 + 1) × 30 = 60, and a cleared
                // list adds 0.
                _currMatchScore += (lineRings.Count / 3 + (lineRings.Count % 3)) * 30;

                foreach (Ring ring in lineRings)
                {
                    AddMatchedRing(ring);
                }

                if (lineRings.Count > 0)
                {
                    check = true;

                    _combo++;

                    // Cells with a fixed first index share an x position and form a screen column,
                    // so the line is drawn upright.
                    ShowMatchLineEffect(rings, color, MatchDirection.Vertical);
                }
            }
        }

        return check;
    }

    /// <summary>
    /// Same scan as CheckHorizontalMatch, but over the cells sharing the second index. Those cells
    /// share a y position, so they form a screen row, drawn with the Horizontal line.
    /// </summary>
    public bool CheckVerticalMatch(int col, Rings rings)
    {
        bool check = false;
        HashSet<RingColor> checkedColors = new HashSet<RingColor>();

        foreach (KeyValuePair<RingType, Ring> kvp in rings.Slots)
        {
            if (kvp.Value.gameObject.activeSelf && checkedColors.Add(kvp.Value.RingColor))
            {
                RingColor color = kvp.Value.RingColor;

                List<Ring> lineRings = new List<Ring>();

                for (int i = 0; i < 3; i++)
                {
                    Rings gridRings = _grids[i, col].Rings;

                    var list = CheckHaveSameColor(color, gridRings);

                    if (list.Count > 0)
                    {
                        foreach (Ring ring in list)
                            lineRings.Add(ring);
                    }
                    else
                    {
                        lineRings.Clear();
                        break;
                    }
                }

                _currMatchScore += (lineRings.Count / 3 + (lineRings.Count % 3)) * 30;

                foreach (Ring ring in lineRings)
                {
                    AddMatchedRing(ring);
                }

                if(lineRings.Count > 0)
                {
                    check = true;

                    _combo++;

                    ShowMatchLineEffect(rings, color, MatchDirection.Horizontal);
                }
            }
        }

        return check;
    }

    /// <summary>
    /// Scans cells [0,0], [1,1] and [2,2], which rise from bottom-left to top-right on screen,
    /// matching the 135-degree RightSloppy line it draws.
    /// </summary>
    public bool CheckLeftSloppyMatch(Rings rings)
    {
        bool check = false;
        HashSet<RingColor> checkedColors = new HashSet<RingColor>();

        foreach (KeyValuePair<RingType, Ring> kvp in rings.Slots)
        {
            if (kvp.Value.gameObject.activeSelf && checkedColors.Add(kvp.Value.RingColor))
            {
                List<Ring> lineRings = new List<Ring>();
                RingColor color = kvp.Value.RingColor;

                for (int i = 0; i < 3; i++)
                {
                    Rings gridRings = _grids[i, i].Rings;

                    var list = CheckHaveSameColor(color, gridRings);

                    if (list.Count > 0)
                    {
                        foreach (Ring ring in list)
                            lineRings.Add(ring);
                    }
                    else
                    {
                        lineRings.Clear();
                        break;
                    }
                }

                _currMatchScore += (lineRings.Count / 3 + (lineRings.Count % 3)) * 30;

                foreach (Ring ring in lineRings)
                {
                    AddMatchedRing(ring);
                }

                if (lineRings.Count > 0)
                {
                    check = true;

                    _combo++;

                    ShowMatchLineEffect(rings, color, MatchDirection.RightSloppy);
                }
            }
        }

        return check;
    }

    /// <summary>
    /// Scans cells [2,0], [1,1] and [0,2], which rise from bottom-right to top-left, drawn with the
    /// 45-degree LeftSloppy line.
    /// </summary>
    public bool CheckRightSloppyMatch(Rings rings)
    {
        bool check = false;
        HashSet<RingColor> checkedColors = new HashSet<RingColor>();

        foreach (KeyValuePair<RingType, Ring> kvp in rings.Slots)
        {
            if (kvp.Value.gameObject.activeSelf && checkedColors.Add(kvp.Value.RingColor))
            {
                List<Ring> lineRings = new List<Ring>();
                RingColor color = kvp.Value.RingColor;

                for (int i = 2; i >= 0; i--)
                {
                    Rings gridRings = _grids[i, 2 - i].Rings;

                    var list = CheckHaveSameColor(color, gridRings);

                    if (list.Count > 0)
                    {
                        foreach (Ring ring in list)
                            lineRings.Add(ring);
                    }
                    else
                    {
                        lineRings.Clear();
                        break;
                    }
                }

                _currMatchScore += (lineRings.Count / 3 + (lineRings.Count % 3)) * 30;

                foreach (Ring ring in lineRings)
                {
                    AddMatchedRing(ring);
                }

                if (lineRings.Count > 0)
                {
                    _combo++;
                    ShowMatchLineEffect(rings, color, MatchDirection.LeftSloppy);

                    check = true;
                }
            }
        }

        return check;
    }

    /// <summary>
    /// A null Rings yields an empty list, which makes the line scans discard the line at that empty
    /// cell.
    /// </summary>
    List<Ring> CheckHaveSameColor(RingColor color, Rings rings)
    {
        List<Ring> sameColorRings = new List<Ring>();

        if (rings == null)
            return sameColorRings;

        foreach (KeyValuePair<RingType, Ring> kvp in rings.Slots)
        {
            if (kvp.Value.gameObject.activeSelf)
            {
                if (kvp.Value.RingColor == color)
                {
                    sameColorRings.Add(kvp.Value);
                }
            }
        }

        return sameColorRings;
    }

    /// <summary>
    /// Removes duplicates among rings matched by several checks, so each ring is cleared and given
    /// one effect.
    /// </summary>
    void AddMatchedRing(Ring ring)
    {
        if (!MatchedRings.Contains(ring))
            MatchedRings.Add(ring);
    }

    /// <summary>
    /// Applies _currMatchScore × _combo; for example, 30 points with combo 2 gives 60. It then
    /// hides each matched ring with an effect and resets the per-placement state.
    /// </summary>
    private void CalculateScore()
    {
        if(MatchedRings.Count > 0)
        Debug.Log(string.Format("Clear Match {0} rings.", MatchedRings.Count));

        Debug.Log(_currMatchScore);
        
        // Called with Score before it is increased, along with the gain to animate.
        TweenUtility.TweenNumberText(_score, Score, _currMatchScore * _combo, 0.6f);


        Score += _currMatchScore * _combo;

        foreach (Ring ring in MatchedRings)
        {
            PlayMatchEffect(ring);

            // Matched rings are deactivated, not destroyed. The match checks skip inactive rings,
            // so the freed slots no longer count.
            ring.gameObject.SetActive(false);
        }

        if(_combo > 1)
            MonoSingleton<GameSceneUIManager>.Instance.ShowComboWord(_combo);

        // Only the displayed best score changes here; the stored HighScore is not written.
        if (PlayerPrefsManager.HighScore < Score)
        {
            _bestScore.text = Score.ToString();
        }

        MonoSingleton<GameSceneUIManager>.Instance.SetComboText(_combo);

        // Reset so the next placement's scan starts from zero; _combo is kept so streaks carry
        // over.
        _currMatchScore = 0;
        MatchedRings.Clear();
    }

    public void PlayMatchEffect(Ring ring)
    {
        ParticleSystem effect = Instantiate(_matchEffect);
        // Recolors the root and every child system so the burst matches the ring color.
        ParticleSystem[] systems = effect.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem system in systems)
        {
            ParticleSystem.MainModule main = system.main;
            main.startColor = MonoSingleton<AssetManager>.Instance.MatchEffectColors[(int)ring.RingColor];
        }
        effect.transform.position = ring.transform.position;
        Destroy(effect.gameObject, 2f);
    }

    /// <summary>
    /// Returns false at the first cell that is missing, empty, holds inactive rings, or would
    /// accept rings under CompareRings with false. Only when all nine cells are blocked does it set
    /// the state to Over.
    /// </summary>
    public bool CheckGameOver(Rings rings)
    {
        for(int i = 0; i < 3; i++)
        {
            for(int j = 0; j < 3; j++)
            {
                if(_grids[i, j] == null)
                {
                    Debug.Log("Grid not initialized");
                    return false;
                }

                if (_grids[i,j].Rings == null)
                {
                    Debug.Log("Grid does not have rings.");
                    return false;
                }

                if (!_grids[i, j].Rings.gameObject.activeSelf)
                {
                    Debug.Log("Grid does not have rings.");
                    return false;
                }

                if (rings.CompareRings(_grids[i, j].Rings, false))
                {
                    Debug.Log("Rings can fill Grid.");
                    return false;
                }
            }
        }

        _state = GameState.Over;

        return true;
    }

    /// <summary>
    /// Chooses uniformly among cells holding active Rings. Range's upper bound is exclusive, and at
    /// least one such cell must exist for the index to be valid.
    /// </summary>
    public Grid GetRandomGrid()
    {
        List<Grid> activeGrid = new List<Grid>();
        for(int i = 0; i < 3; i++)
        {
            for(int j = 0; j < 3; j++)
            {
                if(_grids[i,j].Rings != null)
                {
                    if(_grids[i,j].Rings.gameObject.activeSelf)
                        activeGrid.Add(_grids[i, j]);
                }
            }
        }

        int index = UnityEngine.Random.Range(0, activeGrid.Count);
        return activeGrid[index];
    }

    /// <summary>
    /// Removes the Rings of one random cell after 0.8 s and resumes play. When every cell holds
    /// Rings, as CheckGameOver requires before setting Over, any pick has one to remove. Once
    /// destroyed, Unity's == reports that Rings as null, so the cell counts as empty again.
    /// </summary>
    public void ContinueGame()
    {
        ParticleSystem effect = Instantiate(_continueEffect);

        int row = UnityEngine.Random.Range(0, 3);
        int col = UnityEngine.Random.Range(0, 3);

        MonoSingleton<AudioManager>.Instance.PlaySound("Sounds/ring_eliminate", 3.6f);
        effect.transform.position = _grids[row, col].transform.position;
        Destroy(_grids[row, col].Rings.gameObject, 0.8f);

        _state = GameState.Run;
    }

    public void Restart()
    {
        Debug.Log("GameOver.");

        SceneManager.LoadScene("GameScene");
    }

    void OnDestroy()
    {
        // Clearing the static reference keeps later lookups from reaching this destroyed instance
        // after a scene reload.
        MonoSingleton<GameLogic>.Instance = null;
    }

    #region Tutorial
    /// <summary>
    /// Accepts rings only near the cell scripted for CurrentMove. It then scores like a normal
    /// placement and either advances to the next move or ends the tutorial.
    /// </summary>
    bool CheckTutorialValidations(Rings rings)
    {
        // The Vector2 components are cast to int to serve as cell indices.
        int i = (int)_tutePositions[CurrentMove].x;
        int j = (int)_tutePositions[CurrentMove].y;
        Grid grid = _grids[i, j];

        if (Vector2.Distance(grid.transform.position, rings.transform.position) < _offSet)
        {
            grid.Rings = rings;
            rings.transform.SetParent(grid.transform, true);
            rings.transform.localPosition = Vector3.zero;
            if (CheckMatch(i, j, grid.Rings))
            {
                Debug.Log("Matched.");
                CalculateScore();
            }
            else
            {
                _combo = 0;

                MonoSingleton<GameSceneUIManager>.Instance.SetComboText(_combo);
            }

            // The last move increments the stored tutorial index, notifies the UI and hides the
            // tutorial visuals.
            if (CurrentMove < _tutePositions.Length - 1)
            {
                CurrentMove++;
                UpdateTuteAnim();
            }
            else
            {
                PlayerPrefsManager.TutorialIndex++;

                MonoSingleton<GameSceneUIManager>.Instance.OnTutorialFinished();

                _tuteGridBg.gameObject.SetActive(false);
                _tuteCursor.gameObject.SetActive(false);
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Builds one looping cursor demo: fade in over 0.4 s, glide from the RingGenerator to the
    /// target cell over 1.5 s, wait 1 s, fade out, then jump back. Killing the old sequence first
    /// keeps a single loop running.
    /// </summary>
    public void UpdateTuteAnim()
    {
        _tuteGridBg.gameObject.SetActive(true);
        _tuteCursor.gameObject.SetActive(true);

        Grid gridToPlace = _grids[(int)_tutePositions[CurrentMove].x, (int)_tutePositions[CurrentMove].y];

        _tuteGridBg.transform.position = gridToPlace.transform.position;

        // Stops any tween still moving the cursor before it is repositioned.
        _tuteCursor.transform.DOKill();
        _tuteCursor.transform.position = MonoSingleton<RingGenerator>.Instance.transform.position;
        if (_seq == null)
            _seq = DOTween.Sequence();
        else
        {
            _seq.Kill();
            _seq = DOTween.Sequence();
        }
        _tuteCursor.color = new Color(1f, 1f, 1f, 0f);
        _seq.Append(_tuteCursor.DOFade(1f, 0.4f));
        _seq.Append(_tuteCursor.transform.DOMove(gridToPlace.transform.position, 1.5f).SetEase(Ease.Linear));
        _seq.AppendInterval(1);
        _seq.Append(_tuteCursor.DOFade(0f, 0.4f));
        _seq.AppendCallback(() =>
        {
            _tuteCursor.transform.position = MonoSingleton<RingGenerator>.Instance.transform.position;
        });
        // A loop count of -1 repeats until the sequence is killed.
        _seq.Play().SetLoops(-1);
    }
    #endregion

    #region Game Over
    public void OnGameOver()
    {
        ShowGameOverInfo();
    }

    void ShowGameOverInfo()
    {
        // Pops the info in while the background fades to 0.4 alpha, holds for 1 s, pops it out,
        // then picks the next step.
        Sequence seq = DOTween.Sequence();
        seq.Append(_gameOverInfo.transform.DOScale(Vector3.one, 0.4f).SetEase(Ease.OutBack));
        seq.Join(_gameOverInfoBg.DOFade(0.4f, 0.4f));
        seq.AppendInterval(1);
        seq.Append(_gameOverInfo.transform.DOScale(Vector3.zero, 0.4f).SetEase(Ease.InBack));
        seq.Join(_gameOverInfoBg.DOFade(0f, 0.4f));
        seq.AppendCallback(() =>
        {
            // A continue by video is offered only if none was watched this game and the rewarded
            // video has loaded; otherwise the game-over path runs.
            if (!MonoSingleton<AdvertisementManager>.Instance.IsVideoWatched && MonoSingleton<AdvertisementManager>.Instance.rewardBasedVideo.IsLoaded())
            {
                MonoSingleton<DialogManager>.Instance.ShowDialog(DialogType.WatchToContinueDialog);
            }
            else
            {
                ShowGameOverDialog();
            }
        });
    }

    public void ShowGameOverDialog()
    {
        // The interstitial is skipped after a watched video or when none has loaded. Otherwise the
        // dialog waits on InterstitialCallback, which is set before ShowInterstitial so it is in
        // place before the ad is shown.
        if (MonoSingleton<AdvertisementManager>.Instance.IsVideoWatched || !MonoSingleton<AdvertisementManager>.Instance.interstitial.IsLoaded())
            MonoSingleton<DialogManager>.Instance.ShowDialog(DialogType.GameOverDialog);
        else
        {
            MonoSingleton<AdvertisementManager>.Instance.InterstitialCallback = () =>
            {
                MonoSingleton<DialogManager>.Instance.ShowDialog(DialogType.GameOverDialog);
            };

            MonoSingleton<AdvertisementManager>.Instance.ShowInterstitial();
        }
    }

    /// <summary>
    /// Sends the games count since the last push and then zeroes it, so each game is reported once.
    /// </summary>
    private void PushTotalGamesAnalytics()
    {
        Dictionary<string, object> properties = new Dictionary<string, object>();
        properties.Add("NUMBER_OF_GAMES", GlobalVariables.TotalGames);

        UnityEngine.Analytics.Analytics.CustomEvent("TOTAL_GAMES_WHILE_FOCUS", properties);

        GlobalVariables.TotalGames = 0;
    }

    private void OnApplicationPause(bool pause)
    {
        if (!pause)
        {
            Debug.Log("On Application UnPause.");

            // When DoNotShowInterstitial is set, one resume skips the interstitial; the flag is
            // cleared afterward, so only that resume is affected.
            if (!MonoSingleton<AdvertisementManager>.Instance.DoNotShowInterstitial)
                MonoSingleton<AdvertisementManager>.Instance.ShowInterstitial();

            MonoSingleton<AdvertisementManager>.Instance.DoNotShowInterstitial = false;
        }
        else
        {
            // Pausing reports the games count and writes PlayerPrefs to disk.
            PushTotalGamesAnalytics();

            PlayerPrefs.Save();
        }
    }
    #endregion

    /// <summary>
    /// Rebuilds possibleRingsIndex from the RingGenerator prefabs that CompareRings with false
    /// accepts on some cell. Meeting an empty cell adds every index and returns at once.
    /// </summary>
    public void SetPossibleRings()
    {
        possibleRingsIndex.Clear();

        foreach (Grid g in _grids)
        {
            if(g.Rings == null)
            {
                for(int i = 0; i < MonoSingleton<RingGenerator>.Instance._ringsPrefabs.Length; i ++)
                {
                    possibleRingsIndex.Add(i);
                }

                return;
            }
            
            for(int i = 0; i < MonoSingleton<RingGenerator>.Instance._ringsPrefabs.Length; i ++)
            {
                if (MonoSingleton<RingGenerator>.Instance._ringsPrefabs[i].CompareRings(g.Rings, false))
                {
                    // The Contains check keeps each index listed once across cells.
                    if(!possibleRingsIndex.Contains(i))
                        possibleRingsIndex.Add(i);
                }
            }
            
        }
    }

    void OnApplicationQuit()
    {
        PushTotalGamesAnalytics();

        PlayerPrefs.Save();
    }
}
