// Stand-in for Google's mobile ads SDK: one interstitial per InterstitialAd object and the shared
// rewarded video. Every load succeeds at once; a shown ad stays on screen until the host closes it
// with MobileAds.CloseShownAd(), as a player would with the close button.
using System;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        // The ad now on screen; null when no ad is shown.
        internal static Ad shown;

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
            Ad ad = shown;
            if (ad == null)
            {
                return false;
            }
            // Forgotten before the close events, so their handlers may show or load again.
            shown = null;
            UnityEngine.Debug.Log("Ads: " + ad.adUnitId + " closed");
            ad.Closed();
            return true;
        }

        /// <summary>
        /// Forgets the shown ad and all handlers on the rewarded video, for a new start of the game.
        /// </summary>
        internal static void Reset()
        {
            shown = null;
            RewardBasedVideoAd.instance = new RewardBasedVideoAd();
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

    /// <summary>
    /// An ad that is loaded, shown once, and closed by the player.
    /// </summary>
    public abstract class Ad
    {
        internal string adUnitId;
        internal bool loaded;

        internal void Load(string adUnitId)
        {
            this.adUnitId = adUnitId;
            loaded = true;
            UnityEngine.Debug.Log("Ads: " + adUnitId + " loaded");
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
            MobileAds.shown = this;
            UnityEngine.Debug.Log("Ads: " + adUnitId + " shown");
            Opened();
        }

        internal virtual void Opened()
        {
        }

        internal abstract void Closed();

        internal void Raise<T>(EventHandler<T> handler, T args)
        {
            if (handler != null)
            {
                handler(this, args);
            }
        }
    }

    public class InterstitialAd : Ad
    {
        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            Load(adUnitId);
        }

        public void Destroy()
        {
            loaded = false;
        }

        internal override void Closed()
        {
            Raise(OnAdClosed, EventArgs.Empty);
        }
    }

    public class RewardBasedVideoAd : Ad
    {
        internal static RewardBasedVideoAd instance = new RewardBasedVideoAd();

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

        internal RewardBasedVideoAd()
        {
        }

        public static RewardBasedVideoAd Instance
        {
            get { return instance; }
        }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            Load(adUnitId);
            Raise(OnAdLoaded, EventArgs.Empty);
        }

        internal override void Opened()
        {
            Raise(OnAdOpening, EventArgs.Empty);
            Raise(OnAdStarted, EventArgs.Empty);
        }

        /// <summary>
        /// A video watched to its end rewards the player, then closes.
        /// </summary>
        internal override void Closed()
        {
            Raise(OnAdRewarded, new Reward { Type = "coins", Amount = 100 });
            Raise(OnAdClosed, EventArgs.Empty);
        }
    }
}
