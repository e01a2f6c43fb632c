/*
 * Win/lose result window, plus the panel shown after every level is cleared. The static entry
 * points Succ, Fail and PassAll open it through WindowManager and call Success, Failed/WhichFail
 * or PassAllLevel on it. They then adjust ads by GameDataManager flags and report the 1-based
 * level number through TDGAMission. WhichFail keeps one failure animation visible at a time and
 * remembers its index in ClickFail for Btn_Collect. Screen-aspect layout is applied in Init and
 * again in SetBackButtonScale.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// 胜利与失败界面容器
/// </summary>
public class Window_Result : WindowBase
{
    /// <summary>
    /// Number of MissionName enum values, filled in Init.
    /// </summary>
    int m_MissionCount;

    /// <summary>
    /// 下一关按钮
    /// </summary>
    public GameObject m_NextGo;
    /// <summary>
    /// 下一关图片
    /// </summary>
    public Image m_NextLevelText;
    /// <summary>
    /// Indexed by GameDataManager.Language - 1 in Open, so language 1 uses element 0, and each
    /// language value in use needs an element.
    /// </summary>
    public Sprite[] NextLevelSprites;
    public Image NextClickEffect;
    /// <summary>
    /// 成功与失败状态切换 0:胜利 1:失败
    /// </summary>
    public GameObject[] m_ResultGos;
    public RectTransform SuccessImage;
    public RectTransform FailImage;

    public override void Init(WindowName Name)
    {
        base.Init(Name);
        m_MissionCount = System.Enum.GetValues(typeof(MissionName)).Length;
        // Zero-duration DOTween calls set position and scale without animating. An aspect of 2 or
        // more places both images at y -85 at full scale; anything lower keeps them at the anchor
        // origin scaled to 0.8.
        if (GameDataManager.ScreenAspect >= 2)
        {
            SuccessImage.DOAnchorPos(new Vector2(0,-85), 0);
            FailImage.DOAnchorPos(new Vector2(0, -85), 0);
            SuccessImage.DOScale(new Vector3(1, 1, 1), 0);
            FailImage.DOScale(new Vector3(1, 1, 1), 0);
        }
        else
        {
            SuccessImage.DOAnchorPos(new Vector2(0, 0), 0);
            FailImage.DOAnchorPos(new Vector2(0, 0), 0);
            SuccessImage.DOScale(new Vector3(0.8f, 0.8f, 1), 0);
            FailImage.DOScale(new Vector3(0.8f, 0.8f, 1), 0);
        }
    }

    public override void Open()
    {
        base.Open();
        // With raycastTarget off, the loading background no longer receives pointer raycasts while
        // the result is shown.
        UIRoot.Instance.m_LoadingBg.raycastTarget = false;
        ProgressText.text = LanguageManager.Instance.GetText("168");
        MoreText.text = LanguageManager.Instance.GetText("169");
        m_NextLevelText.sprite = NextLevelSprites[GameDataManager.Language - 1];
        m_NextLevelText.SetNativeSize();
    }

    public override void Close()
    {
        base.Close();
        // WhichFail enables NewImage for a first-time failure index, and it is hidden again here
        // on close.
        NewImage.enabled = false;
    }

    /// <summary>
    /// 胜利通关
    /// </summary>
    public void Success()
    {
        // The enum value is zero-based. For enum 4 the level is 5; if 5 exceeds the stored
        // GameDataManager.Mission it becomes the new record, and NextLevel 6 goes to
        // StartTalkingData, skipped when its instance is null.
        int NowMission = (int)MissionManager.Instance.m_MissionNow.m_MissionName + 1;
        if (NowMission > GameDataManager.Mission)
        {
            GameDataManager.Mission = NowMission;
            int NextLevel = (int)MissionManager.Instance.m_MissionNow.m_MissionName + 2;
            if (StartTalkingData.Instance != null)
            {
                StartTalkingData.Instance.SetLevel(NextLevel);
            }
            Debug.Log("升级   " + NextLevel);
        }

        PassLevelPanel.SetActive(false);
        m_ResultGos[0].SetActive(true);
        m_ResultGos[1].SetActive(false);
        m_NextGo.SetActive(true);

        SoundManager.Instance.PlayEffect(SoundName.effect_success);

        // The click hint on the next button appears only after the first level, enum value 0.
        if ((int)MissionManager.Instance.m_MissionNow.m_MissionName + 1 == 1)
        {
            NextClickEffect.Visiable();
        }
        else
        {
            NextClickEffect.InVisiable();
        }

    }

    /// <summary>
    /// 失败
    /// </summary>
    public void Failed()
    {
        m_ResultGos[1].SetActive(true);
        m_ResultGos[0].SetActive(false);
        // The all-clear panel is hidden so only the failure content shows.
        PassLevelPanel.SetActive(false);
        SoundManager.Instance.PlayEffect(SoundName.effect_failed);
    }

    #region/*-------------------------------按钮-------------------------------*/

    /// <summary>
    /// 重新开始关卡
    /// </summary>
    public void Btn_Restart()
    {
        SoundManager.Instance.PlayEffect(SoundName.effect_button);
        this.Close();
        // Reloads the same MissionName after closing and then calls GamePause(1, true).
        GameManager.Instance.StartMission(MissionManager.Instance.m_MissionNow.m_MissionName);
        GameDataManager.GamePause(1, true);
    }

    /// <summary>
    /// 开始下一关
    /// </summary>
    public void Btn_Next()
    {
        SoundManager.Instance.PlayEffect(SoundName.effect_button);
        this.Close();
        // The next level is the current enum value plus one, cast back, so MissionName 2 leads to
        // MissionName 3.
        int NextIndex = (int)MissionManager.Instance.m_MissionNow.m_MissionName + 1;
        GameManager.Instance.StartMission((MissionName)NextIndex);
    }


    /// <summary>
    /// 选关界面
    /// </summary>
    public void Btn_Other()
    {
        SoundManager.Instance.PlayEffect(SoundName.effect_button);
        // Goes back to the start screen before closing, the reverse of the order used by
        // Btn_Restart and Btn_Next.
        GameManager.Instance.BackToStart();
        this.Close();
    }
    #endregion  /*----------------------------------------------------------*/



    #region 最后一关界面
    public GameObject PassLevelPanel;
    /// <summary>
    /// Failure animations, indexed by the FailIndex passed to WhichFail.
    /// </summary>
    public GameObject[] m_FailAnim;
    public Image NewImage;
    public Text ProgressText;
    public Text MoreText;
    public Text MoreGameText;
    public Text[] OtherGameText;
    public Image MoreGameImage;
    public Sprite[] MoreGameSprites;
    public GameObject MoreGamePanel;
    public RectTransform BackButton;
    public GameObject BtnTapTap;
    public void PassAllLevel()
    {
        // The more-games image depends on GameDataManager flags: element 0 for Google or iOS,
        // element 1 for the next two flags checked (the first also hides BtnTapTap). Under any
        // other flag the sprite is left unchanged.
        if (GameDataManager.IsGoogle || GameDataManager.IsIOS)
        {
            MoreGameImage.sprite = MoreGameSprites[0];
            MoreGameImage.SetNativeSize();
        }
        else if (GameDataManager.Is3839)
        {
            BtnTapTap.SetActive(false);
            MoreGameImage.sprite = MoreGameSprites[1];
            MoreGameImage.SetNativeSize();
        }
        else if (GameDataManager.IsTapTap)
        {
            MoreGameImage.sprite = MoreGameSprites[1];
            MoreGameImage.SetNativeSize();
        }
        SetBackButtonScale();
        PassLevelPanel.SetActive(true);
        SoundManager.Instance.PlayEffect(SoundName.effect_success);
        // The "PassAllLevel" setting is saved only the first time this panel is reached.
        if (!GameDataManager.GetSetttingData("PassAllLevel", false))
        {
            GameDataManager.SaveSetting("PassAllLevel", "1");
        }
    }

    /// <summary>
    /// Index of the failure animation currently shown, or -1 before WhichFail first runs. Close
    /// does not reset it, so the next failure hides the animation left from the previous one.
    /// </summary>
    private int m_Before = -1;
    /// <summary>
    /// Last FailIndex, handed to Window_Collect by Btn_Collect; -1 until a failure is recorded.
    /// </summary>
    private int ClickFail = -1;
    private void SetBackButtonScale()
    {
        // Same aspect rule as Init: 2 or more gives full scale at (30, -30), otherwise scale 0.8
        // at (30, -5).
        if ((GameDataManager.ScreenAspect >= 2))
        {
            BackButton.DOScale(new Vector3(1, 1, 1), 0);
            BackButton.DOAnchorPos(new Vector2(30, -30), 0);
        }
        else
        {
            BackButton.DOScale(new Vector3(0.8f, 0.8f, 0.8f), 0);
            BackButton.DOAnchorPos(new Vector2(30, -5), 0);
        }
    }
    #endregion
    public void Btn_Collect()
    {
        NewImage.enabled = false;
        // Clears the new-item marker, then opens the collection window with the last failure
        // index.
        WindowManager.Instance.OpenWindow <Window_Collect> (WindowName.Window_Collect).Btn_UnLockClick(ClickFail);
    }
    //点赞
    public void Btn_Like()
    {
        SoundManager.Instance.PlayEffect(SoundName.effect_button);
        // The target page depends on GameDataManager flags checked in order, with AppConst.LikeUrl
        // when none of them is set.
        if (GameDataManager.Is3839)
        {
            Application.OpenURL("https://www.3839.com/a/100001.htm");

        }
        else if (GameDataManager.IsTapTap)
        {
            Application.OpenURL(AppConst.LikeTapUrl);
        }
        else if (GameDataManager.IsMaoZhua)
        {
            Application.OpenURL("http://www.studio.example");
        }else if (GameDataManager.Is360GameHall)
        {
            Application.OpenURL("http://www.studio.example");
        }
        else
        {
            Application.OpenURL(AppConst.LikeUrl);
        }
    }

    //显示游戏列表
    public void Btn_MoreGame()
    {
        SoundManager.Instance.PlayEffect(SoundName.effect_button);
        // Three flags open an external page. Every other case fills the panel text from language
        // entries 144 and 183 to 185 and shows MoreGamePanel.
        if (GameDataManager.Is3839)
        {
            Application.OpenURL("https://www.3839.com/cp/10000001.html");

        }else if (GameDataManager.IsMaoZhua)
        {
            Application.OpenURL("http://www.studio.example");
        }else if (GameDataManager.Is360GameHall)
        {
            Application.OpenURL("http://www.studio.example");
        }
        else
        {
            MoreGameText.text = LanguageManager.Instance.GetText("144");
            OtherGameText[0].text = LanguageManager.Instance.GetText("183");
            OtherGameText[1].text = LanguageManager.Instance.GetText("184");
            OtherGameText[2].text = LanguageManager.Instance.GetText("185");
            MoreGamePanel.SetActive(true);
        }
    }

    public void Btn_OtherGame(int index)
    {
        SoundManager.Instance.PlayEffect(SoundName.effect_button);
        // Index 1 to 3 picks one of three pages under the iOS, Google or third flag checked. Any
        // other index, or none of these flags, does nothing.
        if (GameDataManager.IsIOS)
        {
            if (index == 1)
            {
                Application.OpenURL("https://itunes.apple.com/app/id1000000001");
            }
            else if (index == 2)
            {
                Application.OpenURL("https://itunes.apple.com/app/id1000000002");
            }
            else if (index == 3)
            {
                Application.OpenURL("https://itunes.apple.com/app/id1000000003");
            }
        }
        else if (GameDataManager.IsGoogle)
        {
            if (index == 1)
            {
                Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.game1");
            }
            else if (index == 2)
            {
                Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.game2");
            }
            else if (index == 3)
            {
                Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.game3");
            }
        }
        else if (GameDataManager.IsTapTap)
        {
            if (index == 1)
            {
                Application.OpenURL("https://www.taptap.com/app/100001");
            }
            else if (index == 2)
            {
                Application.OpenURL("https://www.taptap.com/app/100002");
            }
            else if (index == 3)
            {
                Application.OpenURL("https://www.taptap.com/app/100003");
            }
        }
    }

    public void Btn_Taptap()
    {
        SoundManager.Instance.PlayEffect(SoundName.effect_button);
        Application.OpenURL("https://www.taptap.com/developer/10001");
    }

    public void Btn_Weibo()
    {
        SoundManager.Instance.PlayEffect(SoundName.effect_button);
        Application.OpenURL("https://weibo.com/1000000001/");
    }
    /// <summary>
    /// Shows the failed state only: no failure animation, ad change or reporting.
    /// </summary>
    public static void Fail()
    {
        WindowManager.Instance.OpenWindow<Window_Result>(WindowName.Window_Result).Failed();
    }
    /// <summary>
    /// Shows the failed state and then the animation for FailIndex. Ads are handled under the same
    /// flags as Succ, and the failure is reported with the level number and FailIndex.
    /// </summary>
    public static void Fail(int FailIndex)
    {
        WindowManager.Instance.OpenWindow<Window_Result>(WindowName.Window_Result).Failed();
        WindowManager.Instance.GetWindow<Window_Result>(WindowName.Window_Result).WhichFail(FailIndex);
        if (!GameDataManager.IsWhiteBag)
        {
            AdManager.Instance.HideBannerAd();
        }
        if (GameDataManager.IsOppo || GameDataManager.IsVivo)
        {
            AdManager.Instance.ShowInterstitialAd(false);
        }
        int NowMission = (int)MissionManager.Instance.m_MissionNow.m_MissionName + 1;
        TDGAMission.OnFailed("关卡" + NowMission, "失败FailIndex " + FailIndex);
    }
    public static void Succ()
    {
        WindowManager.Instance.OpenWindow<Window_Result>(WindowName.Window_Result).Success();
        if (!GameDataManager.IsWhiteBag)
        {
            AdManager.Instance.HideBannerAd();
        }
        if (GameDataManager.IsOppo || GameDataManager.IsVivo)
        {
            AdManager.Instance.ShowInterstitialAd(false);
        }
        int NowMission = (int)MissionManager.Instance.m_MissionNow.m_MissionName + 1;
        TDGAMission.OnCompleted("关卡" + NowMission);
    }
    public static void PassAll()
    {
        WindowManager.Instance.OpenWindow<Window_Result>(WindowName.Window_Result).PassAllLevel();
        // Unlike Succ and Fail, the banner is hidden without checking IsWhiteBag, and no
        // interstitial is shown.
        AdManager.Instance.HideBannerAd();
        int NowMission = (int)MissionManager.Instance.m_MissionNow.m_MissionName + 1;
        TDGAMission.OnCompleted("关卡" + NowMission);
    }

    public void WhichFail(int FailIndex)
    {
        // When m_Before is -1 there is nothing to hide; otherwise the previous animation is
        // switched off first. With FailIndex 2 after 0, element 0 goes off and element 2 comes on;
        // the same index twice stays on.
        if (m_Before<0)
        {
            m_FailAnim[FailIndex].SetActive(true);
            m_Before = FailIndex;
            ClickFail = FailIndex;
        }
        else
        {
            m_FailAnim[m_Before].SetActive(false);
            m_FailAnim[FailIndex].SetActive(true);
            m_Before = FailIndex;
            ClickFail = FailIndex;
        }

        // The first time a FailIndex is seen, its "Collect" + index setting is saved and the
        // new-item marker is shown; later repeats leave the marker alone.
        if (!GameDataManager.GetSetttingData("Collect" + FailIndex, false))
        {
            GameDataManager.SaveSetting("Collect" + FailIndex, "1");
            NewImage.enabled = true;
        }
    }
}
