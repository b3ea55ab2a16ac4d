/*
 * Runs AdMob banner, interstitial and rewarded-video ads for a Unity app from one persistent
 * singleton. Start subscribes to the rewarded-video events and then loads all three ad kinds. The
 * interstitial is reloaded after every show or failed show, and the rewarded video after every
 * close or failed request. Callers pass callbacks to ShowAdfull or RequestRewardVideo; when an ad
 * is actually shown, these are stored in fields and run from OnApplicationPause when the app
 * resumes, not from ad events. The banner is hidden on pause and shown again on resume if it was
 * visible.
 */
using System;
using GoogleMobileAds.Api;
using UnityEngine;

public class AdManager : SingletonDontDestroy<AdManager>
{
    private InterstitialAd interstitial;
    private BannerView bannerView;

    private RewardBasedVideoAd rewardBasedVideo;

    private Action _onWatchedAdCallback;
    private Action _onWatchedAdFailedCallback;
    /// <summary>
    /// Follows the last ShowBanner or HideBanner call, not whether the banner has loaded.
    /// </summary>
    private bool _isBannerShowing;

    /// <summary>
    /// Set by the reward event, cleared before each show and read on resume to choose between the
    /// success and failure callbacks.
    /// </summary>
    private bool IsShowRewardVideoSuccessfully = false;
    /// <summary>
    /// Holds the ShowAdfull callback; it runs on resume only while _isRequestInteAds is true.
    /// </summary>
    private Action _onDoneLoadInteAds;
    private bool _isBannerLoaded = false;
    private bool _isRequestInteAds = false;
    private bool _isRequestRewardVideo = false;
    private bool _isShoingAds = false;
    /// <summary>
    /// Lets a resume show the banner again only if it was visible when the pause began.
    /// </summary>
    private bool _isBannerShowBeforePause = false;
    
    //android
    private string idAdMobInterstitial = "YOUR_ADMOB_INTERSTITIAL_UNIT_ID";
    private string idAdMobBanner = "YOUR_ADMOB_BANNER_UNIT_ID";
    private string idAdModReward = "YOUR_ADMOB_REWARDED_UNIT_ID";
    private string testDeviceId = string.Empty;
    /// <summary>
    /// One-shot gate for ShowAdFullAfterSelectStage: the first call clears it, and it stays false
    /// until some caller sets it back to true.
    /// </summary>
    public bool isAbleToShowStageAd = true;
    
    private void Start()
    {
        // The handlers are attached only here, so each rewarded event reaches each handler once.
        rewardBasedVideo = RewardBasedVideoAd.Instance;

        // Called when an ad request has successfully loaded.
        rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
        // Called when an ad request failed to load.
        rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
        // Called when an ad is shown.
        rewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpened;
        // Called when the ad starts to play.
        rewardBasedVideo.OnAdStarted += HandleRewardBasedVideoStarted;
        // Called when the user should be rewarded for watching a video.
        rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
        // Called when the ad is closed.
        rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
        // Called when the ad click caused the user to leave the application.
        rewardBasedVideo.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;

        // The rewarded load runs after the subscriptions above, so its loaded and failed events
        // reach the handlers.
        LoadFullAdmob();
        LoadBannerAdmod();
        LoadRewardAdmob();
    }

    #region REWARD_ADMOB

    public void LoadRewardAdmob()
    {
        AdRequest request = new AdRequest.Builder()
            .AddTestDevice("SIMULATOR")
            .AddTestDevice(testDeviceId)
            .Build();
        rewardBasedVideo.LoadAd(request, idAdModReward);
    }


