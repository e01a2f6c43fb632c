/*
 * Runs the in-game tip viewer for the current mission. Open pauses the game, works out the mission
 * number and lets ShowTyep choose one of three child panels: tip browser, first-unlock offer or no
 * tips. The browser pages through nowMisAreadyBuyTipIDs, with nowIndex marking the tip on screen
 * and the previous/next buttons toggled to match. Paging past the end, or accepting the offer,
 * unlocks the next pending tip from CheckBuy. That unlock is free when BuyAllTips or IsWhiteBag is
 * set; otherwise it follows a successful reward ad. Close resumes the game and clears the paging
 * state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Window_AlreadyBuyTip : WindowBase
{
    public Image m_TipImage;
    public RectTransform m_TipImageConent;
    public Image m_BtnPreImage;
    public Image m_BtnNextImage;
    public Image m_MaskImage;
    public Text m_titleText;


    private GameObject tipPanel;
    private GameObject firstBuyPanel;
    public Text firstBuyPanelYes;
    public Text firstBuyPanelNo;
    public Text NoBuyPanelYes;
    public Text m_firstBuyText;
    private GameObject noTipPanel;
    public Image m_videoImage; //看视频image

    public GameObject BtnShopFirstPanel;
    public GameObject BtnShopNextPanel;
    public Text BtnShopTextFirst;
    public Text BtnShopTextNext;

    private AspectRatioFitter m_AspectRatioFitter;

    private void Awake()
    {
        RectTransform tran = (RectTransform)transform;
        initPos = tran.anchoredPosition;
        initPos.y += 50;

        // Each lookup uses the child's exact name; Find returns null for a missing child, so
        // .gameObject would throw here.
        tipPanel = transform.Find("TipsPanel").gameObject;
        firstBuyPanel = transform.Find("FirstBuyPanel").gameObject;
        noTipPanel = transform.Find("NoBuyPanel").gameObject;

        // All panels start hidden, so every visible state afterwards comes from ShowTyep.
        tipPanel.SetActive(false);
        firstBuyPanel.SetActive(false);
        noTipPanel.SetActive(false);

        // ShowImage updates this fitter for each sprite so the tip picture keeps its proportions.
        m_AspectRatioFitter = m_TipImage.gameObject.GetComponent<AspectRatioFitter>();
    }

    /// <summary>
    /// Index into nowMisAreadyBuyTipIDs of the tip on screen. OnBtnNextTouch briefly lets it equal
    /// Count to request an unlock.
    /// </summary>
    private int nowIndex;//当前显示到那张
    private int infoCount;
    /// <summary>
    /// EnterTip sorts this list, but tips unlocked while the window is open are appended at the end
    /// without re-sorting.
    /// </summary>
    List<string> nowMisAreadyBuyTipIDs = new List<string>();

    public override void Init(WindowName Name)
    {
        base.Init(Name);
    }

    private Vector2 initPos;

    private int m_MissionId;

    public override void Open()
    {
        base.Open();
        firstBuyPanelYes.text = LanguageManager.Instance.GetText("124");
        firstBuyPanelNo.text = LanguageManager.Instance.GetText("125");
        NoBuyPanelYes.text = LanguageManager.Instance.GetText("124");

        // The shop buttons appear only on iOS or Google builds.
        if (GameDataManager.IsIOS || GameDataManager.IsGoogle)
        {
            BtnShopFirstPanel.SetActive(true);
            BtnShopNextPanel.SetActive(true);
        }
        else
        {
            BtnShopFirstPanel.SetActive(false);
            BtnShopNextPanel.SetActive(false);
        }

        // Paired with GamePause(1, true) in Close.
        GameDataManager.GamePause(0, true);
        // The enum value is shifted by one: enum value 0 gives mission 1, which selects the tips
        // whose ID prefix parses to 1.
        int mission = (int)MissionManager.Instance.m_MissionNow.m_MissionName + 1;
        m_MissionId = mission;
        //1.判断当前关卡是否 有已解锁的提示
        ShowTyep();
    }

    public override void Close()
    {
        base.Close();
        // Resumes the game and resets paging, so the next Open rebuilds everything from
        // TipManager.
        GameDataManager.GamePause(1, true);

        nowIndex = 0;
        infoCount = 0;
        nowMisAreadyBuyTipIDs.Clear();
    }

    /// <summary>
    /// 是否已解锁
    /// </summary>
    /// <returns></returns>
    bool IsNowMissionAreadyBuyTip()
    {
        // True when TipManager reports at least one unlocked ID for this mission.
        List<string> infos = TipManager.Instance.GetMissionAreadyBuyTips(m_MissionId);

        return infos.Count > 0 ? true : false;
    }

    /// <summary>
    /// 哪种显示
    /// </summary>
    void ShowTyep()
    {
        // With BuyAllTips set, ShowReward unlocks the next pending tip and calls back into
        // ShowTyep. That call repeats the step until CheckBuy finds nothing, so every pending tip
        // of the mission is unlocked before EnterTip lays out the browser.
        if (IsNowMissionAreadyBuyTip())
        {
            //2.能是。直接显示最后一张
            tipPanel.SetActive(true);
            firstBuyPanel.SetActive(false);
            noTipPanel.SetActive(false);

            //若已经购买 一次购买显示
            if (GameDataManager.GetSetttingData("BuyAllTips", false))
            {
                ShowReward();
            }

            EnterTip();
        }
        else
        {
            //3.否，
            TipsInfo firstTips = EnterFisrtTip();
            if (firstTips == null)
            {
                tipPanel.SetActive(false);
                firstBuyPanel.SetActive(false);
                noTipPanel.SetActive(true);
            }
            else
            {
                noTipPanel.SetActive(false);
                //判断一次性购买
                if (GameDataManager.GetSetttingData("BuyAllTips", false) || GameDataManager.IsWhiteBag)
                {
                    ShowReward();
                    tipPanel.SetActive(true);
                    firstBuyPanel.SetActive(false);
                }
                else
                {
                    // Show the offer panel instead; OnClickYesButton handles acceptance.
                    tipPanel.SetActive(false);
                    firstBuyPanel.SetActive(true);
                    m_firstBuyText.text = LanguageManager.Instance.GetText("163");
                }

            }

        }
    }

    private void EnterTip()
    {
        m_videoImage.SetActive(false);
        infoCount = 0;
        nowMisAreadyBuyTipIDs.Clear();
        // Rebuilds the list from TipManager each time, discarding any local appends.
        nowMisAreadyBuyTipIDs = TipManager.Instance.GetMissionAreadyBuyTips(m_MissionId);

        //冒泡排序
        string str;
        // Each element at i is compared with every earlier element and swapped when it is smaller,
        // which leaves the list in ascending String.Compare order. The order is textual, so "1_10"
        // comes before "1_2".
        for (int i = 1; i < nowMisAreadyBuyTipIDs.Count; i++)
        {
            for (int j = 0; j < i; j++)
            {
                if (String.Compare(nowMisAreadyBuyTipIDs[i], nowMisAreadyBuyTipIDs[j]) < 0)
                {
                    str = nowMisAreadyBuyTipIDs[j];
                    nowMisAreadyBuyTipIDs[j] = nowMisAreadyBuyTipIDs[i];
                    nowMisAreadyBuyTipIDs[i] = str;
                }
            }
        }

        if (nowMisAreadyBuyTipIDs.Count > 0)
        {
            // A single unlocked tip is always shown. The next button and video icon appear only
            // when CheckBuy finds another pending tip.
            if (nowMisAreadyBuyTipIDs.Count == 1)
            {
                m_BtnPreImage.gameObject.SetActive(false);
                m_BtnNextImage.gameObject.SetActive(false);
                m_videoImage.SetActive(false);

                ShowLastImage();

                if (IsCheckOk(nowMisAreadyBuyTipIDs[0]))
                {
                    var canBuy = CheckBuy();
                    if (canBuy != null)
                    {
                        m_BtnNextImage.SetActive(true);
                        m_videoImage.SetActive(true);
                    }
                    else
                    {
                        m_BtnPreImage.gameObject.SetActive(true);
                        m_BtnNextImage.gameObject.SetActive(false);
                        firstBuyPanel.SetActive(false);
                    }
                }
                else
                {
                    var canBuy = CheckBuy();
                    if (canBuy != null)
                    {
                        m_BtnNextImage.SetActive(true);
                        m_videoImage.SetActive(true);
                    }
                }
            }
            else
            {
                m_BtnPreImage.gameObject.SetActive(false);
                m_videoImage.SetActive(false);
                // Starts at the first sorted tip whose conditions are not all met. showIdIndex
                // stays -1 when every unlocked tip's conditions pass.
                int showIdIndex = -1;
                for (int i = 0; i < nowMisAreadyBuyTipIDs.Count; i++)
                {
                    string id = nowMisAreadyBuyTipIDs[i];
                    if (!IsCheckOk(id))
                    {
                        ShowImageById(id);
                        showIdIndex = i;
                        break;
                    }
                }

                if (showIdIndex > -1)
                {
                    // The pending tip is the last one. It is shown with previous enabled, and next
                    // appears only when CheckBuy has another tip to unlock.
                    if ((showIdIndex + 1) == nowMisAreadyBuyTipIDs.Count)
                    {
                        m_videoImage.SetActive(false);
                        m_BtnNextImage.gameObject.SetActive(false);

                        var canBuy = CheckBuy();
                        if (canBuy != null)
                        {
                            m_videoImage.SetActive(true);
                            m_BtnNextImage.gameObject.SetActive(true);
                        }

                        if (nowMisAreadyBuyTipIDs.Count == 1)
                        {
                            m_BtnPreImage.gameObject.SetActive(false);
                        }
                        else
                        {
                            m_BtnPreImage.gameObject.SetActive(true);
                        }

                        ShowLastImage();

                    }
                    else
                    {
                        if (showIdIndex == 0)
                        {
                            m_BtnPreImage.gameObject.SetActive(false);

                            if ((showIdIndex + 1) == nowMisAreadyBuyTipIDs.Count)
                            {
                                var canBuy = CheckBuy();
                                if (canBuy != null)
                                {
                                    m_videoImage.SetActive(true);
                                    m_BtnNextImage.gameObject.SetActive(true);
                                }
                                else
                                {
                                    m_BtnNextImage.gameObject.SetActive(false);
                                    firstBuyPanel.SetActive(false);
                                }
                            }
                        }
                        else
                        {
                            m_BtnPreImage.gameObject.SetActive(true);
                        }

                        // An earlier tip is shown, so next always stays available for paging
                        // forward.
                        m_BtnNextImage.gameObject.SetActive(true);
                    }


                }
                else
                {
                    // Every unlocked tip has its conditions met. Jump to the last one, and keep
                    // next only if a further tip can be unlocked.
                    ShowLastImage();

                    m_BtnPreImage.gameObject.SetActive(true);
                    var canBuy = CheckBuy();
                    m_BtnNextImage.gameObject.SetActive(true);
                    if (canBuy != null)
                    {
                        m_videoImage.SetActive(true);
                        m_BtnNextImage.gameObject.SetActive(true);
                    }
                    else
                    {
                        m_BtnNextImage.gameObject.SetActive(false);
                        firstBuyPanel.SetActive(false);
                    }
                }

            }

            RefreshToalGold();
        }
        else
        {
            // Nothing is unlocked for this mission, so the window closes, which also resumes the
            // game.
            Close();
        }
    }

    /// <summary>
    /// 是否显示最后一张
    /// </summary>
    bool isShowLast(int index)
    {
        // True when index points at the last unlocked tip, e.g. index 2 of three IDs.
        if ((index + 1) == nowMisAreadyBuyTipIDs.Count)
        {
            return true;
        }
        return false;
    }

    public void ShowLastImage()
    {
        // Besides moving to the last tip, sets the mask to a fixed alpha of 100/255, about 0.39.
        nowIndex = nowMisAreadyBuyTipIDs.Count - 1;
        ShowImage(nowIndex);
        Color color = m_MaskImage.color;
        color.a = 100 / 255f;
        m_MaskImage.color = color;
    }

    public void NowUnlockImage(string ID)
    {
        // Redisplays nowIndex rather than the new ID's position. After a next-press past the end,
        // nowIndex already equals the new last index, so the new tip appears.
        nowMisAreadyBuyTipIDs.Add(ID);
        ShowImage(nowIndex);

        if (nowMisAreadyBuyTipIDs.Count > 0)
        {
            m_BtnPreImage.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 根据下标显示
    /// </summary>
    /// <param name="index"></param>
    private void ShowImage(int index)
    {
        // Out-of-range indexes are ignored, leaving the current picture in place.
        if (nowMisAreadyBuyTipIDs.Count > 0 && index > -1 && index < nowMisAreadyBuyTipIDs.Count)
        {
            string ID = nowMisAreadyBuyTipIDs[index];
            TipsInfo info = TipManager.Instance.GetTipInfoByID(ID);
            // TipLanguage holds a key for LanguageManager, not the displayed title.
            m_titleText.text = LanguageManager.Instance.GetText(info.TipLanguage);
            Sprite sprite = AssetBundleManager.Instance.LoadAsset<Sprite>(AssetBundleNames.textures, info.PicName);

            m_TipImage.sprite = sprite;
            // Width over height keeps the proportions: an 800x600 texture region gives about
            // 1.333.
            m_AspectRatioFitter.aspectRatio = sprite.textureRect.width / sprite.textureRect.height;
        }

    }

    /// <summary>
    /// 根据Id显示
    /// </summary>
    private void ShowImageById(string id)
    {
        // Shows the first matching position and moves nowIndex there, so paging continues from
        // that tip.
        for (int i = 0; i < nowMisAreadyBuyTipIDs.Count; i++)
        {
            if (nowMisAreadyBuyTipIDs[i].Equals(id))
            {
                ShowImage(i);
                nowIndex = i;
                break;
            }
        }

    }

    /// <summary>
    /// 上一张 
    /// </summary>
    public void OnBtnPreTouch()
    {
        // Stepping below 0 is undone, and reaching 0 hides previous. The video icon only
        // accompanies an unlock offer at the last tip, so it is hidden when moving back.
        nowIndex--;
        if (nowIndex >= 0)
        {
            m_BtnNextImage.gameObject.SetActive(true);
            ShowImage(nowIndex);

            if (nowIndex == 0)
            {
                m_BtnPreImage.gameObject.SetActive(false);
            }

            m_videoImage.SetActive(false);
        }
        else
        {
            nowIndex = 0;
        }
    }

    /// <summary>
    /// 下一张 
    /// </summary>
    public void OnBtnNextTouch()
    {
        // On the last tip this moves nowIndex to Count, which falls through to the unlock path
        // below. Example: with two unlocked tips and nowIndex 1, it becomes 2 and nothing is
        // shown. A successful unlock then appends a third ID that ShowImage(2) displays.
        nowIndex++;
        if (nowMisAreadyBuyTipIDs.Count > 1)
        {
            m_BtnPreImage.gameObject.SetActive(true);
        }
        bool isBtnNext = false;
        if (nowIndex < nowMisAreadyBuyTipIDs.Count)
        {
            ShowImage(nowIndex);
            isBtnNext = true;
        }


        if (isBtnNext)
        {
            // At the last tip, next stays visible only if another tip can be unlocked.
            if ((nowIndex + 1) >= nowMisAreadyBuyTipIDs.Count)
            {
                var canBuy = CheckBuy();
                if (canBuy != null)
                {

                    m_videoImage.SetActive(true);
                    m_BtnNextImage.SetActive(true);
                }
                else
                {
                    m_BtnNextImage.SetActive(false);
                }
            }
            else
            {
                Debug.Log("===========OnBtnNextTouch===========1");
            }
        }
        else
        {
            var canBuy = CheckBuy();
            if (canBuy != null)
            {
                //判断一次性购买
                if (GameDataManager.GetSetttingData("BuyAllTips", false) || GameDataManager.IsWhiteBag)
                {
                    SaveTipData(canBuy.ID);
                    NowUnlockImage(canBuy.ID);
                    RefreshToalGold();

                    var finalCanBuy = CheckBuy();
                    if (finalCanBuy != null)
                    {
                        m_BtnNextImage.gameObject.SetActive(true);
                    }
                    else
                    {
                        m_BtnNextImage.SetActive(false);
                    }
                }
                else
                {
                    // With no ad ready, nowIndex steps back so it points at a shown tip again.
                    if (!AdManager.Instance.IsRewardAdOk())
                    {
                        nowIndex--;
                        WindowManager.Instance.OpenWindow<Window_CW>(WindowName.Window_CW).ShowAdNotReady();
                    }
                    else
                    {
                        AdManager.Instance.ShowRewardAd(
                            delegate (bool isSucceed)
                            {
                                // The callback reads nowIndex when the ad finishes. A failed ad
                                // steps it back, as in the not-ready case.
                                if (isSucceed)
                                {
                                    SaveTipData(canBuy.ID);
                                    NowUnlockImage(canBuy.ID);
                                    RefreshToalGold();
                                    Debug.Log("看广告成功 " + isSucceed);
                                    // Analytics events record the ad reward and which mission's
                                    // tip it paid for.
                                    TDGAVirtualCurrency.OnReward(1, "看广告得金币");
                                    TalkingDataGA.OnEvent("看广告得金币", new Dictionary<string, object>() { { "看广告得金币", 1 } });
                                    int mission = (int)MissionManager.Instance.m_MissionNow.m_MissionName + 1;

                                    TDGAItem.OnPurchase("看广告提示_关卡" + mission, 1, 1);
                                    var finalCanBuy = CheckBuy();
                                    if (finalCanBuy != null)
                                    {
                                        m_BtnNextImage.gameObject.SetActive(true);
                                    }
                                    else
                                    {
                                        m_BtnNextImage.SetActive(false);
                                    }
                                }
                                else
                                {
                                    nowIndex--;
                                }
                            }
                            , false);
                    }
                }
            }
            else
            {
                // Nothing is left to unlock: undo the step, hide next and leave previous enabled.
                nowIndex--;
                m_BtnNextImage.gameObject.SetActive(false);
                firstBuyPanel.SetActive(false);
                m_BtnPreImage.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// 检查还有未解锁的提示
    /// </summary>
    /// <returns></returns>
    TipsInfo CheckBuy()
    {
        // Walks the mission's tips in catalogue order and returns the first one whose conditions
        // are not all met and that is not yet unlocked. Returns null when the mission has no tips
        // or none qualify.
        TipsInfo CanBuyinfo = null;
        var tipsInfo = TipManager.Instance.GetNowMissionAllTipsInfo(m_MissionId);
        if (tipsInfo != null)
        {
            for (int i = 0; i < tipsInfo.Count; i++)
            {
                if (IsCanBuy(tipsInfo[i].ID))
                {
                    if (!TipManager.Instance.IsUnLock(tipsInfo[i].ID))
                    {
                        CanBuyinfo = tipsInfo[i];
                        break;
                    }
                }
            }
        }
        return CanBuyinfo;
    }

    bool IsCheckOk(string id)
    {
        TipsInfo info = TipManager.Instance.GetTipInfoByID(id);
        // Condition is a comma-separated list. The result is true only when GetOperation returns
        // true for every entry, and all entries are checked even after one fails.
        string condition = info.Condition;
        string[] conditons = condition.Split(',');
        bool isLockNow = true;

        for (int i = 0; i < conditons.Length; i++)
        {
            if (!GameDataManager.GetOperation(conditons[i]))
            {
                isLockNow = false;
            }
        }

        return isLockNow;
    }

    bool IsCanBuy(string ID)
    {
        // The inverse of IsCheckOk: true at the first entry that fails GetOperation, false when
        // every entry passes. Both methods dereference the looked-up TipsInfo, so the ID must
        // exist in the catalogue.
        var isCanBuy = true;
        TipsInfo info = TipManager.Instance.GetTipInfoByID(ID);
        string condition = info.Condition;
        string[] conditons = condition.Split(',');
        var isLock = false;
        for (int i = 0; i < conditons.Length; i++)
        {
            if (!GameDataManager.GetOperation(conditons[i]))
            {
                isLock = true;
                break;
            }
        }
        if (!isLock)
        {
            isCanBuy = false;
        }


        return isCanBuy;
    }




    void SaveTipData(string ID)
    {
        // TipManager writes the file only when the ID is new.
        TipManager.AddUnLockTip(ID);
    }

    void RefreshToalGold()
    {
    }



    /// <summary>
    /// 跳转到商店
    /// </summary>
    public void Btn_GoStore()
    {
        // The Close call afterwards also resumes the game through GamePause(1, true).
        WindowManager.Instance.OpenWindow<Window_Store>(WindowName.Window_Store);
        Close();
    }

    public void Btn_FirstPanelClose()
    {
        Close();
    }

    public void Btn_FirstPanelBuyTip()
    {
    }



    /// <summary>
    /// 检查还有未解锁的提示
    /// </summary>
    /// <returns></returns>
    TipsInfo EnterFisrtTip()
    {
        // Works like CheckBuy but without the unlocked test, so it can return a tip that is
        // already unlocked.
        TipsInfo CanBuyinfo = null;
        var tipsInfo = TipManager.Instance.GetNowMissionAllTipsInfo(m_MissionId);
        if (tipsInfo != null)
        {
            for (int i = 0; i < tipsInfo.Count; i++)
            {
                if (IsCanBuy(tipsInfo[i].ID))
                {
                    CanBuyinfo = tipsInfo[i];
                    break;
                }
            }
        }
        return CanBuyinfo;
    }

    //no 三种按钮点击事
    public void OnBtnBuyPuzzles()
    {
        TipsInfo CanBuyinfo = EnterFisrtTip();
        if (CanBuyinfo != null)
        {
        }
    }

    //打开窗口
    public static Window_AlreadyBuyTip OpenWindow()
    {
        return WindowManager.Instance.OpenWindow<Window_AlreadyBuyTip>(WindowName.Window_AlreadyBuyTip);
    }

    public static Window_AlreadyBuyTip GetWindow()
    {
        return WindowManager.Instance.GetWindow<Window_AlreadyBuyTip>(WindowName.Window_AlreadyBuyTip);
    }

    public void OnClickYesButton()
    {
        //判断一次性购买
        if (GameDataManager.GetSetttingData("BuyAllTips", false) || GameDataManager.IsWhiteBag)
        {
            ShowReward();
        }
        else
        {

            if (!AdManager.Instance.IsRewardAdOk())
            {
                WindowManager.Instance.OpenWindow<Window_CW>(WindowName.Window_CW).ShowAdNotReady();
            }
            else
            {
                AdManager.Instance.ShowRewardAd(
                    delegate (bool isSucceed)
                    {
                        if (isSucceed)
                        {
                            TDGAVirtualCurrency.OnReward(1, "看广告得金币");
                            TalkingDataGA.OnEvent("看广告得金币", new Dictionary<string, object>() { { "看广告得金币", 1 } });
                            ShowReward();
                            Debug.Log("第一次看广告成功 " + isSucceed);
                            int mission = (int)MissionManager.Instance.m_MissionNow.m_MissionName + 1;
                            TDGAItem.OnPurchase("看广告提示_关卡" + mission, 1, 1);
                        }
                    }
                    , false);
            }
        }
    }

    public void ShowReward()
    {
        // Unlocks the next pending tip and re-runs ShowTyep, which now finds an unlocked tip and
        // switches to the browser. Does nothing when CheckBuy finds no tip.
        TipsInfo canBuy = CheckBuy();
        if (canBuy != null)
        {
            SaveTipData(canBuy.ID);
            NowUnlockImage(canBuy.ID);
            ShowTyep();
        }
    }

    public void OnClickNoButton()
    {
        Btn_CloseWindow();
    }

    public void Btn_Shop()
    {
        // Calls ShowBuyAllTips while the BuyAllTips setting is unset, and ShowBuyAllTipsSucc once
        // it is set.
        if (!GameDataManager.GetSetttingData("BuyAllTips", false))
        {
            WindowManager.Instance.OpenWindow<Window_CW>(WindowName.Window_CW).ShowBuyAllTips();
        }
        else
        {
            WindowManager.Instance.OpenWindow<Window_CW>(WindowName.Window_CW).ShowBuyAllTipsSucc();
        }
    }

}
