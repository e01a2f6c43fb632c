// Stand-in for the studio's channel ad managers TTAdsMgr (Pangle), OPPOAdsMgr and VIVOAdsMgr: no ad is ever ready.
// Test hooks (on each Instance): TestSetReady(bool) makes its ads ready; TestFinish(bool rewarded) ends the ad
// shown: a reward video answers OnAdRewarded(rewarded), an interstitial OnInterestitialClose().
using System;
using UnityEngine;

public abstract class PlatformAdsMgr<T> where T : PlatformAdsMgr<T>, new()
{
    public static T Instance { get; private set; } = new T();
    static PlatformAdsMgr() => Host.Resetting += () => Instance = new T();

    bool m_Ready;
    string m_Showing;
    public Action<bool> OnAdRewarded;
    public Action OnInterestitialClose;

    public void Init() { }
    public bool IsBannerLoadReady() => m_Ready;
    public bool IsInterstitialLoadReady() => m_Ready;
    public bool IsRewardAdLoadReady() => m_Ready;
    public void ShowBannerAd() { }
    public void HideBannerAd() { }
    public void ShowIntertertalAd() { if (m_Ready) m_Showing = "interstitial"; }
    public void ShowRewardAd() { if (m_Ready) m_Showing = "reward"; }

    public void TestSetReady(bool ready) => m_Ready = ready;

    public void TestFinish(bool rewarded)
    {
        string shown = m_Showing;
        m_Showing = null;
        if (shown == "reward") OnAdRewarded?.Invoke(rewarded);
        else if (shown == "interstitial") OnInterestitialClose?.Invoke();
    }
}

public class TTAdsMgr : PlatformAdsMgr<TTAdsMgr>
{
    public bool IsCubeAdLoadReady() => false;
    public void ShowCubeAd() { }
    public void HideCubeAd() { }
}

public class OPPOAdsMgr : PlatformAdsMgr<OPPOAdsMgr> { }

public class VIVOAdsMgr : PlatformAdsMgr<VIVOAdsMgr> { }
