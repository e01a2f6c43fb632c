/*
 * Routes the game's ad calls to AdUtil. Banner ads, clue ads and unforced interstitials go through
 * only while GameDataManager.IsShowAd is on and AdUtil.IsBuyAd is off, and reward videos only once
 * AdUtil reports one ready. Instance adds the component to GameManager's object on first use.
 * Awake then stores it and runs AdUtil.Instance.Init, so AdUtil is set up before any ad call
 * reaches it.
 */
using System;
using UnityEngine;

/// <summary>
/// 广告入口：把游戏的广告调用转交 AdUtil（首次使用时创建并初始化 AdUtil）
/// </summary>
public class AdManager : MonoBehaviour
{
    private static AdManager m_Instance;

    public static AdManager Instance
    {
        get
        {
            if (m_Instance == null)
            {
                // AddComponent runs Awake at once on an active object, so m_Instance is already
                // set and AdUtil initialized by the time this assignment happens.
                m_Instance = GameManager.Instance.gameObject.AddComponent<AdManager>();
            }
            return m_Instance;
        }
    }

    /// <summary>
    /// 插页广告显示中（AdUtil 设置）
    /// </summary>
    public bool m_IsInterstitial;
    /// <summary>
    /// 激励视频播放中（AdUtil 设置）
    /// </summary>
    public bool m_IsRewardRing;

    private void Awake()
    {
        m_Instance = this;
        AdUtil.Instance.Init();
    }

    /// <summary>
    /// 广告总开关与去广告购买；IsForce 时不受限制
    /// </summary>
    private bool CanShowAd(bool IsForce)
    {
        return IsForce || (GameDataManager.IsShowAd && !AdUtil.IsBuyAd);
    }

    /// <summary>
    /// 插页广告；IsForce：不等插页间隔
    /// </summary>
    public void ShowInterstitialAd(bool IsForce)
    {
        // A forced interstitial skips CanShowAd as well, so it still shows after the ad-removal
        // purchase.
        if (IsForce)
        {
            AdUtil.Instance.ShowInterstitialAd();
        }
        else if (CanShowAd(false))
        {
            AdUtil.Instance.ShowInterstitialAd_WaitTime();
        }
    }

    public void ShowBannerAd(bool IsForce)
    {
        if (CanShowAd(IsForce))
        {
            AdUtil.Instance.ShowBannerAd();
        }
    }

    public void HideBannerAd()
    {
        AdUtil.Instance.HiddenBottomBanner();
    }

    /// <summary>
    /// 中间方形大广告
    /// </summary>
    public void ShowClueAd(bool IsForce)
    {
        if (CanShowAd(IsForce))
        {
            AdUtil.Instance.ShowCubeAd();
        }
    }

    /// <summary>
    /// 广告显示中不弹暂停界面
    /// </summary>
    public bool CanShowPause()
    {
        return !m_IsInterstitial && !m_IsRewardRing;
    }

    public bool IsRewardAdOk()
    {
        return AdUtil.Instance.IsRewardAdOk();
    }

    /// <summary>
    /// 激励视频；没有准备好时回调 false，IsSilent 为 false 时提示广告未准备好
    /// </summary>
    public void ShowRewardAd(Action<bool> Finished, bool IsSilent)
    {
        if (!IsRewardAdOk())
        {
            if (!IsSilent)
            {
                WindowManager.Instance.OpenWindow<Window_CW>(WindowName.Window_CW).ShowAdNotReady();
            }
            // The callback still runs, with false, even when silent, so callers can carry on
            // without granting a reward.
            if (Finished != null)
            {
                Finished(false);
            }
            return;
        }
        AdUtil.Instance.ShowRewardAd(Finished);
    }
}
