/*
 * Calls the game's managers directly rather than through button commands: ad callbacks and
 * reloading, dialog reuse, audio mute and music, the typed event dispatcher, and the Android
 * bridge when not running on Android. Most tests boot first so the singletons exist; the
 * dispatcher test builds its own instance and needs no scene.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class PartsTests : GameTest
{
    [Fact]
    public void AdvertisementManagerRunsEachCallbackOnceAndReloadsClosedAds()
    {
        Boot();
        var ads = AdvertisementManager.Instance;
        int rewards = 0, closes = 0;
        // Each callback must fire once even though the video is shown twice, while both shows
        // still print an ad line.
        ads.RewardVideoCallback = () => rewards++;
        ads.ShowRewardBasedVideo();
        ads.ShowRewardBasedVideo();
        ads.InterstitialCallback = () => closes++;
        ads.ShowInterstitial();

        Assert.Equal(1, rewards);
        Assert.Equal(1, closes);
        Assert.True(ads.IsVideoWatched && ads.DoNotShowInterstitial);
        // Both ads are loaded again after they close.
        Assert.True(ads.rewardBasedVideo.IsLoaded() && ads.IsInterstitialLoaded);
        Assert.Equal(2, Output.Split('\n').Count(line => line.StartsWith("Ad shown: RewardBasedVideoAd")));
    }

    [Fact]
    public void DialogManagerReusesOneInstanceOfEachDialog()
    {
        Boot();
        // Showing the dialog again after closing it must reuse the first object, showing it again
        // at sorting order 500.
        DialogManager.Instance.ShowDialog(DialogType.RateUsDialog);
        var first = Object.FindObjectsOfType<RateUsDialog>().Single();
        Run("click ButtonLater");
        DialogManager.Instance.ShowDialog(DialogType.RateUsDialog);

        Assert.Same(first, Object.FindObjectsOfType<RateUsDialog>().Single());
        Assert.True(first.IsShowing);
        Assert.Equal(500, first.GetComponent<Canvas>().sortingOrder);
    }

    [Fact]
    public void AudioManagerMutesSoundsAndStartsMusicOnceWithReset()
    {
        Boot();
        Run("wait 1");
        var audio = AudioManager.Instance;
        // Output.Length marks where this test's prints begin, leaving out the boot and the first
        // second.
        int start = Output.Length;
        // The expected lines show the 3.6 volume printed as 1, nothing for the muted sound or for
        // Musics/other, and music_gameplay printed each time it is asked for with reset true,
        // after a pause included.
        audio.PlaySound("Sounds/match", 3.6f);
        audio.MuteSound(true);
        audio.PlaySound("Sounds/match");
        audio.PlayBackgroundMusic("Musics/music_gameplay", true);
        audio.PauseBackgroundMusic();
        audio.PlayBackgroundMusic("Musics/music_gameplay", true);
        audio.PlayBackgroundMusic("Musics/other");
        var played = Output.Substring(start).Split('\n').Where(line => line.StartsWith("audio:")).ToList();

        Assert.Equal(new[] { "audio: match at volume 1", "audio: music_gameplay at volume 1", "audio: music_gameplay at volume 1" }, played);
    }

    [Fact]
    public void AppEventDispatcherDeliversTypedDataUntilTheListenerIsRemoved()
    {
        var dispatcher = new AppEventDispatcher();
        // Any AppEventType value will do; the listener takes string data, so a dispatch with an
        // int is not delivered to it.
        var type = (AppEventType)1;
        string received = null;
        AppEventListener<AppEvent<string>> listener = evt => received = evt.Data;
        dispatcher.AddEventListener(type, listener);
        dispatcher.DispatchEventWith(type, "hello");
        Assert.Equal("hello", received);

        dispatcher.DispatchEventWith(type, 5);
        Assert.Equal("hello", received);

        dispatcher.RemoveEventListener(type, listener);
        dispatcher.DispatchEventWith(type, "again");
        Assert.Equal("hello", received);
    }

    [Fact]
    public void AndroidModelOffAndroidCallsNothingAndTheCustomApiLogs()
    {
        Boot();
        int start = Output.Length;
        // None of these calls prints a java: line; AdInjectLog prints its key only once and stores
        // 1 under it, and AdInjectInsertAds accepts null, an empty event or an event with a
        // selected button.
        Assert.False(AndroidModel.isRewardLoaded("video"));
        AndroidModel.AdInjectLog("first_ad");
        AndroidModel.AdInjectLog("first_ad");
        AndroidModel.AdInjectInsertAds(null);
        AndroidModel.AdInjectInsertAds(new BaseEventData());
        AndroidModel.AdInjectInsertAds(new BaseEventData { selectedObject = GameObject.Find("ButtonRetry") });
        var printed = Output.Substring(start);

        Assert.DoesNotContain("java:", printed);
        Assert.Single(printed.Split('\n'), line => line == "first_ad");
        Assert.Equal(1, PlayerPrefs.GetInt("first_ad"));

        // AdShowLog, unlike the calls above, is expected to reach the Java log call.
        AndroidModel.AdShowLog("shown");
        Assert.Contains("java: android.util.Log.e(xxz, shown)", Output);

        // InitAndroidCustomAPI creates the AndroidCustomAPI object, whose reward callback logs the
        // ad type.
        AndroidModel.InitAndroidCustomAPI();
        Run("click ButtonRetry");
        GameObject.Find("AndroidCustomAPI").GetComponent<AndroidCustomAPI>().OnRewardCall("reward");
        Assert.Contains("adtype is reward", Output);
    }
}