    public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
        Debug.Log("AdManager - HandleRewardBasedVideoLoaded event received");
    }

    public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
    {
        Debug.Log("AdManager - HandleRewardBasedVideoOpened event received");
    }

    public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
    {
        Debug.Log("AdManager - HandleRewardBasedVideoStarted event received");
    }

    public void HandleRewardBasedVideoRewarded(object sender, EventArgs args)
    {
        Debug.Log("AdManager - HandleRewardBasedVideoRewarded event received");
        // Only this event marks a watch as successful; closing the ad early leaves the flag false.
        IsShowRewardVideoSuccessfully = true;
    }

    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        // Reloads so the next RequestRewardVideo finds an ad ready; the reward callbacks run on
        // resume, not here.
        LoadRewardAdmob();
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        Debug.Log("HandleRewardBasedVideoFailedToLoad event received with message: " + args.Message);
    }

    public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleBasedVideoLeftApplication event received");
    }


    #endregion


    #region INTERSTITIAL_ADS

    /// <summary>
    /// Load Full ads
    /// </summary>
    public void LoadFullAdmob()
    {
        // Each load creates a new InterstitialAd and replaces the field.
        interstitial = new InterstitialAd(idAdMobInterstitial);
        AdRequest request = new AdRequest.Builder()
            .AddTestDevice("SIMULATOR")
            .AddTestDevice(testDeviceId)
            .Build();

        interstitial.LoadAd(request);
    }

    private void ShowFullAdmod()
    {
        interstitial.Show();
        // Starts the next load right after Show, so the field holds a fresh, unloaded ad while the
        // shown one is on screen.
        LoadFullAdmob();
    }

    #endregion


    #region ADS_BANNER

    /// <summary>
    /// Loads the banner admod.
    /// idAdmobBanner: banner ID
    /// </summary>
    public void LoadBannerAdmod()
    {
        bannerView = new BannerView(
            idAdMobBanner,
            AdSize.SmartBanner,
            AdPosition.Bottom);
        // This is the only place _isBannerLoaded is set, and nothing resets it to false.
        bannerView.OnAdLoaded += (sender, args) => { _isBannerLoaded = true; };
        AdRequest request = new AdRequest.Builder()
            .AddTestDevice("SIMULATOR")
            .AddTestDevice(testDeviceId)
            .Build();
        bannerView.LoadAd(request);
        // Shows before the load completes, so _isBannerShowing becomes true at once.
        ShowBanner();
    }
    
    public bool IsBannerShow()
    {
        // Reports whether the banner has loaded, not whether it is visible; after HideBanner it
        // still returns true.
        return _isBannerLoaded;
    }
    
    public float GetBannerHeight()
    {
        return 0;
    }

    /// <summary>
    /// Shows the banner.
    /// </summary>
    public void ShowBanner()
    {
        if (bannerView != null)
        {
            bannerView.Show();
            _isBannerShowing = true;
        }
    }

    /// <summary>
    /// Hides the banner.
    /// </summary>
    public void HideBanner()
    {
        if (bannerView != null)
        {
            bannerView.Hide();
            _isBannerShowing = false;
        }
    }

    #endregion

    #region SHOW_ADS

    public void ShowRewardAd()
    {
        rewardBasedVideo.Show();
    }

    /// <summary>
    /// Example: the first call clears the gate and tries to show; a second call runs the callback
    /// at once with no ad.
    /// </summary>
    public void ShowAdFullAfterSelectStage(Action callback = null)
    {
        if (isAbleToShowStageAd)
        {
            isAbleToShowStageAd = false;
            ShowAdfull(callback);
        }
        else
        {
            if (callback != null)
            {
                callback();
            }
        }
    }

    /// <summary>
    /// Shows the fullads admod.
    /// </summary>
    public void ShowAdfull(Action callback = null)
    {
        Action postCallback = () =>
        {
            if (callback != null)
            {
                callback();
            }
        };
        // When offline or not loaded, the callback runs at once and a reload starts; otherwise it
        // waits for the resume after the ad.
        if (Application.internetReachability == NetworkReachability.NotReachable || !interstitial.IsLoaded())
        {
            postCallback();
            LoadFullAdmob();
            // Drops any callback stored by an earlier show so it cannot fire on a later resume.
            _onDoneLoadInteAds = null;
        }
        else
        {
            _onDoneLoadInteAds = callback;
            _isRequestInteAds = true;
            _isShoingAds = true;
            ShowFullAdmod();    
        }
    }

    public void RequestRewardVideo(Action callback, Action failedAction)
    {
        // On this path failedAction runs at once and nothing is stored, so the resume handler does
        // nothing for this request.
        if (!rewardBasedVideo.IsLoaded() || Application.internetReachability == NetworkReachability.NotReachable)
        {
            LoadRewardAdmob();
            if (failedAction != null)
            {
                failedAction();
            }
            return;
        }

        // Clears a reward left from the previous show so it is not counted for this one.
        IsShowRewardVideoSuccessfully = false;
        _isShoingAds = true;
        _isRequestRewardVideo = true;
        _onWatchedAdCallback = callback;
        _onWatchedAdFailedCallback = failedAction;
        ShowRewardAd();
    }

    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            if (_isBannerShowing)
            {
                _isBannerShowBeforePause = true;
                HideBanner();
            }
        }
        else
        {
            if (_isBannerShowBeforePause)
            {
                ShowBanner();
            }

            _isBannerShowBeforePause = false;
            
            _isShoingAds = false;
            if (_isRequestRewardVideo)
            {
                Debug.Log("Admanager - On Application unpause - isSuccessfullyWatchedAds = " + IsShowRewardVideoSuccessfully);
                // The flag is cleared first, so each request runs exactly one of its two
                // callbacks, once.
                _isRequestRewardVideo = false;
                if (IsShowRewardVideoSuccessfully)
                {
                    if (_onWatchedAdCallback != null)
                    {
                        _onWatchedAdCallback();
                    }
                }
                else
                {
                    if (_onWatchedAdFailedCallback != null)
                    {
                        _onWatchedAdFailedCallback();
                    }
                }
            }

            // Runs the interstitial callback once; the flag is cleared before the call so a later
            // resume does not repeat it.
            if (_isRequestInteAds && _onDoneLoadInteAds != null)
            {
                _isRequestInteAds = false;
                _onDoneLoadInteAds();
            }
        }
    }

    #endregion
}
