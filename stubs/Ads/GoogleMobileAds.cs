// Stand-in for Google Mobile Ads (GoogleMobileAds.Api): no ad ever loads. Test hooks: RewardBasedVideoAd.Instance
// TestSetLoaded(bool) and TestFinish(bool rewarded).
using System;
using UnityEngine;

#pragma warning disable 67 // events the stand-in never raises
namespace GoogleMobileAds.Api
{
    public enum AdPosition { Bottom = 1, Center = 6 }

    public class AdRequest
    {
        public const string TestDeviceSimulator = "SIMULATOR";
        AdRequest() { }

        public class Builder
        {
            public Builder AddTestDevice(string deviceId) => this;
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize(320, 50);
        public static readonly AdSize MediumRectangle = new AdSize(300, 250);
        public AdSize(int width, int height) { }
    }

    public class AdFailedToLoadEventArgs : EventArgs { }

    public class Reward : EventArgs { }

    public static class MobileAds
    {
        public static void Initialize(string appId) { }
    }

    public class BannerView
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }
        /// <summary>
        /// Requests nothing and raises no event in this stub, unlike the real SDK, which raises
        /// OnAdLoaded or OnAdFailedToLoad.
        /// </summary>
        public void LoadAd(AdRequest request) { }
        public void Show() { }
        public void Hide() { }
        public void Destroy() { }
    }

    public class InterstitialAd
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdClosed;
        public InterstitialAd(string adUnitId) { }
        public void LoadAd(AdRequest request) { }
        /// <summary>
        /// Always false in this stub, unlike the real SDK, where it turns true once a requested ad
        /// has loaded.
        /// </summary>
        public bool IsLoaded() => false;
        public void Show() { }
        public void Destroy() { }
    }

    public class RewardBasedVideoAd
    {
        bool m_Loaded;
        public static RewardBasedVideoAd Instance { get; private set; } = new RewardBasedVideoAd();
        static RewardBasedVideoAd() => Host.Resetting += () => Instance = new RewardBasedVideoAd();

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;

        public void LoadAd(AdRequest request, string adUnitId) { }
        public bool IsLoaded() => m_Loaded;
        /// <summary>
        /// Plays nothing and raises no event here; the real SDK shows the video and then raises
        /// OnAdClosed.
        /// </summary>
        public void Show() { }

        // Test hook: the video is (or is no longer) loaded; loading raises OnAdLoaded.
        public void TestSetLoaded(bool loaded)
        {
            m_Loaded = loaded;
            if (loaded) OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        // Test hook: the video shown ends, with the reward or without; raises OnAdRewarded (when rewarded) and OnAdClosed.
        public void TestFinish(bool rewarded)
        {
            m_Loaded = false;
            if (rewarded) OnAdRewarded?.Invoke(this, new Reward());
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}
