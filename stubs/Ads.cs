// Stand-in for Google's mobile ads SDK: one interstitial per InterstitialAd object and the shared
// rewarded video. Every load succeeds at once; a shown ad stays on screen until the host closes it
// with MobileAds.CloseShownAd(), as a player would with the close button.
using System;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        // Closes the ad now on screen; null when no ad is shown.
        private static Action closeShownAd;

        public static void Initialize(string appId)
        {
            UnityEngine.Debug.Log("Ads: initialized with app id " + appId);
        }

        /// <summary>
        /// Closes whichever ad is on screen, as the player pressing its close button. Returns false
        /// when no ad was shown.
        /// </summary>
        public static bool CloseShownAd()
        {
            Action close = closeShownAd;
            if (close == null)
            {
                return false;
            }
            // Forgotten before the close events, so their handlers may show or load again.
            closeShownAd = null;
            close();
            return true;
        }

        internal static void SetShown(Action close)
        {
            closeShownAd = close;
        }

        /// <summary>
        /// Forgets the shown ad and all handlers on the rewarded video, for a new start of the game.
        /// </summary>
        internal static void Reset()
        {
            closeShownAd = null;
            RewardBasedVideoAd.ResetInstance();
        }
    }

    public class AdRequest
    {
        private AdRequest()
        {
        }

        public class Builder
        {
            public Builder AddTestDevice(string deviceId)
            {
                return this;
            }

            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    public class InterstitialAd
    {
        private readonly string adUnitId;
        private bool loaded;

        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            loaded = true;
            UnityEngine.Debug.Log("Ads: interstitial " + adUnitId + " loaded");
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        /// <summary>
        /// Does nothing unless loaded.
        /// </summary>
        public void Show()
        {
            if (!loaded)
            {
                return;
            }
            loaded = false;
            MobileAds.SetShown(Close);
            UnityEngine.Debug.Log("Ads: interstitial " + adUnitId + " shown");
        }

        public void Destroy()
        {
            loaded = false;
            UnityEngine.Debug.Log("Ads: interstitial " + adUnitId + " destroyed");
        }

        private void Close()
        {
            UnityEngine.Debug.Log("Ads: interstitial " + adUnitId + " closed");
            EventHandler<EventArgs> handler = OnAdClosed;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }

    public class RewardBasedVideoAd
    {
        private static RewardBasedVideoAd instance = new RewardBasedVideoAd();

        private string adUnitId;
        private bool loaded;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;
        // Never raised: every load succeeds, and the player cannot leave the game from an ad here.
#pragma warning disable 0067
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdLeavingApplication;
#pragma warning restore 0067

        private RewardBasedVideoAd()
        {
        }

        public static RewardBasedVideoAd Instance
        {
            get { return instance; }
        }

        internal static void ResetInstance()
        {
            instance = new RewardBasedVideoAd();
        }

        /// <summary>
        /// Succeeds at once.
        /// </summary>
        public void LoadAd(AdRequest request, string adUnitId)
        {
            this.adUnitId = adUnitId;
            loaded = true;
            UnityEngine.Debug.Log("Ads: rewarded video " + adUnitId + " loaded");
            Raise(OnAdLoaded, EventArgs.Empty);
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        /// <summary>
        /// Does nothing unless loaded.
        /// </summary>
        public void Show()
        {
            if (!loaded)
            {
                return;
            }
            loaded = false;
            MobileAds.SetShown(Close);
            UnityEngine.Debug.Log("Ads: rewarded video " + adUnitId + " shown");
            Raise(OnAdOpening, EventArgs.Empty);
            Raise(OnAdStarted, EventArgs.Empty);
        }

        private void Close()
        {
            UnityEngine.Debug.Log("Ads: rewarded video " + adUnitId + " closed");
            Reward reward = new Reward();
            reward.Type = "coins";
            reward.Amount = 100;
            Raise(OnAdRewarded, reward);
            Raise(OnAdClosed, EventArgs.Empty);
        }

        private void Raise<T>(EventHandler<T> handler, T args)
        {
            if (handler != null)
            {
                handler(this, args);
            }
        }
    }
}
