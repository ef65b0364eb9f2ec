/*
 * Spawns the next ring prefab under this object. During the first-time tutorial it picks scripted
 * prefabs by GameLogic's move index. Otherwise it makes a weighted random choice among the prefabs
 * unlocked by the current score. GetRandomRingsColor uses the same score-unlock and weighted-pick
 * scheme for colors, and records each pick in the caller's list so repeated calls avoid colors
 * already used.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class RingGenerator : MonoSingleton<RingGenerator> {
    public const float RingInitY = 0.15f;

    [SerializeField]
    protected ParticleSystem _loopingParticle;

    [SerializeField]
    protected ParticleSystem _burstParicle;

    /// <summary>
    /// Parallel arrays: each score threshold unlocks the prefab at the same index, and the weight
    /// sets how often it is chosen.
    /// </summary>
    [SerializeField]
    protected int[] _ringScores;

    [SerializeField]
    protected int[] _ringScoreWeights;

    public int CurrentTutorialIndex {
        get {
            return PlayerPrefs.GetInt("TuteIndex");
        }

        set {
            PlayerPrefs.SetInt("TuteIndex", value);
        }
    }

    /// <summary>
    /// True once the key has ever been written, whatever its value.
    /// </summary>
    public bool IsInTutorial {
        get {
            return PlayerPrefs.HasKey("TuteIndex");
        }
    }

    /// <summary>
    /// Must be at least as long as _ringScores, since the chosen index is below the count of
    /// thresholds met.
    /// </summary>
    [SerializeField]
    public Rings[] _ringsPrefabs;
    public List<RingConfig> RingConfigs;
    public List<RingConfig> _availableRingConfig;

    [SerializeField]
    private int[] _ringColorScores;

    [SerializeField]
    private int[] _ringColorWeights;

    [SerializeField]
    private Rings[] _tutorialRings;

    public Rings NewRings;

    void Start() {
        // Placement and the first spawn are delayed 0.51 s rather than done in Start.
        Invoke("Init", 0.51f);
    }

    void Init() {
        transform.position = AssetManager.Instance.RingGeneratorTransform.position;
        if (PlayerPrefsManager.FirstEnter) {
            GameLogic.Instance.UpdateTuteAnim();
        }
        GenerateRings();
    }

    public void GenerateRings() {
        Debug.Log(PlayerPrefs.HasKey("BinNum"));
        if (PlayerPrefsManager.FirstEnter) {
            GenerateTutorialRings();
        }
        else {
            GenerateNormalRings();
        }
    }

    public void GenerateNormalRings() {

        // Only one ring set exists at a time; the previous one is destroyed before its replacement
        // spawns.
        if (this.NewRings != null) {
            Destroy(NewRings.gameObject);
        }

        int maxIndex = GetMaxLevelRings(GameLogic.Instance.Score);
        int index = GetRandomRings(maxIndex);

        NewRings = Instantiate(_ringsPrefabs[index]);
        NewRings.transform.SetParent(transform, true);
        // Normal rings sit at local y 0.23, while tutorial rings use RingInitY.
        NewRings.transform.localPosition = new Vector3(0f, 0.23f);
        NewRings.SetLayers(true);
    }

    /// <summary>
    /// Counts the thresholds the score meets. For example, thresholds {0,100,300} and score 150
    /// give 2, so prefabs 0 and 1 are eligible.
    /// </summary>
    public int GetMaxLevelRings(int score) {
        int maxIndex = 0;

        for (int i = 0; i < _ringScores.Length; i++) {
            if (score >= _ringScores[i]) {
                maxIndex++;
            }
        }

        return maxIndex;
    }

    public int GetRandomRings(int maxIndex) {
        int totalWeight = 0;
        for (int i = 0; i < maxIndex; i++) {
            // An empty possibleRingsIndex list means every unlocked index is allowed.
            if (GameLogic.Instance.possibleRingsIndex.Contains(i) || (GameLogic.Instance.possibleRingsIndex.Count == 0)) {
                totalWeight += _ringScoreWeights[i];
            }
        }
        Debug.Log(totalWeight);
        // The integer Random.Range excludes its maximum, so the +1 makes values 0..totalWeight
        // possible.
        var randomValue = Random.Range(0, totalWeight + 1);
        var weightSeg = 0;
        // Walks from the highest index down, adding each weight. For example, weights {5,3,2} give
        // a total of 10: index 2 wins for values 8 to 10, index 1 for 5 to 7, and index 0 for 0 to
        // 4.
        for (int i = maxIndex - 1; i >= 0; i--) {

            if (GameLogic.Instance.possibleRingsIndex.Contains(i) || (GameLogic.Instance.possibleRingsIndex.Count == 0)) {
                weightSeg += _ringScoreWeights[i];
                if (randomValue >= (totalWeight - weightSeg)) {

                    return i;
                }
            }
        }

        // Reached when no index is eligible, for example when no threshold is met.
        return 0;
    }

    public int GetRandomRingsColor(ref List<int> currentColors) {
        var maxIndex = 0;
        for (int i = 0; i < _ringColorScores.Length; i++) {
            if (GameLogic.Instance.Score >= _ringColorScores[i]) {
                maxIndex++;
            }
        }

        var availableColorIndex = new List<int>();
        var totalWeight = 0;
        for (int i = 0; i < maxIndex; i++) {
            // Colors already in the caller's list are excluded, so colors within one list stay
            // distinct while any remain.
            if (!currentColors.Contains(i)) {
                availableColorIndex.Add(i);
                totalWeight += _ringColorWeights[i];
            }
        }


        var randomValue = Random.Range(0, totalWeight + 1);

        var weightSeg = 0;
        for (int i = availableColorIndex.Count - 1; i >= 0; i--) {
            weightSeg += _ringColorWeights[availableColorIndex[i]];
            if (randomValue >= (totalWeight - weightSeg)) {
                currentColors.Add(availableColorIndex[i]);
                return availableColorIndex[i];
            }

        }

        // When no color is available, 0 is recorded and returned.
        currentColors.Add(0);
        return 0;
    }

    public void GenerateTutorialRings() {
        if (this.NewRings != null) {
            Destroy(NewRings.gameObject);
        }

        // CurrentMove must stay within the bounds of _tutorialRings.
        NewRings = Instantiate(_tutorialRings[GameLogic.Instance.CurrentMove]);
        NewRings.transform.SetParent(transform, true);
        NewRings.transform.localPosition = new Vector3(0f, RingGenerator.RingInitY);
        NewRings.SetLayers(true);
    }
}
