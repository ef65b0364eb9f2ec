using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Ends a game: counts it, keeps a new best score and offers a restart.
/// </summary>
public class GameOverDialog : BaseDialog
{
    [SerializeField]
    Text _score;

    [SerializeField]
    Text _bestScore;

    [SerializeField]
    Button _buttonRestart;

    protected override void Start()
    {
        base.Start();

        _buttonRestart.onClick.AddListener(MonoSingleton<GameLogic>.Instance.Restart);
    }

    public override void Show(DialogContext context)
    {
        base.Show(context);

        GlobalVariables.TotalGames++;

        int score = MonoSingleton<GameLogic>.Instance.Score;
        if (PlayerPrefsManager.HighScore < score)
            PlayerPrefsManager.HighScore = score;

        _score.text = score.ToString();
        _bestScore.text = PlayerPrefsManager.HighScore.ToString();
    }
}
