using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Offered at game over while a rewarded video is ready: watching it clears one cell and the game runs on;
/// declining goes on to the game-over dialog.
/// </summary>
public class WatchToContinueDialog : BaseDialog
{
    [SerializeField]
    Button _buttonWatch;

    [SerializeField]
    Button _buttonDecline;

    protected override void Start()
    {
        base.Start();

        _buttonWatch.onClick.AddListener(OnButtonWatchClicked);
        _buttonDecline.onClick.AddListener(OnButtonDeclineClicked);
    }

    void OnButtonWatchClicked()
    {
        MonoSingleton<AdvertisementManager>.Instance.RewardVideoCallback = () =>
        {
            Hide();
            MonoSingleton<GameLogic>.Instance.ContinueGame();
        };
        MonoSingleton<AdvertisementManager>.Instance.ShowRewardBasedVideo();
    }

    void OnButtonDeclineClicked()
    {
        Hide();
        MonoSingleton<GameLogic>.Instance.ShowGameOverDialog();
    }
}
