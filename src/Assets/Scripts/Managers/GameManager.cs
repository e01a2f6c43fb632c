/*
 * Starts the game and moves between the start screen and missions. Awake registers the singleton,
 * sets frame and loading options, and starts async loads for every AssetBundleNames value. A
 * coroutine waits until none are pending; then Init builds the UI root, starts the other managers
 * in a fixed order and opens the logo screen. Other methods switch missions and windows.
 * OnApplicationPause may freeze time when the app pauses and open the pause window when it
 * resumes, unless a start, result, pause or already-bought tip window is showing.
 */
using UnityEngine;
using System.Collections;

public class GameManager : MonoBehaviour 
{
    [System.Serializable]
    public class AdInfo
    {
        public long time;//开关间隔时间
        public bool showInters = true;//插屏总开关
        public string chinaView = string.Empty;//信息流
        public string moregame = string.Empty;//退出互推
    }

    public static GameManager Instance { get; private set; } 

    /// <summary>
    /// Number of MissionName values, used as the cap when returning to the start screen.
    /// </summary>
    private int m_MissionCount = System.Enum.GetValues(typeof(MissionName)).Length;
    private int BackMission;

    private void Awake()
    {
        // Must be set before any manager's Instance getter runs, because those getters add
        // components to this object.
        Instance = this;

        //设置FPS
        Application.targetFrameRate = 30;
        Application.backgroundLoadingPriority = ThreadPriority.High;
        Application.runInBackground = true;


        AssetBundleManager.Instance.Init();

        // The cast to int[] requires AssetBundleNames to use int as its underlying type.
        int[] Names = (int[])System.Enum.GetValues(typeof(AssetBundleNames));
        for (int i = 0; i < Names.Length; ++i)
        {
            AssetBundleManager.Instance.LoadAssetBundleAsync((AssetBundleNames)Names[i]);
        }

        // Init waits for this coroutine, because a bundle only counts as loaded after
        // AssetBundleManager.Update moves its finished request on a later frame.
        StartCoroutine(WaitForLoadAllAssetBundles());
    }

    public void Init()
    {
        // 初始化数据
        PlayerPrefs.SetInt(MissionName.Mission1.ToString(), 1);

        // 初始化相关处理器
        Instantiate(AssetBundleManager.Instance.LoadAsset<GameObject>(AssetBundleNames.prefabs, "UIRoot")).GetComponent<UIRoot>().Init();
        // Every bundle is loaded by this point, so the gamedatas reads in LanguageManager and
        // GameDataManager find their bundle.
        WindowManager.Instance.Init();
        MissionManager.Instance.Init();
        SoundManager.Instance.Init();
        LanguageManager.Instance.Init();
        GameDataManager.Init();

        //加载logo界面
        LogoTransition LogoPanel = LogoTransition.OpenLogoTransition();
        LogoPanel.IsGoStartWindow = true; //去开始界面

        if (StartTalkingData.Instance != null)
        {
            StartTalkingData.Instance.Init();
        }
    }

    private void QuitBackInfo(AdInfo info)
    {
     
    }

    private void ServerBackInfo(AdInfo info)
    {
        GameDataManager.ServerBackInfo = true;
        GameDataManager.IsShowAd = true;
    }

    private IEnumerator WaitForLoadAllAssetBundles()
    {
        // Checks once per frame until the request table is empty.
        while (AssetBundleManager.Instance.IsLoadAseetBundle)
        {
            yield return 0;
        }

        Init();
    }

