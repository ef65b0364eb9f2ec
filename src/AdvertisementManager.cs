using System;
using GoogleMobileAds.Api;
using UnityEngine;

/// <summary>
/// Owns the rewarded video and the interstitial. Both are loaded in Awake and loaded again each time one closes.
/// </summary>
public class AdvertisementManager : MonoSingleton<AdvertisementManager>
{
    public RewardBasedVideoAd rewardBasedVideo;
    public InterstitialAd interstitial;

    public bool IsVideoWatched;

    /// <summary>
    /// Set while an ad shows: the app pauses behind the ad, and the resume must not show another one.
    /// </summary>
    public bool DoNotShowInterstitial;

    /// <summary>
    /// Each callback runs once, then is cleared.
    /// </summary>
    public Action RewardVideoCallback;
    public Action InterstitialCallback;

    public bool IsInterstitialLoaded
    {
        get
        {
            return interstitial.IsLoaded();
        }
    }

    protected override void Awake()
    {
        base.Awake();

        rewardBasedVideo = new RewardBasedVideoAd("rewarded-video");
        rewardBasedVideo.OnAdRewarded += (sender, reward) =>
        {
            IsVideoWatched = true;
            Action callback = RewardVideoCallback;
            RewardVideoCallback = null;
            if (callback != null)
                callback();
        };
        rewardBasedVideo.OnAdClosed += (sender, args) => rewardBasedVideo.LoadAd();
        rewardBasedVideo.OnAdFailedToLoad += (sender, args) => Debug.Log("Reward video failed to load: " + args.Message);
        rewardBasedVideo.LoadAd();

        interstitial = new InterstitialAd("interstitial");
        interstitial.OnAdClosed += (sender, args) =>
        {
            Action callback = InterstitialCallback;
            InterstitialCallback = null;
            if (callback != null)
                callback();
            interstitial.LoadAd();
        };
        interstitial.OnAdFailedToLoad += (sender, args) => Debug.Log("Interstitial failed to load: " + args.Message);
        interstitial.LoadAd();
    }

    public void ShowRewardBasedVideo()
    {
        if (!rewardBasedVideo.IsLoaded())
            return;

        DoNotShowInterstitial = true;
        rewardBasedVideo.Show();
    }

    public void ShowInterstitial()
    {
        if (!interstitial.IsLoaded())
            return;

        DoNotShowInterstitial = true;
        interstitial.Show();
    }
}
