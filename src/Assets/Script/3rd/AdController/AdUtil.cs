using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.Advertisements;
using GoogleMobileAds.Api;
using UnityEngine.UI;
#if DOTWEEN
using DG.Tweening;
#endif
#if DOTWEEN43
using DOTween = DG.Tweening.DOTween;
using Ease = DG.Tweening.Ease;
#endif
/// <summary>
/// 广告工具类
/// </summary>
public class AdUtil : MonoBehaviour
{
    static AdUtil m_Instance;
    Action<bool> handleFinished;
    Action handleFailed;
    #region Admob 广告
    InterstitialAd m_MobInterstitial;
    internal BannerView m_MobRectBanner;
    internal BannerView m_MobBannerView;
    private RewardBasedVideoAd m_AdmobRewardAd;
    AdSize m_MobRectSize;
    internal bool m_MobRectLoaded = false;
    private bool isLoadAdmobVideoAd = false;
    #endregion
    public static AdUtil Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = NorvarioSDK.Instance.gameObject.AddComponent<AdUtil>();
            }
            return m_Instance;
        }
    }
    static Dictionary<string, string> m_AdSettingDic
    {
        get;
        set;
    }
    System.Collections.Concurrent.ConcurrentQueue<Action> callbackQueue = new System.Collections.Concurrent.ConcurrentQueue<Action>();
    /// <summary>
    /// 插页广告倒计时
    /// </summary>
    public float interWaitTime = 0;
    [HideInInspector]
    public float attackTimer = 0;
    public bool interstitialOK = false;
    /// <summary>
    /// yes底部banner 初始化ok
    /// </summary>
    public bool IsBottomBannerInitOk = false;
    /// <summary>中间方形banner 初始化ok </summary>
    public bool IsCenterBannerInitOk = false;
    /// <summary>
    /// yes 播放视频广告初始化ok
    /// </summary>
    public bool IsAdmobRewardAdInitOk = false;
    bool isBannerShow = false;
    bool isCubeBannerShow = false;
    /// <summary>
    /// 底部banner 小广告是否准备好
    /// </summary>
    public bool IsBannerAdReady()
    {
        if (NorvarioSDK.SdkType() == IAPTYPE.OPPO)
        {
            return OPPOAdsMgr.Instance.IsBannerLoadReady();
        }
        if (NorvarioSDK.SdkType() == IAPTYPE.VIVO)
        {
            return VIVOAdsMgr.Instance.IsBannerLoadReady();
        }
        bool isOK = false;
        if (IsBottomBannerInitOk)
        {
            isOK = true;
        }
        if (TTAdsMgr.Instance.IsBannerLoadReady())
        {
            isOK = true;
        }
        return isOK;
    }
    /// <summary>
    /// 中间banner 大广告是否准备好
    /// </summary>
    public bool IsCubeAdReady()
    {
        if (NorvarioSDK.SdkType() == IAPTYPE.OPPO)
        {
            return false;
        }
        if (NorvarioSDK.SdkType() == IAPTYPE.VIVO)
        {
            return false;
        }
        bool isOK = false;
        if (IsCenterBannerInitOk)
        {
            isOK = true;
        }
        if (TTAdsMgr.Instance.IsCubeAdLoadReady())
        {
            isOK = true;
        }
        return isOK;
    }
    /// <summary>
    /// 插页广告是否准备好
    /// </summary>
    public bool IsinterstitialReady()
    {
        if (NorvarioSDK.SdkType() == IAPTYPE.OPPO)
        {
            return OPPOAdsMgr.Instance.IsInterstitialLoadReady();
        }
        if (NorvarioSDK.SdkType() == IAPTYPE.VIVO)
        {
            return VIVOAdsMgr.Instance.IsInterstitialLoadReady();
        }
        bool isOK = false;
        if (m_MobInterstitial != null && m_MobInterstitial.IsLoaded())
        {
            isOK = true;
        }
        else if (Advertisement.IsReady()) //unity插页已准备好
        {
            isOK = true;
        }
        else if (Vungle.isAdvertAvailable(AdConst.VungleAdIds[0])) //Vungle播放视频广告广告 已准备好
        {
            isOK = true;
        }
        else if (TTAdsMgr.Instance.IsInterstitialLoadReady())
        {
            isOK = true;
        }
        return isOK;
    }

    void RestInterstitialTime()
    {
        attackTimer = Time.time + AdConst.NormalAdCd;
    }

    void Update()
    {
        Action act;
        while (callbackQueue != null && callbackQueue.TryDequeue(out act))
        {
            Debug.Log("--------callbackQueue--NUll------1----");
            if (act != null)
            {
                act();
            }
            else
            {
                Debug.Log("--------callbackQueue--NUll----2------");
            }
        }
        interWaitTime = attackTimer - Time.time;
        if (interWaitTime < 0)
        {
            interWaitTime = 0;
            attackTimer = 0;
            interstitialOK = true;
        }
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {
        RestInterstitialTime();
        InitAdBuyData();

        if (NorvarioSDK.SdkType() == IAPTYPE.OPPO)
        {
            OPPOAdsMgr.Instance.Init();
            OPPOAdsMgr.Instance.OnAdRewarded = OnTTAdRewarded;
            OPPOAdsMgr.Instance.OnInterestitialClose = OnGDTInterestitialClose;
            return;
        }
        if (NorvarioSDK.SdkType() == IAPTYPE.VIVO)
        {
            VIVOAdsMgr.Instance.Init();
            VIVOAdsMgr.Instance.OnAdRewarded = OnTTAdRewarded;
            VIVOAdsMgr.Instance.OnInterestitialClose = OnGDTInterestitialClose;
            return;
        }

        //unity初始化
        if (Advertisement.isSupported && !AdConst.UnityAdId.IsNull())
        {
            Debug.Log("-----------------------unityadID-----------:" + AdConst.UnityAdId);
            Advertisement.Initialize(AdConst.UnityAdId, false);
            Debug.Log("UnityAd 初始化成功");
        }
        else
        {
            Debug.Log("UnityAd 初始化失败");
        }
        //admob初始化service
        MobileAds.Initialize(AdConst.AdMobAppId);
        m_MobRectSize = AdSize.MediumRectangle;
        float mobDpi = Screen.dpi / 160.0f;
        m_MobRectSize = new AdSize((int)(600 * NorvarioSDK.Instance.m_RootCanvas.scaleFactor / mobDpi), (int)(500 * NorvarioSDK.Instance.m_RootCanvas.scaleFactor / mobDpi));
        LoadAdmobRectBanner();
        LoadAdmobInter();
        LoadAdmobBanner();
        LoadAdmobRewardAd();
        //Vungle视频广告初始化实例化
        Vungle.onAdFinishedEvent += onVungleInterFinishedEvent;
        Vungle.onInitializeEvent += onVungleInitializeEvent;
        Vungle.init(AdConst.VungleId, AdConst.VungleAdIds);

        TTAdsMgr.Instance.Init();
        TTAdsMgr.Instance.OnAdRewarded = OnTTAdRewarded;
        TTAdsMgr.Instance.OnInterestitialClose = OnGDTInterestitialClose;
    }

    void InitAdBuyData()
    {
        Dictionary<string, string> data = null;
        try
        {
            data = JsonUtility.FromJson<Dictionary<string, string>>(FileManager.ReadFile("AdSetting"));
        }
        catch (Exception ex)
        {
            Debug.LogError("存档损坏！" + ex);
        }
        if (data == null)
        {
            m_AdSettingDic = new Dictionary<string, string>();
        }
        else
        {
            m_AdSettingDic = data;
        }
    }
    /// <summary>
    /// 是否购买去除广告
    /// </summary>
    /// <value>The is buy ad.</value>
    public static bool IsBuyAd
    {
        get
        {
            string value;
            if (m_AdSettingDic != null && m_AdSettingDic.TryGetValue("BuyAd", out value))
            {
                return !string.IsNullOrEmpty(value);
            }
            return false;
        }
        set
        {
            if (m_AdSettingDic.ContainsKey("BuyAd"))
            {
                m_AdSettingDic["BuyAd"] = value ? value.ToString() : string.Empty;
            }
            else
            {
                m_AdSettingDic.Add("BuyAd", value ? value.ToString() : string.Empty);
            }
            string saveStr = JsonUtility.ToJson(new Dictionary<string, string>(m_AdSettingDic));
            FileManager.WriteFile("AdSetting", saveStr);
        }
    }
    public void ShowRectBanner()
    {
        ShowCenterRectBanner();
    }
    #region admob
    AdRequest CreateAdRequest()
    {
        return new AdRequest.Builder()
            .AddTestDevice(AdRequest.TestDeviceSimulator)
            .AddTestDevice("f2aff317db1bd8d6f90d5eee8b5d2c72")
            .AddTestDevice("03104B58122A629A9E8C3770B418CB91")
            .AddTestDevice("D1CD72AB5A8E373CBE33F8721A044738")
            .Build();
    }
    /// <summary>
    /// 方形banner初始化及广告请求
    /// </summary>
    public void LoadAdmobRectBanner()
    {
        if (AdConst.MobRectBannderId.IsNull())
        {
            Debug.Log("AdMob 方形banner ID 为空 跳过初始化");
            return;
        }
        Debug.Log("AdMob 方形banner 初始化加载");
        m_MobRectLoaded = false;
        if (m_MobRectBanner != null)
            m_MobRectBanner.Destroy();
        m_MobRectBanner = new BannerView(AdConst.MobRectBannderId, AdSize.MediumRectangle, AdPosition.Center);
        m_MobRectBanner.OnAdLoaded += OnMobRectBannerLoaded;
        m_MobRectBanner.OnAdFailedToLoad += OnMobRectBannerFailedToLoad;
        m_MobRectBanner.LoadAd(CreateAdRequest());
        m_MobRectBanner.Hide();
    }
    void LoadAdmobInter()
    {
        if (AdConst.MobInterstitialId.IsNull())
        {
            Debug.Log("AdMob 插页 ID 为空 跳过初始化");
            return;
        }
        Debug.Log("AdMob 插页 初始化加载");
        if (m_MobInterstitial != null)
            m_MobInterstitial.Destroy();
        m_MobInterstitial = new InterstitialAd(AdConst.MobInterstitialId);
        m_MobInterstitial.OnAdClosed += OnMobInterClosed;
        m_MobInterstitial.OnAdFailedToLoad += OnMobInterFailed;
        m_MobInterstitial.OnAdLoaded += OnMobInterLoaded;
        m_MobInterstitial.LoadAd(CreateAdRequest());
    }
    void LoadAdmobBanner()
    {
        if (AdConst.MobBannderId.IsNull())
        {
            Debug.Log("AdMob 普通banner ID 为空 跳过初始化");
            return;
        }
        Debug.Log("AdMob 普通banner 初始化加载");
        m_MobBannerView = new BannerView(AdConst.MobBannderId, AdSize.Banner, AdPosition.Bottom);
        m_MobBannerView.OnAdLoaded += OnMobBannerLoaded;
        m_MobBannerView.OnAdFailedToLoad += OnMobBannerFailedToLoad;
        m_MobBannerView.LoadAd(CreateAdRequest());
        m_MobBannerView.Hide();
    }
    private void LoadAdmobRewardAd()
    {
        if (AdConst.MobRewardAdId.IsNull())
        {
            Debug.Log("AdMob 激励广告 ID 为空 跳过初始化");
            return;
        }
        Debug.Log("AdMob 激励广告 初始化加载");
        this.m_AdmobRewardAd = RewardBasedVideoAd.Instance;
        this.m_AdmobRewardAd.OnAdLoaded += this.HandleRewardBasedVideoLoaded;
        this.m_AdmobRewardAd.OnAdFailedToLoad += this.HandleRewardBasedVideoFailedToLoad;
        this.m_AdmobRewardAd.OnAdRewarded += this.HandleRewardBasedVideoRewarded;
        this.m_AdmobRewardAd.OnAdClosed += this.HandleMobRewardClosed;
        this.RequestRewardBasedVideo();
    }
    private void RequestRewardBasedVideo()
    {
        AdRequest request = CreateAdRequest();
        this.m_AdmobRewardAd.LoadAd(request, AdConst.MobRewardAdId);
    }
    void ShowBottomBanner()
    {
        if (IsBottomBannerInitOk)
        {
            m_MobBannerView.Show();
            isBannerShow = true;
        }
    }
    public void ShowBannerAd()
    {
        if (NorvarioSDK.SdkType() == IAPTYPE.OPPO)
        {
            if (OPPOAdsMgr.Instance.IsBannerLoadReady())
            {
                OPPOAdsMgr.Instance.ShowBannerAd();
            }
            return;
        }
        if (NorvarioSDK.SdkType() == IAPTYPE.VIVO)
        {
            if (VIVOAdsMgr.Instance.IsBannerLoadReady())
            {
                VIVOAdsMgr.Instance.ShowBannerAd();
            }
            return;
        }
        if (Application.systemLanguage == SystemLanguage.ChineseSimplified)
        {
            if (TTAdsMgr.Instance.IsBannerLoadReady())
            {
                TTAdsMgr.Instance.ShowBannerAd();
            }
            else if (Instance.IsBottomBannerInitOk)
            {
                Instance.ShowBottomBanner();
            }
        }
        else
        {
            if (Instance.IsBottomBannerInitOk)
            {
                Instance.ShowBottomBanner();
            }
            else if (TTAdsMgr.Instance.IsBannerLoadReady())
            {
                TTAdsMgr.Instance.ShowBannerAd();
            }
        }
    }
    public void HiddenBottomBanner()
    {
        if (NorvarioSDK.SdkType() == IAPTYPE.OPPO)
        {
            OPPOAdsMgr.Instance.HideBannerAd();
            return;
        }
        if (NorvarioSDK.SdkType() == IAPTYPE.VIVO)
        {
            VIVOAdsMgr.Instance.HideBannerAd();
            return;
        }
        if (m_MobBannerView != null)
        {
            m_MobBannerView.Hide();
        }
        TTAdsMgr.Instance.HideBannerAd();
        isBannerShow = false;
    }

    void ShowCenterRectBanner()
    {
        if (IsCenterBannerInitOk)
        {
            m_MobRectBanner.Show();
            isCubeBannerShow = true;
        }
    }
    public void ShowCubeAd()
    {
        if (NorvarioSDK.SdkType() == IAPTYPE.OPPO)
        {
            return;
        }
        if (NorvarioSDK.SdkType() == IAPTYPE.VIVO)
        {
            return;
        }
        if (Application.systemLanguage == SystemLanguage.ChineseSimplified)
        {
            if (TTAdsMgr.Instance.IsCubeAdLoadReady())
            {
                TTAdsMgr.Instance.ShowCubeAd();
            }
            else if (Instance.IsCenterBannerInitOk)
            {
                Instance.ShowCenterRectBanner();
            }
        }
        else
        {
            if (Instance.IsCenterBannerInitOk)
            {
                Instance.ShowCenterRectBanner();
            }
            else if (TTAdsMgr.Instance.IsCubeAdLoadReady())
            {
                TTAdsMgr.Instance.ShowCubeAd();
            }
        }
    }

    public void HiddenCenterBanner()
    {
        if (NorvarioSDK.SdkType() == IAPTYPE.OPPO)
        {
            return;
        }
        if (NorvarioSDK.SdkType() == IAPTYPE.VIVO)
        {
            return;
        }
        if (m_MobRectBanner != null)
        {
            m_MobRectBanner.Hide();
            isCubeBannerShow = false;
        }
        TTAdsMgr.Instance.HideCubeAd();
    }

    public void ShowInterstitialAd_WaitTime()
    {
        if (!interstitialOK)
        {
            Debug.Log("----------------插页显示的时间未到---------->" + interWaitTime);
            return;
        }
        handleFailed = null;
        ShowInterAd();
    }
    public void ShowInterstitialAd()
    {
        handleFailed = null;
        ShowInterAd();
    }
    void ShowInterAd()
    {
        Debug.Log("-----------显示插页广告-------------");
        if (NorvarioSDK.SdkType() == IAPTYPE.OPPO)
        {
            if (OPPOAdsMgr.Instance.IsInterstitialLoadReady())
            {
                OPPOAdsMgr.Instance.ShowIntertertalAd();
            }
            return;
        }
        if (NorvarioSDK.SdkType() == IAPTYPE.VIVO)
        {
            if (VIVOAdsMgr.Instance.IsInterstitialLoadReady())
            {
                VIVOAdsMgr.Instance.ShowIntertertalAd();
            }
            return;
        }
        if (Application.systemLanguage == SystemLanguage.ChineseSimplified)
        {
            if (TTAdsMgr.Instance.IsInterstitialLoadReady())
            {
                ShowInterstitialing("穿山甲");
                TTAdsMgr.Instance.ShowIntertertalAd();
            }
            else if (m_MobInterstitial != null && m_MobInterstitial.IsLoaded())
            {
                ShowInterstitialing("Admob");
                m_MobInterstitial.Show();
            }
            else if (Advertisement.IsReady())
            {
                ShowInterstitialing("Unity");
                Advertisement.Show(new ShowOptions() { resultCallback = UnityAdShowResult });
            }
            else if (Vungle.isAdvertAvailable(AdConst.VungleAdIds[0]))
            {
                ShowInterstitialing("Vungle");
                Vungle.playAd(AdConst.VungleAdIds[0]);
            }
            else
            {
                Debug.Log("插页全部未准备好");
                return;
            }
            interstitialOK = false;
            RestInterstitialTime();
            return;
        }
        else
        {
            if (m_MobInterstitial != null && m_MobInterstitial.IsLoaded())
            {
                ShowInterstitialing("Admob");
                m_MobInterstitial.Show();
            }
            else if (TTAdsMgr.Instance.IsInterstitialLoadReady())
            {
                if (Application.systemLanguage == SystemLanguage.Chinese ||
                    Application.systemLanguage == SystemLanguage.ChineseSimplified ||
                    Application.systemLanguage == SystemLanguage.ChineseTraditional)
                {
                    ShowInterstitialing("穿山甲");
                    TTAdsMgr.Instance.ShowIntertertalAd();
                }
                else
                {
                    if (Advertisement.IsReady())
                    {
                        ShowInterstitialing("Unity");
                        Advertisement.Show(new ShowOptions() { resultCallback = UnityAdShowResult });
                    }
                    else if (Vungle.isAdvertAvailable(AdConst.VungleAdIds[0]))
                    {
                        ShowInterstitialing("Vungle");
                        Vungle.playAd(AdConst.VungleAdIds[0]);
                    }
                    else
                    {
                        ShowInterstitialing("穿山甲");
                        TTAdsMgr.Instance.ShowIntertertalAd();
                        return;
                    }
                }
            }
            else
            {
                if (Advertisement.IsReady())
                {
                    ShowInterstitialing("Unity");
                    Advertisement.Show(new ShowOptions() { resultCallback = UnityAdShowResult });
                }
                else if (Vungle.isAdvertAvailable(AdConst.VungleAdIds[0]))
                {
                    ShowInterstitialing("Vungle");
                    Vungle.playAd(AdConst.VungleAdIds[0]);
                }
                else
                {
                    Debug.Log("插页全部未准备好");
                    return;
                }
            }
            interstitialOK = false;
            RestInterstitialTime();
        }
    }

    public bool IsRewardAdOk()
    {
        if (NorvarioSDK.SdkType() == IAPTYPE.OPPO)
        {
            return OPPOAdsMgr.Instance.IsRewardAdLoadReady();
        }
        if (NorvarioSDK.SdkType() == IAPTYPE.VIVO)
        {
            return VIVOAdsMgr.Instance.IsRewardAdLoadReady();
        }
        if (TTAdsMgr.Instance.IsRewardAdLoadReady())
        {
            return true;
        }
        else if (Advertisement.IsReady(AdConst.UnityRewardPlaceId))
        {
            return true;
        }
        else if (Vungle.isAdvertAvailable(AdConst.VungleAdIds[1]))
        {
            return true;
        }
        else if (isLoadAdmobVideoAd && this.m_AdmobRewardAd != null && this.m_AdmobRewardAd.IsLoaded())
        {
            return true;
        }
        return false;
    }
    public void ShowRewardAd(Action<bool> Finished = null)
    {
        handleFinished = Finished;
        handleFailed = null;
        if (NorvarioSDK.SdkType() == IAPTYPE.OPPO)
        {
            if (OPPOAdsMgr.Instance.IsRewardAdLoadReady())
            {
                OPPOAdsMgr.Instance.ShowRewardAd();
            }
            return;
        }
        if (NorvarioSDK.SdkType() == IAPTYPE.VIVO)
        {
            if (VIVOAdsMgr.Instance.IsRewardAdLoadReady())
            {
                VIVOAdsMgr.Instance.ShowRewardAd();
            }
            return;
        }
        if (Application.systemLanguage == SystemLanguage.ChineseSimplified)
        {
            if (TTAdsMgr.Instance.IsRewardAdLoadReady())
            {
                ShowRewardAding("穿山甲");
                TTAdsMgr.Instance.ShowRewardAd();
            }
            else if (Advertisement.IsReady(AdConst.UnityRewardPlaceId))
            {
                ShowRewardAding("UnityAds");
                ShowOptions options = new ShowOptions();
                options.resultCallback = HandleShowResult;
                handleFailed = () => { RewardUnityFailed(); };
                Advertisement.Show(AdConst.UnityRewardPlaceId, options);
            }
            else if (Vungle.isAdvertAvailable(AdConst.VungleAdIds[1]))
            {
                ShowRewardAding("Vungle");
                Vungle.playAd(AdConst.VungleAdIds[1]);
            }
            else if (isLoadAdmobVideoAd && this.m_AdmobRewardAd != null && this.m_AdmobRewardAd.IsLoaded())
            {
                ShowRewardAding("Admob");
                this.m_AdmobRewardAd.Show();
            }
            else
            {
                if (handleFinished != null)
                {
                    handleFinished(false);
                }
            }
            return;
        }
        if (isLoadAdmobVideoAd && this.m_AdmobRewardAd != null && this.m_AdmobRewardAd.IsLoaded())
        {
            ShowRewardAding("Admob");
            this.m_AdmobRewardAd.Show();
        }
        else if (TTAdsMgr.Instance.IsRewardAdLoadReady())
        {
            if (Application.systemLanguage == SystemLanguage.Chinese ||
                Application.systemLanguage == SystemLanguage.ChineseSimplified ||
                Application.systemLanguage == SystemLanguage.ChineseTraditional)
            {
                ShowRewardAding("穿山甲-0");
                TTAdsMgr.Instance.ShowRewardAd();
            }
            else
            {
                if (Advertisement.IsReady(AdConst.UnityRewardPlaceId))
                {
                    ShowRewardAding("UnityAds");
                    ShowOptions options1 = new ShowOptions();
                    options1.resultCallback = HandleShowResult;
                    handleFailed = () => { RewardUnityFailed(); };
                    Advertisement.Show(AdConst.UnityRewardPlaceId, options1);
                }
                else if (Vungle.isAdvertAvailable(AdConst.VungleAdIds[1]))
                {
                    ShowRewardAding("Vungle");
                    Vungle.playAd(AdConst.VungleAdIds[1]);
                }
                else
                {
                    ShowRewardAding("穿山甲-1");
                    TTAdsMgr.Instance.ShowRewardAd();
                }
            }
        }
        else if (Advertisement.IsReady(AdConst.UnityRewardPlaceId))
        {
            ShowRewardAding("UnityAds");
            ShowOptions options1 = new ShowOptions();
            options1.resultCallback = HandleShowResult;
            handleFailed = () => { RewardUnityFailed(); };
            Advertisement.Show(AdConst.UnityRewardPlaceId, options1);
        }
        else if (Vungle.isAdvertAvailable(AdConst.VungleAdIds[1]))
        {
            ShowRewardAding("Vungle");
            Vungle.playAd(AdConst.VungleAdIds[1]);
        }
        else 
        {
            if (handleFinished != null)
            {
                handleFinished(false);
            }
        }
    }

    /// <summary>最终调用插页
    /// 
    /// </summary>
    public void ShowRewardAd2()
    {
        if (NorvarioSDK.SdkType() == IAPTYPE.OPPO)
        {
            if (OPPOAdsMgr.Instance.IsRewardAdLoadReady())
            {
                OPPOAdsMgr.Instance.ShowRewardAd();
            }
            return;
        }
        if (NorvarioSDK.SdkType() == IAPTYPE.VIVO)
        {
            if (VIVOAdsMgr.Instance.IsRewardAdLoadReady())
            {
                VIVOAdsMgr.Instance.ShowRewardAd();
            }
            return;
        }
        if (Application.systemLanguage == SystemLanguage.ChineseSimplified)
        {
            if (TTAdsMgr.Instance.IsRewardAdLoadReady())
            {
                ShowRewardAding("穿山甲");
                TTAdsMgr.Instance.ShowRewardAd();
            }
            else if (Advertisement.IsReady(AdConst.UnityRewardPlaceId))
            {
                ShowRewardAding("UnityAds");
                ShowOptions options = new ShowOptions();
                options.resultCallback = HandleShowResult;
                handleFailed = () => { RewardUnityFailed(); };
                Advertisement.Show(AdConst.UnityRewardPlaceId, options);
            }
            else if (Vungle.isAdvertAvailable(AdConst.VungleAdIds[1]))
            {
                ShowRewardAding("Vungle");
                Vungle.playAd(AdConst.VungleAdIds[1]);
            }
            else if (isLoadAdmobVideoAd && this.m_AdmobRewardAd != null && this.m_AdmobRewardAd.IsLoaded())
            {
                ShowRewardAding("Admob");
                this.m_AdmobRewardAd.Show();
            }
            else
            {
                ShowInterstitialAd();
            }
            return;
        }
        if (isLoadAdmobVideoAd && this.m_AdmobRewardAd != null && this.m_AdmobRewardAd.IsLoaded())
        {
            ShowRewardAding("Admob");
            this.m_AdmobRewardAd.Show();
        }
        else if (TTAdsMgr.Instance.IsRewardAdLoadReady())
        {
            if (Application.systemLanguage == SystemLanguage.Chinese ||
                    Application.systemLanguage == SystemLanguage.ChineseSimplified ||
                    Application.systemLanguage == SystemLanguage.ChineseTraditional)
            {
                ShowRewardAding("穿山甲0-0");
                TTAdsMgr.Instance.ShowRewardAd();
            }
            else
            {
                if (Advertisement.IsReady(AdConst.UnityRewardPlaceId))
                {
                    ShowRewardAding("UnityAds");
                    ShowOptions options1 = new ShowOptions();
                    options1.resultCallback = HandleShowResult;
                    handleFailed = () => { RewardUnityFailed(); };
                    Advertisement.Show(AdConst.UnityRewardPlaceId, options1);
                }
                else if (Vungle.isAdvertAvailable(AdConst.VungleAdIds[1]))
                {
                    ShowRewardAding("Vungle");
                    Vungle.playAd(AdConst.VungleAdIds[1]);
                }
                else
                {
                    ShowRewardAding("穿山甲1-1");
                    TTAdsMgr.Instance.ShowRewardAd();
                }
            }
        }
        else if (Advertisement.IsReady(AdConst.UnityRewardPlaceId))
        {
            ShowRewardAding("UnityAds");
            ShowOptions options1 = new ShowOptions();
            options1.resultCallback = HandleShowResult;
            handleFailed = () => { RewardUnityFailed(); };
            Advertisement.Show(AdConst.UnityRewardPlaceId, options1);
        }
        else if (Vungle.isAdvertAvailable(AdConst.VungleAdIds[1]))
        {
            ShowRewardAding("Vungle");
            Vungle.playAd(AdConst.VungleAdIds[1]);
        }
        else
        {
            ShowInterstitialAd();
        }
    }

    bool RewardUnityFailed()
    {
        if (Vungle.isAdvertAvailable(AdConst.VungleAdIds[1]))
        {
            ShowRewardAding("Vungle");
            Vungle.playAd(AdConst.VungleAdIds[1]);
            return true;
        }
        CloseRewardAd();
        if (handleFinished != null)
        {
            handleFinished(false);
        }
        handleFinished = null;
        return false;
    }

    void HandleShowResult(ShowResult result)
    {
        CloseRewardAd();
        switch (result)
        {
            case ShowResult.Finished:
                {
                    //视频广告播放可领取奖励的情况
                    if (handleFinished != null)
                    {
                        handleFinished(true);
                    }
                    handleFinished = null;
                    break;
                }
            case ShowResult.Skipped:
                {
                    break;
                }
            case ShowResult.Failed:
                {
                    if (handleFailed != null)
                    {
                        handleFailed();
                    }
                    handleFailed = null;
                    break;
                }
        }
    }
    void UnityAdShowResult(ShowResult result)
    {
        CloseInterstitial();
    }
    public void OnMobInterLoaded(object sender, EventArgs args)
    {
        Debug.Log("admob插页加载成功");
    }
    //关闭广告需要重新请求一个
    public void OnMobInterClosed(object sender, EventArgs args)
    {
        Debug.Log("admob插页关闭");
        callbackQueue.Enqueue(delegate
        {
            CoroutineManager.Instance.DelayStart(10, delegate
                {
                    LoadAdmobInter();
                });
            CloseInterstitial();
        });

    }
    public void OnMobInterFailed(object sender, EventArgs args)
    {
        Debug.Log("admob插页加载失败");
        callbackQueue.Enqueue(delegate
        {
            CoroutineManager.Instance.DelayStart(20, delegate
            {
                LoadAdmobInter();
            });
        });
    }
    public void OnMobRectBannerLoaded(object sender, EventArgs args)
    {
        Debug.Log("admob方形banner加载成功");
        m_MobRectLoaded = true;
        IsCenterBannerInitOk = true;
        if (!isCubeBannerShow)
        {
            m_MobRectBanner.Hide();
        }
        else
        {
            m_MobRectBanner.Show();
        }
    }
    public void OnMobRectBannerFailedToLoad(object sender, EventArgs args)
    {
        callbackQueue.Enqueue(delegate
        {
            CoroutineManager.Instance.DelayStart(30, delegate
            {
                m_MobRectBanner.LoadAd(CreateAdRequest());
            });
        });
        IsCenterBannerInitOk = false;
        Debug.Log("admob方形banner加载失败");
    }

    public void OnMobBannerLoaded(object sender, EventArgs args)
    {
        IsBottomBannerInitOk = true;
        if (!isBannerShow)
        {
            m_MobBannerView.Hide();
        }
        else
        {
            m_MobBannerView.Show();
        }
        Debug.Log("admob  普通banner加载成功");
    }
    public void OnMobBannerFailedToLoad(object sender, EventArgs args)
    {
        IsBottomBannerInitOk = false;
        callbackQueue.Enqueue(delegate
        {
            CoroutineManager.Instance.DelayStart(31, delegate
            {
                m_MobBannerView.LoadAd(CreateAdRequest());
            });
        });
        Debug.Log("admob 普通banner加载失败");
    }
    public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
        isLoadAdmobVideoAd = true;
    }

    public void HandleMobRewardClosed(object sender, EventArgs args)
    {
        Debug.Log("=============admob 激励 关闭=================");
        isLoadAdmobVideoAd = false;
        callbackQueue.Enqueue(delegate
        {
            CoroutineManager.Instance.DelayStart(10, delegate
            {
                RequestRewardBasedVideo();
            });
            CloseRewardAd();
        });
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        Debug.Log("=============admob 激励 加载失败=================");
        isLoadAdmobVideoAd = false;
        callbackQueue.Enqueue(delegate
        {
            CoroutineManager.Instance.DelayStart(20, delegate
            {
                //加载失败请求一下
                RequestRewardBasedVideo();
            });
        });
    }

    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        Debug.Log("=============admob 激励 奖励=================");
        callbackQueue.Enqueue(delegate
        {
            Debug.Log("rewarded");
            isLoadAdmobVideoAd = false;
            if (handleFinished != null)
            {
                handleFinished(true);
            }
            handleFinished = null;
            CoroutineManager.Instance.DelayStart(10, delegate
            {
                RequestRewardBasedVideo();
            });
            CloseRewardAd();
        });
    }
    #endregion
    #region vungle
    public void onVungleInitializeEvent()
    {
        Vungle.loadAd(AdConst.VungleAdIds[0]);
        Vungle.loadAd(AdConst.VungleAdIds[1]);
        Debug.Log("----------------Vungle 广告初始化成功!");
    }
    /**完成视频广告后关闭广告   
     */
    public void onVungleInterFinishedEvent(string placeId, AdFinishedEventArgs arg)
    {
        Debug.Log(placeId + " onVungleInterFinishedEvent event received." +
            "IsCompletedView:" + arg.IsCompletedView + "TimeWatched:" + arg.TimeWatched + "WasCallToActionClicked:" + arg.WasCallToActionClicked);
        if (placeId == AdConst.VungleAdIds[0]) //插页
        {
            CloseInterstitial();
        }
        else //奖励
        {
            //视频广告播放完整才可领取奖励
            if (handleFinished != null)
            {
                handleFinished(arg.IsCompletedView);
            }
            CloseRewardAd();
        }
        callbackQueue.Enqueue(delegate
        {
            Vungle.loadAd(placeId);
        });
        handleFinished = null;
    }

    public void OnTTAdRewarded(bool isSuc)
    {
        if (isSuc)
        {
            Debug.Log("============穿山甲 奖励回调====================true");
        }
        else
        {
            Debug.Log("============穿山甲 奖励回调====================false");
        }

        if (handleFinished != null)
        {
            handleFinished(isSuc);
        }
        handleFinished = null;
        CloseRewardAd();
    }

    private void OnGDTInterestitialClose()
    {
        CloseInterstitial();
    }

    void ShowInterstitialing(string str)
    {
        Debug.Log("--------Timescale=0-------------显示插页广告------>"+str);
        Time.timeScale = 0;
        AdManager.Instance.m_IsInterstitial = true;
    }

    void CloseInterstitial()
    {
        Debug.Log("---------Timescale=1------------关闭插页广告-----------------");
        Time.timeScale = 1;
        AdManager.Instance.m_IsInterstitial = false;
    }

    void ShowRewardAding(string str)
    {
        Debug.Log("---------------------播放视频广告---->" + str);
        AdManager.Instance.m_IsRewardRing = true;
    }

    void CloseRewardAd()
    {
        AdManager.Instance.m_IsRewardRing = false;
    }
    #endregion
}
