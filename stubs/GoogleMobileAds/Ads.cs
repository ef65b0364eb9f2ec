// Stand-in for the Google Mobile Ads plug-in: there is no network, so an ad loads at once (given an ad unit id)
// and Show plays it out on the spot: a video rewards, then the ad closes and is no longer loaded until loaded again.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public abstract class FullScreenAd
    {
        readonly string _adUnitId;
        bool _loaded;

        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        protected FullScreenAd(string adUnitId)
        {
            _adUnitId = adUnitId;
        }

        public void LoadAd()
        {
            _loaded = !string.IsNullOrEmpty(_adUnitId);
            if (!_loaded)
                OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "no ad unit id" });
        }

        public bool IsLoaded() => _loaded;

        public void Show()
        {
            if (!_loaded)
                return;
            _loaded = false;
            Debug.Log("Ad shown: " + GetType().Name + " " + _adUnitId);
            Played();
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void Played()
        {
        }
    }

    public class InterstitialAd : FullScreenAd
    {
        public InterstitialAd(string adUnitId) : base(adUnitId)
        {
        }
    }

    public class RewardBasedVideoAd : FullScreenAd
    {
        public event EventHandler<Reward> OnAdRewarded;

        public RewardBasedVideoAd(string adUnitId) : base(adUnitId)
        {
        }

        protected override void Played() => OnAdRewarded?.Invoke(this, new Reward { Type = "video", Amount = 1 });
    }
}
