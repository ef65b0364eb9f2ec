/*
 * Runs the gameplay screen's HUD. Start reads saved mute and bin settings from PlayerPrefs,
 * applies them, starts audio, slides the panels in, and picks a dot layout from the screen's
 * aspect ratio. The bin button spends a saved charge to regenerate rings through RingGenerator. At
 * zero charges it shows a rewarded video through AdvertisementManager, whose callback refills the
 * charges to 5. Other buttons toggle music and sound, restart the game (optionally after an
 * interstitial ad), and slide a settings panel. Combo feedback spawns a ComboWord and updates a
 * colored "xN" counter.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class GameSceneUIManager : MonoSingleton<GameSceneUIManager> {
    [SerializeField]
    private RectTransform _topInfoPanel;

    [SerializeField]
    private Button _buttonSetting;

    [SerializeField]
    private Button _buttonRetry;

    [SerializeField]
    private Button _buttonBin;

    [SerializeField]
    private Button _buttonMusic;

    [SerializeField]
    private Button _buttonSound;

    [SerializeField]
    private RectTransform _topPanel;

    [SerializeField]
    private RectTransform _bottomPanel;

    [SerializeField]
    private Sprite _muteSoundSprite;

    [SerializeField]
    private Sprite _muteMusicSprite;

    [SerializeField]
    private Image binNumImage;

    [SerializeField]
    private Text _textCombo;

    [SerializeField]
    private GameObject _dotsStandard;

    [SerializeField]
    private GameObject _dotsFullScreen;

    /// <summary>
    /// Tracks whether the settings panel is slid out; OnButtonSettingClicked flips it after each
    /// slide.
    /// </summary>
    private bool _isShowingButtons;

    [SerializeField] [FormerlySerializedAs("binNumText")] private Text _binNumText;

    [SerializeField] [FormerlySerializedAs("videoIcon")] private Image _videoIcon;

    [SerializeField] private ComboWord _comboWordPrefab;

    /// <summary>
    /// Indexed by combo minus 2 after clamping combos to 2..6, so it needs at least five entries.
    /// </summary>
    [SerializeField] private Color[] _comboTextColors;

    // Use this for initialization
    void Start() {
        if (PlayerPrefsManager.FirstEnter) {
            _buttonBin.gameObject.SetActive(false);
            _buttonSetting.gameObject.SetActive(false);
        }
        // A missing key reads as 0, so on a first run both channels start unmuted.
        var soundMute = PlayerPrefs.GetInt("SoundMuted") == 1;
        var musicMute = PlayerPrefs.GetInt("MusicMuted") == 1;
        SetSoundMuted(soundMute);
        SetMusicMuted(musicMute);

        var binNum = PlayerPrefs.GetInt("BinNum");

        // Maps the 0..5 charge count onto the image's 0..1 fill; for example, 3 charges gives 0.6.
        binNumImage.fillAmount = binNum / 5f;

        UpdateBinNum(binNum);
        AudioManager.Instance.PlaySound("Sounds/game_start", 3.6f);

        // The music starts 1.6 s after the start sound; reset true means music that is already
        // playing is not restarted.
        Invoke("PlayBackgroundMusic", 1.6f);
        AddButtonListeners();
        PlaySceneEnterAnimetions();
        if (PlayerPrefsManager.FirstEnter) {
            _buttonBin.gameObject.SetActive(false);
            _buttonSetting.gameObject.SetActive(false);
        }
        else {
            SetBinButtonActive(true);
        }
        // The cast avoids integer division. Screens at least as wide as 9:16 (0.5625) use the
        // standard dots; taller ones, for example 1080x2340 (about 0.46), use the full-screen
        // layout.
        if ((float)Screen.width / Screen.height >= 9.0f / 16.0f) {
            _dotsStandard.SetActive(true);
            _dotsFullScreen.SetActive(false);
        }
        else {
            _dotsStandard.SetActive(false);
            _dotsFullScreen.SetActive(true);
        }
    }

    void PlayBackgroundMusic() {
        AudioManager.Instance.PlayBackgroundMusic("Musics/music_gameplay", true);
    }

    void AddButtonListeners() {
        _buttonSetting.onClick.AddListener(OnButtonSettingClicked);
        _buttonRetry.onClick.AddListener(OnButtonRetryClicked);
        _buttonBin.onClick.AddListener(OnButtonBinClicked);
        _buttonMusic.onClick.AddListener(OnButtonMusicClicked);
        _buttonSound.onClick.AddListener(OnButtonSoundClicked);
    }

    void PlaySceneEnterAnimetions() {
        // Each panel starts one panel height off screen (top above, bottom below), then both tween
        // to 0 over 0.5 s.
        _topPanel.anchoredPosition = new Vector2(0f, _topPanel.rect.height);
        _topPanel.DOAnchorPosY(0f, 0.5f);

        _bottomPanel.anchoredPosition = new Vector2(0f, -_bottomPanel.rect.height);
        // The rate-us check runs only after the bottom panel finishes arriving, once per scene
        // entry.
        _bottomPanel.DOAnchorPosY(0f, 0.5f).OnComplete(ShowRateUsDialog);
    }

    void ShowRateUsDialog() {
        GlobalVariables.CurrentGameTurn++;
        // The counter goes up on every scene entry, so the dialog can appear only on exactly the
        // fifth entry, and only while the "Rated" key is still 0 or unset.
        if (GlobalVariables.CurrentGameTurn == 5 && PlayerPrefs.GetInt("Rated") == 0) {
            DialogManager.Instance.ShowDialog(DialogType.RateUsDialog);
        }
    }

    void OnButtonBinClicked() {
        var binNum = PlayerPrefs.GetInt("BinNum");
        // With no charges left, the click asks for a rewarded video instead of spending a charge.
        if (binNum == 0) {
            RefillBinNum();
            return;
        }

        Analytics.CustomEvent("ACTION_USE_BIN");

        AudioManager.Instance.PlaySound("Sounds/dustbin", 3.6f);
        // The charge is saved before the HUD and animation update, so the count persists even if
        // the scene ends mid-animation.
        binNum--;
        PlayerPrefs.SetInt("BinNum", binNum);
        UpdateBinNum(binNum);

        ShowBinNumAnime(binNum);
        RingGenerator.Instance.GenerateRings();
    }

    void RefillBinNum() {
        // The button is hidden while the video plays; OnBinRefilled shows it again.
        SetBinButtonActive(false);



        Analytics.CustomEvent("REWARD_VIDEO_SHOW", new Dictionary<string, object> {
            {
                "REFILL_BIN",
                ""
            }
        });
        AdvertisementManager.Instance.RewardVideoCallback = OnBinRefilled;
        AdvertisementManager.Instance.ShowRewardBasedVideo();
    }

    void OnBinRefilled() {
        // A finished video always resets the charges to the full 5, whatever the count was before.
        PlayerPrefsManager.BinNum = 5;
        ShowBinNumAnime(5);
        UpdateBinNum(5);
        SetBinButtonActive(true);
    }

    public void SetBinButtonActive(bool isActive) {
        if (isActive) {
            // Returning early when the button is already visible keeps the slide-in from
            // replaying.
            if (_buttonBin.gameObject.activeSelf)
                return;
            // With no charges and no rewarded video ready, the button would have nothing to do, so
            // it stays hidden.
            if (PlayerPrefs.GetInt("BinNum") == 0 && !AdvertisementManager.Instance.rewardBasedVideo.IsLoaded()) {
                _buttonBin.gameObject.SetActive(false);
                return;
            }

            var savedPosition = _buttonBin.transform.position;
            _buttonBin.gameObject.SetActive(true);
            // The button jumps to x = -Screen.width / 200 (for example, -5.4 on a 1080-pixel-wide
            // screen) and eases back to its saved world position over 0.5 s.
            _buttonBin.transform.position = new Vector3(-Screen.width / 200f, _buttonBin.transform.position.y);
            _buttonBin.transform.DOMove(savedPosition, 0.5f).SetEase(Ease.OutBack);
        }
        else {
            _buttonBin.gameObject.SetActive(false);
        }
    }

    public void UpdateBinNum(int binNum) {
        if (binNum > 0) {
            _binNumText.text = "" + binNum;
            _binNumText.gameObject.SetActive(true);
            _videoIcon.gameObject.SetActive(false);
        }
        else {
            _binNumText.gameObject.SetActive(false);
            _videoIcon.gameObject.SetActive(true);
            if (AdvertisementManager.Instance.rewardBasedVideo.IsLoaded()) {
                _buttonBin.gameObject.SetActive(true);
            }
            else {
                _buttonBin.gameObject.SetActive(false);
            }
        }
    }

    public void ShowBinNumAnime(int binNum) {
        Debug.Log("Bin Num is: " + binNum);

        // A target fill above the current one is treated as a refill. It disables the button and
        // steps the fill up to full in five 0.08 s tweens, each followed by a 0.08 s pause, for
        // 0.8 s in total.
        if (binNumImage.fillAmount < binNum / 5.0f) {
            _buttonBin.enabled = false;

            AudioManager.Instance.PlaySound("Sounds/dustbin_refill", 3.6f);

            Sequence mySequence = DOTween.Sequence();
            for (int i = 0; i < 5; i++) {
                mySequence.Append(binNumImage.DOFillAmount((i + 1) / 5.0f, 0.08f));
                mySequence.AppendInterval(0.08f);
            }

            mySequence.Play().OnComplete(() => {
                _buttonBin.enabled = true;
            });
        }
        else {
            // Spending a charge eases straight to the new fill; for example, 4 charges gives 0.8
            // over 0.2 s.
            binNumImage.DOFillAmount(binNum / 5.0f, 0.2f);
        }
    }

    void OnButtonRetryClicked() {
        // The interstitial is shown only when it isn't disabled, no video has been watched, and
        // one is loaded. Restart then waits for the ad's callback; otherwise it runs at once.
        if (AdvertisementManager.Instance.DoNotShowInterstitial == false && AdvertisementManager.Instance.IsVideoWatched == false && AdvertisementManager.Instance.IsInterstitialLoaded) {
            AdvertisementManager.Instance.InterstitialCallback = () => {
                GameLogic.Instance.Restart();
            };
            AdvertisementManager.Instance.ShowInterstitial();
        }
        else {
            GameLogic.Instance.Restart();
        }
    }

    void OnButtonMusicClicked() {
        // Flips the saved flag first and then applies the stored value, so the icon and the audio
        // state always match what is persisted.
        PlayerPrefsManager.MusicMuted = !PlayerPrefsManager.MusicMuted;
        SetMusicMuted(PlayerPrefsManager.MusicMuted);
        AudioManager.Instance.PlaySound("Sounds/button", 3.6f);
    }

    void SetMusicMuted(bool isMute) {
        if (isMute) {
            // Setting overrideSprite to null later shows the button's normal sprite again.
            _buttonMusic.image.overrideSprite = _muteMusicSprite;
            AudioManager.Instance.MuteMusic(true);
        }
        else {
            _buttonMusic.image.overrideSprite = null;
            AudioManager.Instance.MuteMusic(false);
        }
    }

    void OnButtonSoundClicked() {
        PlayerPrefsManager.SoundMuted = !PlayerPrefsManager.SoundMuted;
        SetSoundMuted(PlayerPrefsManager.SoundMuted);
        AudioManager.Instance.PlaySound("Sounds/button", 3.6f);
    }

    void SetSoundMuted(bool isMute) {
        if (isMute) {
            _buttonSound.image.overrideSprite = _muteSoundSprite;
            AudioManager.Instance.MuteSound(true);
        }
        else {
            _buttonSound.image.overrideSprite = null;
            AudioManager.Instance.MuteSound(false);
        }
    }

    void OnButtonSettingClicked() {
        Debug.Log(" button settings clicked");
        // Alternates the top info panel between x = 0 and x = -270 with an overshooting ease.
        if (_isShowingButtons) {
            _topInfoPanel.DOAnchorPosX(0f, 0.5f).SetEase(Ease.OutBack);
            AudioManager.Instance.PlaySound("Sounds/slide_out", 3.6f);
        }
        else {
            _topInfoPanel.DOAnchorPosX(-270f, 0.5f).SetEase(Ease.OutBack);
            AudioManager.Instance.PlaySound("Sounds/slide_in", 3.6f);
        }
        _isShowingButtons = !_isShowingButtons;
    }

    public void ShowComboWord(int combo) {
        var comboWord = Instantiate(_comboWordPrefab);
        // With worldPositionStays false, the word keeps its prefab's local layout under this
        // object.
        comboWord.transform.SetParent(transform, false);
        // The word gets a zero-based index (combo minus 1); the counter text gets the raw combo.
        comboWord.InitCombo(combo - 1);
        SetComboText(combo);
    }

    public void SetComboText(int combo) {
        if (combo < 2) {
            // A combo below 2 fades the counter out and deactivates it only after the fade ends.
            _textCombo.DOFade(0f, 0.3f).OnComplete(() => {
                _textCombo.gameObject.SetActive(false);
            });
        }
        else {
            // Running tweens on the transform are killed and the scale reset, so repeated punches
            // don't compound; a fade-out still running is killed too, so it can't hide the counter.
            _textCombo.DOKill(false);
            _textCombo.transform.DOKill(false);
            _textCombo.transform.localScale = Vector3.one;

            // Combos above 6 are shown as "x6" and reuse the last color; for example, combo 9
            // clamps to 6 and uses color index 4.
            if (combo > 6) {
                combo = 6;
            }

            // Assigning a full color also restores the alpha that an earlier fade-out drove to 0.
            _textCombo.color = _comboTextColors[combo - 2];

            _textCombo.gameObject.SetActive(true);
            _textCombo.text = "x" + combo;
            _textCombo.transform.DOPunchScale(new Vector3(0.2f, 0.2f, 0.2f), 1f, 4, 1f);
        }
    }

    public void OnTutorialFinished() {
        // Works like a rewarded refill, but slides the bin button in without SetBinButtonActive's
        // checks, over 0.4 s with the default ease, and also reveals the settings button.
        PlayerPrefsManager.BinNum = 5;
        ShowBinNumAnime(5);
        UpdateBinNum(5);
        var savedPosition = _buttonBin.transform.position;
        _buttonBin.gameObject.SetActive(true);
        _buttonBin.transform.position = new Vector3(-Screen.width / 200f, _buttonBin.transform.position.y);
        _buttonBin.transform.DOMove(savedPosition, 0.4f);
        _buttonSetting.gameObject.SetActive(true);
    }
}
