using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Asks the player to rate the game on its store page. Rating is remembered until the next version.
/// </summary>
public class RateUsDialog : BaseDialog
{
    [SerializeField]
    Button _buttonRate;

    [SerializeField]
    Button _buttonLater;

    protected override void Start()
    {
        base.Start();

        _buttonRate.onClick.AddListener(OnButtonRateClicked);
        _buttonLater.onClick.AddListener(Hide);
    }

    void OnButtonRateClicked()
    {
        Application.OpenURL("market://details?id=" + Application.identifier);
        PlayerPrefsManager.Rated = true;
        Hide();
    }
}
