// Stand-in for the Google Mobile Ads Unity plugin (not its code): the ad service is not rebuilt. A load always succeeds
// at once; showing a full-screen ad pauses the app as a phone does (OnApplicationPause true, then false), a reward video
// is watched to its end, and whatever is shown is logged.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            /// <summary>
            /// The device id is ignored here. In the plugin it asks for test ads on that device.
            /// </summary>
            public Builder AddTestDevice(string deviceId) => this;

            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize("SmartBanner");
        readonly string name;

        AdSize(string name) { this.name = name; }

        public override string ToString() => name;
    }

    public enum AdPosition { Top, Bottom }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class Reward : EventArgs { }

    internal static class FullScreenAd
    {
        public static void Show(string what, Action whileShown)
        {
            Engine.SendToAll("OnApplicationPause", true);
            Debug.Log("GoogleMobileAds: showing " + what);
            whileShown?.Invoke();
            Engine.SendToAll("OnApplicationPause", false);
        }
    }

    public class InterstitialAd
    {
        readonly string adUnitId;
        bool loaded;

        public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }

        /// <summary>
        /// Always loaded at once, with no network and no event. The plugin's InterstitialAd loads
        /// asynchronously and reports through its OnAdLoaded and OnAdFailedToLoad events.
        /// </summary>
        public void LoadAd(AdRequest request) { loaded = true; }

        public bool IsLoaded() => loaded;

        public void Show()
        {
            if (!loaded)
            {
                Debug.Log("GoogleMobileAds: interstitial " + adUnitId + " is not loaded");
                return;
            }
            loaded = false;
            FullScreenAd.Show("interstitial " + adUnitId, null);
        }
    }

    public class BannerView
    {
        readonly string adUnitId;
        readonly AdSize size;
        readonly AdPosition position;

        public event EventHandler<EventArgs> OnAdLoaded;

        public BannerView(string adUnitId, AdSize size, AdPosition position)
        {
            this.adUnitId = adUnitId;
            this.size = size;
            this.position = position;
        }

        public void LoadAd(AdRequest request) { OnAdLoaded?.Invoke(this, EventArgs.Empty); }

        public void Show() { Debug.Log("GoogleMobileAds: banner " + adUnitId + " shown (" + size + ", " + position + ")"); }

        public void Hide() { Debug.Log("GoogleMobileAds: banner " + adUnitId + " hidden"); }
    }

    public class RewardBasedVideoAd
    {
        public static readonly RewardBasedVideoAd Instance = new RewardBasedVideoAd();
        string adUnitId;
        bool loaded;

        public event EventHandler<EventArgs> OnAdLoaded;
        /// <summary>
        /// This event and OnAdLeavingApplication are never raised in this stub, because every load
        /// succeeds and showing never leaves the app.
        /// </summary>
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        RewardBasedVideoAd() { }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            this.adUnitId = adUnitId;
            loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoaded() => loaded;

        public void Show()
        {
            if (!loaded)
            {
                Debug.Log("GoogleMobileAds: reward video is not loaded");
                return;
            }
            loaded = false;
            FullScreenAd.Show("reward video " + adUnitId + " (watched to the end)", () =>
            {
                OnAdOpening?.Invoke(this, EventArgs.Empty);
                OnAdStarted?.Invoke(this, EventArgs.Empty);
                OnAdRewarded?.Invoke(this, new Reward());
                OnAdClosed?.Invoke(this, EventArgs.Empty);
            });
        }
    }
}
