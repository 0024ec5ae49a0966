/*
 * Wraps the Google Mobile Ads SDK in one scene object that serves interstitial and rewarded video
 * ads. Start publishes the component through a static field, initializes the SDK, subscribes
 * handlers to the shared rewarded-video singleton and loads one ad of each kind. When an ad
 * closes, its handler requests the next one, so a loaded ad is usually waiting. A rewarded video
 * adds 100 to the player's vial count in GameManager. Callers use ShowInterstitial and WatchAd,
 * and both do nothing when no ad is loaded.
 */
using UnityEngine;
using System;
using GoogleMobileAds.Api; // use library for admob
using UnityEngine.UI;
using UnityEngine.Events;

public class GoogleAdmob : MonoBehaviour
{
    /// <summary>
    /// Set in Start, so it is null for any code that runs before this component's Start.
    /// </summary>
    public static GoogleAdmob AdmobInstance;
    /// <summary>
    /// True from the moment an interstitial is shown until its closed event resets it.
    /// </summary>
    public bool isInterstitialShownNow;

    string GetAppId()
    {
        string appId = "ca-app-pub-0000000000000000~0000000000";
        return appId;
    }
    string GetRewardId()
    {
        string rewardId = "ca-app-pub-0000000000000000/0000000000";
        return rewardId;
    }
    string GetInterstitialId()
    {
        string interstitialId = "ca-app-pub-0000000000000000/0000000001";
        return interstitialId;
    }

    InterstitialAd interstitial;

    // Start is called before the first frame update
    void Start()
    {
        AdmobInstance = this;
        MobileAds.Initialize(GetAppId());

        RewardBasedVideoAd.Instance.OnAdLoaded += HandleRewardBasedVideoLoaded;
        RewardBasedVideoAd.Instance.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
        RewardBasedVideoAd.Instance.OnAdOpening += HandleRewardBasedVideoOpened;
        RewardBasedVideoAd.Instance.OnAdStarted += HandleRewardBasedVideoStarted;
        RewardBasedVideoAd.Instance.OnAdRewarded += HandleRewardBasedVideoRewarded;
        RewardBasedVideoAd.Instance.OnAdClosed += HandleRewardBasedVideoClosed;
        RewardBasedVideoAd.Instance.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;

        RequestRewardBasedVideo();
        RequestInterstitial();
    }

    /// <summary>
    /// Returns false without showing anything when the current interstitial has not finished
    /// loading, so the caller can carry on.
    /// </summary>
    public bool ShowInterstitial()
    {
        if (interstitial.IsLoaded())
        {
            isInterstitialShownNow = true;
            interstitial.Show();

            return true;
        }
        return false;
    }

    /// <summary>
    /// Each call destroys the previous interstitial and then builds and loads a fresh one with its
    /// own closed subscription, so only one instance is alive at a time.
    /// </summary>
    void RequestInterstitial()
    {
        // Initialize an InterstitialAd.
        if (interstitial != null)
        {
            interstitial.Destroy();
        }



        interstitial = new InterstitialAd(GetInterstitialId());
        // Called when the ad is closed.
        interstitial.OnAdClosed += HandleInterstitialClosed;

        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build();

        // Load the interstitial with the request.
        interstitial.LoadAd(request);
    }

    public void HandleInterstitialClosed(object sender, EventArgs args)
    {
        // to make back music play

        isInterstitialShownNow = false;
        // Reloading here keeps an interstitial pending for the next ShowInterstitial call.
        RequestInterstitial();
    }

    //reward ads


    void RequestRewardBasedVideo()
    {
        // Unlike the interstitial request, this request registers one device as a test device.
        AdRequest request = new AdRequest
            .Builder()
            .AddTestDevice("00000000000000000000000000000000")
            .Build();
        RewardBasedVideoAd.Instance.LoadAd(request, GetRewardId());
    }

    public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
        print("HandleRewardBasedVideoLoaded event received");
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        print(
            "HandleRewardBasedVideoFailedToLoad event received with message: "
            + args.Message);
    }

    public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
    {
        print("HandleRewardBasedVideoOpened event received");
    }

    public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
    {
        print("HandleRewardBasedVideoStarted event received");
    }

    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        // Requests the next rewarded video; the handlers added in Start stay attached because they
        // belong to the shared singleton.
        RequestRewardBasedVideo();
        print("HandleRewardBasedVideoClosed event received");
    }

    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        // The grant is a fixed 100 vials; the reward's own type and amount are only logged.
        GameManager.GM.playerStats.vialCount += 100;
        string type = args.Type;
        double amount = args.Amount;
        print(
            "HandleRewardBasedVideoRewarded event received for "
                        + amount.ToString() + " " + type);
    }

    public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
    {
        print("HandleRewardBasedVideoLeftApplication event received");
    }

    public void WatchAd()
    {
        // Does nothing if no video is loaded; the button helper disables its button in that case.
        if (RewardBasedVideoAd.Instance.IsLoaded())
        {
            RewardBasedVideoAd.Instance.Show();
        }
    }
}