    public void StartMission(MissionName MissionIndex)
    {
        //关闭开始场景
        WindowManager.Instance.CloseWindow(WindowName.Window_Start);
        //打开关卡界面
        MissionManager.Instance.OpenMission(MissionIndex);
        //打开背包界面
        WindowManager.Instance.OpenWindow<Window_Bag>(WindowName.Window_Bag);
        // For Mission1 the bag's item-button tip is hidden. For any other mission the tip is shown
        // and the network check flag on the SDK singleton is turned on.
        if (MissionIndex == MissionName.Mission1)
        {
            //关闭道具按钮提示
            Window_Bag Window = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);
            Window.Btn_CloseBtnTip();
        }
        else
        {
            Window_Bag Window = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);
            Window.Btn_OpenBtnTip();
            //打开网络检测
            NorvarioSDK.Instance.StartNetWorkCheck = true;
        }
    }

    public void GoNext()
    {
        // The next mission is the current MissionName value plus one.
        MissionName TmpIndex = MissionManager.Instance.m_MissionNow.m_MissionName + 1;
        MissionManager.Instance.OpenMission(TmpIndex);
    }

    public void BackToStart()
    {
        BackMission = (int)MissionManager.Instance.m_MissionNow.m_MissionName;
        // Caps the index at the mission count. For example, with 10 missions any value of 10 or
        // more is passed on as 10.
        if (BackMission >= m_MissionCount)
        {
            BackMission = m_MissionCount;
        }
        //关闭当前关卡
        MissionManager.Instance.CloseMissionNow();
        //关闭背包界面
        WindowManager.Instance.CloseWindow(WindowName.Window_Bag);
        //打开开始场景
        WindowManager.Instance.OpenWindow<Window_Start>(WindowName.Window_Start).RefreshMissionInfo(BackMission);

    }

    private void OnApplicationPause(bool value)
    {
        if (value)
        {
            // On pause, nothing happens while any of these four windows is active.
            Window_Start StartWindow = WindowManager.Instance.GetWindow<Window_Start>(WindowName.Window_Start);
            if (null != StartWindow && StartWindow.gameObject.activeInHierarchy)
                return;

            Window_Result ResultWindow = WindowManager.Instance.GetWindow<Window_Result>(WindowName.Window_Result);
            if (null != ResultWindow && ResultWindow.gameObject.activeInHierarchy)
                return;

            Window_Pause PauseWindow = WindowManager.Instance.GetWindow<Window_Pause>(WindowName.Window_Pause);
            if (null != PauseWindow && PauseWindow.gameObject.activeInHierarchy)
                return;

            Window_AlreadyBuyTip BuyTipWindow = WindowManager.Instance.GetWindow<Window_AlreadyBuyTip>(WindowName.Window_AlreadyBuyTip);
            if (null != BuyTipWindow && BuyTipWindow.gameObject.activeInHierarchy)
                return;

            // With no AdManager instance, time is not frozen. In a mission, when one of the two
            // GameDataManager flags checked below is set, time is frozen even if CanShowPause
            // would refuse.
            if (AdManager.Instance != null)
            {
                if (GameDataManager.IsOppo || GameDataManager.IsVivo)
                {
                    if (GameDataManager.IsInGame)
                    {
                        GameDataManager.GamePause(0);
                        return;
                    }
                }

                if (AdManager.Instance.CanShowPause())
                {
                    GameDataManager.GamePause(0);
                }
            }
        }
        else
        {
            // On resume, the same four windows block the pause window. Otherwise it opens under
            // the same flag and CanShowPause conditions as in the pause branch.
            Window_Start StartWindow = WindowManager.Instance.GetWindow<Window_Start>(WindowName.Window_Start);
            if (null != StartWindow && StartWindow.gameObject.activeInHierarchy)
                return;

            Window_Result ResultWindow = WindowManager.Instance.GetWindow<Window_Result>(WindowName.Window_Result);
            if (null != ResultWindow && ResultWindow.gameObject.activeInHierarchy)
                return;

            Window_Pause PauseWindow = WindowManager.Instance.GetWindow<Window_Pause>(WindowName.Window_Pause);
            if (null != PauseWindow && PauseWindow.gameObject.activeInHierarchy)
                return;

            Window_AlreadyBuyTip BuyTipWindow = WindowManager.Instance.GetWindow<Window_AlreadyBuyTip>(WindowName.Window_AlreadyBuyTip);
            if (null != BuyTipWindow && BuyTipWindow.gameObject.activeInHierarchy)
                return;

            if (AdManager.Instance != null)
            {
                if (GameDataManager.IsOppo || GameDataManager.IsVivo)
                {
                    if (GameDataManager.IsInGame)
                    {
                        WindowManager.Instance.OpenWindow<Window_Pause>(WindowName.Window_Pause);
                        return;
                    }
                }

                if (AdManager.Instance.CanShowPause())
                {
                    WindowManager.Instance.OpenWindow<Window_Pause>(WindowName.Window_Pause);
                }
            }
        }
    }

    private void Update()
    {
        // Escape, which Unity also reports for the Android back button, passes exit handling to
        // the SDK singleton.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            NorvarioSDK.Instance.OnExit();
        }
    }
}
