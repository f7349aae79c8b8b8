// Stand-in for the Google Mobile Ads Unity plugin (GoogleMobileAds.Api, RewardBasedVideoAd API): ads load at once, log through Debug.Log and raise their events synchronously.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId)
        {
            Debug.Log("MobileAds initialized: " + appId);
        }
    }

    public class AdRequest
    {
        private AdRequest()
        {
        }

        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();

        private AdSize()
        {
        }
    }

    public enum AdPosition
    {
        Bottom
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

    public class BannerView
    {
        // Number of banners loaded and not destroyed, i.e. shown now.
        public static int Shown { get; private set; }

#pragma warning disable CS0067 // never raised: banner loads always succeed here
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
#pragma warning restore CS0067

        private readonly string adUnitId;
        private bool shown;

        /// <summary>
        /// The size and position are ignored here; the real plugin lays the banner out by them.
        /// </summary>
        public BannerView(string adUnitId, AdSize size, AdPosition position)
        {
            this.adUnitId = adUnitId;
        }

        /// <summary>
        /// Shows the banner at once and never fails, where the real plugin fetches the ad over the
        /// network and may raise OnAdFailedToLoad.
        /// </summary>
        public void LoadAd(AdRequest request)
        {
            if (!shown)
            {
                shown = true;
                Shown++;
            }
            Debug.Log("Banner shown: " + adUnitId);
        }

        public void Destroy()
        {
            if (shown)
            {
                shown = false;
                Shown--;
            }
            Debug.Log("Banner destroyed: " + adUnitId);
        }
    }

    public class InterstitialAd
    {
#pragma warning disable CS0067 // never raised: interstitial loads always succeed here
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
#pragma warning restore CS0067
        public event EventHandler<EventArgs> OnAdClosed;

        private readonly string adUnitId;
        private bool loaded;

        public InterstitialAd(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            loaded = true;
            Debug.Log("Interstitial loaded: " + adUnitId);
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            if (!loaded)
            {
                Debug.Log("Interstitial not loaded: " + adUnitId);
                return;
            }
            loaded = false;
            Debug.Log("Interstitial shown: " + adUnitId);
            if (OnAdClosed != null)
            {
                OnAdClosed(this, EventArgs.Empty);
            }
        }

        public void Destroy()
        {
            loaded = false;
            Debug.Log("Interstitial destroyed: " + adUnitId);
        }
    }

    public class RewardBasedVideoAd
    {
        private static readonly RewardBasedVideoAd instance = new RewardBasedVideoAd();

        public static RewardBasedVideoAd Instance
        {
            get { return instance; }
        }

        // Test hook: when set, loads fail and raise OnAdFailedToLoad.
        public bool failLoads;

        // Number of LoadAd calls so far.
        public int loadRequests { get; private set; }

        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;

        private bool loaded;

        private RewardBasedVideoAd()
        {
        }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            loadRequests++;
            if (failLoads)
            {
                loaded = false;
                Debug.Log("Rewarded video failed to load: " + adUnitId);
                if (OnAdFailedToLoad != null)
                {
                    OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "No fill" });
                }
                return;
            }
            loaded = true;
            Debug.Log("Rewarded video loaded: " + adUnitId);
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        /// <summary>
        /// Raises OnAdRewarded and then OnAdClosed at once, with a fixed reward of 1, where the
        /// real plugin raises them only as the user watches and closes the video.
        /// </summary>
        public void Show()
        {
            if (!loaded)
            {
                return;
            }
            loaded = false;
            Debug.Log("Rewarded video shown");
            if (OnAdRewarded != null)
            {
                OnAdRewarded(this, new Reward { Type = "reward", Amount = 1 });
            }
            if (OnAdClosed != null)
            {
                OnAdClosed(this, EventArgs.Empty);
            }
        }
    }
}
