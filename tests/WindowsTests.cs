/*
 * Drives the game's windows through their button handlers, mostly inside a level: results, bag,
 * pause, setting, collection, confirm dialogs, the tip shop, hints and the store. Windows are
 * fetched by name through Game.Window or opened through WindowManager, then checked by active
 * state, texts and saved data. Expected texts go through LanguageManager, so the checks hold in
 * whatever language is active. Ads and billing are steered by hand through VIVOAdsMgr.TestSetReady
 * and TestFinish and IAPManager.TestPays, and the host records the URLs that get opened.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WindowsTests
{
    static Window_Result Result => Game.Window<Window_Result>(WindowName.Window_Result);
    static Window_CW CW => Game.Window<Window_CW>(WindowName.Window_CW);
    /// <summary>
    /// A null window counts as closed; activeInHierarchy is also false when a parent is off.
    /// </summary>
    static bool Open(WindowBase w) => w != null && w.gameObject.activeInHierarchy;
    static string Text(string id) => LanguageManager.Instance.GetText(id);
    /// <summary>
    /// Adds the named item to the bag; floating true makes it fly in first, with its icon off until
    /// the move ends.
    /// </summary>
    static BagItem Give(string name, bool floating = false) => Game.Bag.GetItem(GameDataManager.GetItemInfo(name), floating);

    [Fact]
    public void ResultButtonsNextRestartOtherCollectPassAllAndLinks()
    {
        Game.Play<MissionBase>(MissionName.Mission2);
        // Failing with entry 5 marks that collection entry new, and Btn_Collect opens the
        // collection straight on its pop.
        Window_Result.Fail(5);
        Game.AssertFail(5);
        Assert.True(Result.NewImage.enabled);
        Result.Btn_Collect();
        Window_Collect collect = Game.Window<Window_Collect>(WindowName.Window_Collect);
        Assert.True(Open(collect) && collect.UnLockPop.activeSelf && collect.m_Collect[5].activeSelf);
        Assert.Equal(Text("205"), collect.UnLockText.text);
        collect.Btn_CloseCollect();

        // Restart reloads the same mission after a second.
        Result.Btn_Restart();
        Host.Run(1);
        Assert.False(Open(Result));
        Assert.Equal(MissionName.Mission2, MissionManager.Instance.m_MissionNow.m_MissionName);
        // A success saves the reached mission as 2, and Next moves on to Mission3.
        Window_Result.Succ();
        Game.AssertSuccess();
        Assert.Equal(2, GameDataManager.Mission);
        Result.Btn_Next();
        Host.Run(1);
        Assert.Equal(MissionName.Mission3, MissionManager.Instance.m_MissionNow.m_MissionName);
        // PassAll shows its panel and stores PassAllLevel.
        Window_Result.PassAll();
        Assert.True(Result.PassLevelPanel.activeSelf);
        Assert.True(GameDataManager.GetSetttingData("PassAllLevel", false));
        Result.Btn_Like();
        Result.Btn_MoreGame();
        Assert.True(Result.MoreGamePanel.activeSelf);
        Assert.Equal(Text("183"), Result.OtherGameText[0].text);
        Result.Btn_OtherGame(1);   // the VIVO channel has no other-game page
        Result.Btn_Taptap();
        Result.Btn_Weibo();
        // OpenedUrls keeps call order; Btn_OtherGame(1) opened nothing, so there are three
        // entries.
        Assert.Equal(new[] { AppConst.LikeUrl, "https://www.taptap.com/developer/10001", "https://weibo.com/1000000001/" }, Host.OpenedUrls);
        // The flag switches the like and other-game links, and finally restores it so later tests
        // see the default; Skip(3) checks only the two new URLs.
        GameDataManager.IsTapTap = true;
        try
        {
            Result.Btn_Like();
            Result.Btn_OtherGame(3);
            Assert.Equal(new[] { AppConst.LikeTapUrl, "https://www.taptap.com/app/100003" }, Host.OpenedUrls.Skip(3));
        }
        finally { GameDataManager.IsTapTap = false; }
        // Btn_Other leaves the result for the start window.
        Result.Btn_Other();
        Host.Run(1);
        Assert.True(Open(Game.Window<Window_Start>(WindowName.Window_Start)));
        Assert.False(Open(Result));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void BagGetsSelectsOpensPopsTipsSkipSettingAndGold()
    {
        Game.Play<MissionBase>(MissionName.Mission2);
        Window_Bag bag = Game.Bag;
        // The icon stays off during the fly-in and is on a second later, with the item in the bag.
        BagItem a = Give("BagM2Item1", true);
        Assert.False(a.m_Icon.enabled);
        Host.Run(1);
        Assert.True(a.m_Icon.enabled && bag.ConatinsItem("BagM2Item1"));
        // Clicking toggles the selection, shown by the icon's Outline; a second click clears
        // m_SelectedItem.
        a.Btn_ItemClick();
        Assert.True(bag.IsSelect("BagM2Item1") && a.m_Icon.GetComponent<Outline>().enabled);
        a.Btn_ItemClick();
        Assert.Null(bag.m_SelectedItem);
        Assert.False(a.m_Icon.GetComponent<Outline>().enabled);

        // A Tip item shows the big icon and background on click; clicking the big icon does
        // nothing for it, and clicking the item again hides them.
        BagItem tip = bag.GetItem(new ItemInfo("BagM2Item2", ItemType.Tip), false);
        tip.Btn_ItemClick();
        Assert.True(bag.m_CSIcon.enabled && bag.m_CSBg.enabled);
        bag.Btn_BigIconClick();   // a tip is only looked at
        tip.Btn_ItemClick();
        Assert.False(bag.m_CSIcon.enabled);

        // A pop-type item opens its pop under the pop panel and stays selected; clicking it again
        // closes the pop.
        BagItem pop = Give("BagM15Item3");
        pop.Btn_ItemClick();
        Host.Run(1);
        GameObject popGo = Host.Children(MissionManager.Instance.m_PopPanel).Last().gameObject;
        Assert.True(popGo.activeInHierarchy && bag.IsSelect("BagM15Item3"));
        pop.Btn_ItemClick();
        Host.Run(1);
        Assert.False(popGo.activeInHierarchy);

        // ShowSkip shows the price as X3 while the skip key is unset in PlayerPrefs; once it is
        // set to 1, the same call hides the background and price text.
        bag.ShowSkip(3, "SkipM2", null);
        Assert.True(bag.m_SkipGo.activeSelf && bag.m_SkipBg.activeSelf);
        Assert.Equal("X3", bag.m_SkipText.text);
        PlayerPrefs.SetInt("SkipM2", 1);
        bag.ShowSkip(3, "SkipM2", null);
        Assert.False(bag.m_SkipBg.activeSelf || bag.m_SkipText.enabled);
        bag.HideSkip();
        Assert.False(bag.m_SkipGo.activeSelf);

        // The setting panel sets time scale 0 and shows the gold; Btn_Sound turns sound off and
        // swaps in the off sprite, and closing restores time scale 1.
        GameDataManager.Gold = 7;
        bag.Btn_Setting();
        Assert.True(bag.SettingBG.activeSelf);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("7", bag.m_Gold.text);
        bag.Btn_Sound();
        Assert.False(GameDataManager.IsOpenSound);
        Assert.Same(bag.m_SoundSprites[1], bag.m_Settings[1].sprite);
        bag.Btn_CloseSetting();
        Assert.Equal(1, Time.timeScale);
        // Restarting from the setting panel closes it and reloads Mission2 with an empty bag.
        bag.Btn_Setting();
        bag.Btn_Restart();
        Host.Run(1);
        Assert.False(bag.SettingBG.activeSelf || bag.ConatinsItem("BagM2Item1"));
        Assert.Equal(MissionName.Mission2, MissionManager.Instance.m_MissionNow.m_MissionName);
        // Home asks for confirmation first; yes in the confirm window goes back to the start
        // screen.
        bag.Btn_Home();
        CW.Btn_CWYes();
        Host.Run(1);
        Assert.True(Open(Game.Window<Window_Start>(WindowName.Window_Start)));
        Assert.False(Open(bag));
        // At 1000 gold the infinite sign replaces the number.
        GameDataManager.Gold = 1000;
        bag.RefreshGoldCount();
        Assert.True(bag.m_InfiniteGold.enabled && !bag.m_Gold.enabled);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void BagCombinesTwoAndSplitsOne()
    {
        Game.Play<MissionBase>(MissionName.Mission2);
        Window_Bag bag = Game.Bag;
        MissionBase level = MissionManager.Instance.m_MissionNow;
        // BagM11Item3 and BagM11Item4 combine into BagM11Item5; BagM2Item1 is in no recipe with
        // them.
        BagItem p1 = Give("BagM11Item3"), p2 = Give("BagM11Item4"), other = Give("BagM2Item1");
        other.Btn_ItemClick();
        p1.Btn_ItemClick();           // no recipe with BagM2Item1: the selection moves on
        Assert.True(bag.IsSelect("BagM11Item3") && bag.ConatinsItem("BagM2Item1"));
        // Clicking the second part completes the recipe: both parts leave, the result arrives and
        // nothing stays selected.
        p2.Btn_ItemClick();
        Assert.False(bag.ConatinsItem("BagM11Item3") || bag.ConatinsItem("BagM11Item4"));
        Assert.True(bag.ConatinsItem("BagM11Item5"));
        Assert.Null(bag.m_SelectedItem);

        // The split table is replaced by one entry so the result can be taken apart; the item is
        // deleted and given back as a Split item.
        bag.m_SplitInfos = new[] { new CSInfo { m_Part1Name = "BagM11Item5", m_CombiName = new[] { "BagM11Item3", "BagM11Item4" }, m_Step = 1 } };
        bag.DeleteItem("BagM11Item5");
        BagItem whole = bag.GetItem(new ItemInfo("BagM11Item5", ItemType.Split), false);
        whole.Btn_ItemClick();
        Assert.True(bag.m_CSIcon.enabled && bag.IsSelect("BagM11Item5"));
        // Clicking the big icon splits it into its two parts, and m_Step 1 sets m_StepComplete[0],
        // one below the step number.
        bag.Btn_BigIconClick();
        Assert.False(bag.m_CSIcon.enabled || bag.ConatinsItem("BagM11Item5"));
        Assert.True(bag.ConatinsItem("BagM11Item3") && bag.ConatinsItem("BagM11Item4"));
        Assert.True(level.m_StepComplete[0]);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void PauseOpensOnlyInALevelAndClosingResumes()
    {
        Game.Boot();
        // Before any level, pausing and resuming the app opens no pause window.
        Host.SendApplicationPause(true);
        Host.SendApplicationPause(false);
        Assert.Null(Game.Window<Window_Pause>(WindowName.Window_Pause));
        GameManager.Instance.StartMission(MissionName.Mission2);
        Host.Run(1);
        Game.Bag.Btn_Setting();
        // In a level with the setting panel open, pausing sets time scale 0 and resuming shows the
        // pause window.
        Host.SendApplicationPause(true);
        Assert.Equal(0, Time.timeScale);
        Host.SendApplicationPause(false);
        Window_Pause pause = Game.Window<Window_Pause>(WindowName.Window_Pause);
        Assert.True(Open(pause));
        Assert.Equal(Text("141"), pause.title.text);
        Host.SendApplicationPause(true);   // already showing: stays as it is
        // Closing the pause window also closes the setting panel and restores time scale 1.
        pause.Btn_CloseWindow();
        Assert.False(Open(pause) || Game.Bag.SettingBG.activeSelf);
        Assert.Equal(1, Time.timeScale);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void SettingTurnsSoundOffAndOnAndCyclesLanguage()
    {
        Game.Boot();
        Game.Window<Window_Start>(WindowName.Window_Start).Btn_Setting();
        Window_Setting setting = Game.Window<Window_Setting>(WindowName.Window_Setting);
        // Each click toggles sound: sprite 1 when off, sprite 0 when on.
        setting.Btn_SoundClick();
        Assert.False(GameDataManager.IsOpenSound);
        Assert.Same(setting.m_SoundSprites[1], setting.m_Sound.sprite);
        setting.Btn_SoundClick();
        Assert.True(GameDataManager.IsOpenSound);
        Assert.Same(setting.m_SoundSprites[0], setting.m_Sound.sprite);
        // Btn_LanguageClick steps the code up by one, here 6 to 7, and shows that language's name.
        GameDataManager.Language = 6;
        setting.Btn_LanguageClick();
        Assert.Equal(7, GameDataManager.Language);
        Assert.Equal("한국어", setting.m_LanguageText.text);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void LanguageCyclesThroughAllSevenAndTextsFollow()
    {
        Game.Boot();
        Game.Window<Window_Start>(WindowName.Window_Start).Btn_Setting();
        Window_Setting setting = Game.Window<Window_Setting>(WindowName.Window_Setting);
        // Starting from 1, seven clicks visit each code once and end back at 1.
        GameDataManager.Language = 1;
        LanguageManager.Instance.RefreshTexts();
        string[] seen = new string[8];
        for (int i = 0; i < 7; i++)
        {
            setting.Btn_LanguageClick();
            // seen is indexed by code 1 to 7 with index 0 unused; each label equals text 10000 in
            // the language just chosen, so the label follows the switch.
            seen[GameDataManager.Language] = setting.m_LanguageText.text;
            Assert.Equal(Text("10000"), setting.m_LanguageText.text);
        }
        Assert.Equal(1, GameDataManager.Language);   // 7 wraps to 1
        // Seven distinct labels mean no two languages share a name; code 2 gives English.
        Assert.Equal(7, seen.Skip(1).Distinct().Count());
        Assert.Equal("English", seen[2]);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void CollectionCountsUnlocksMarksNewOpensPopsAndPages()
    {
        Game.Play<MissionBase>(MissionName.Mission2);
        // Failing with entries 3 and 30 unlocks two of the 42, and entry 30 is still marked new
        // with alpha 1.
        Window_Result.Fail(3);
        Window_Result.Fail(30);
        Window_Collect collect = WindowManager.Instance.OpenWindow<Window_Collect>(WindowName.Window_Collect);
        Assert.Equal("2", collect.UnLockCollectCount.text);
        Assert.Equal("42", collect.AllCollectCount.text);
        Assert.False(collect.m_LockCollect[3].gameObject.activeSelf);
        Assert.True(collect.m_LockCollect[4].gameObject.activeSelf);
        Assert.Equal(1, collect.NewImages[30].color.a);
        // The first page is shown, so there is no left button.
        Assert.False(collect.BtnLeft.gameObject.activeSelf);

        // Clicking an unlocked entry opens its pop, clears the new mark and saves
        // IsClickCollect30.
        collect.m_UnLockCollect[30].GetComponent<Button>().onClick.Invoke();
        Assert.True(collect.UnLockPop.activeSelf && collect.m_Collect[30].activeSelf);
        Assert.Equal(0, collect.NewImages[30].color.a);
        Assert.True(GameDataManager.GetSetttingData("IsClickCollect30", false));
        Host.Run(1);
        // Pages are 640 wide: -1280 / 640 = 2 pages over, the third; -1920 is the fourth and last.
        Assert.Equal(-1280, collect.HSlider.anchoredPosition.x);   // page 3 of 4
        collect.Btn_UnLockPopClose();
        Host.Run(1);
        Assert.False(collect.UnLockPop.activeSelf);

        // A locked entry opens the lock pop with texts 204 and 304.
        collect.m_LockCollect[4].GetComponent<Button>().onClick.Invoke();
        Assert.True(collect.LockPop.activeSelf);
        Assert.Equal(Text("204"), collect.LockText.text);
        Assert.Equal(Text("304"), collect.CanUnLockNumber.text);
        Host.Run(1);
        collect.Btn_LockPopClose();
        Host.Run(1);
        Assert.False(collect.LockPop.activeSelf);

        // The second click falls during the slide and is dropped, so the slider stops one page on
        // at -1920 and the right button hides; left goes back to -1280 with both buttons shown.
        collect.Btn_SliderRight();
        collect.Btn_SliderRight();   // ignored while sliding
        Host.Run(1.2f);
        Assert.Equal(-1920, collect.HSlider.anchoredPosition.x);
        Assert.False(collect.BtnRight.gameObject.activeSelf);
        collect.Btn_SliderLeft();
        Host.Run(1.2f);
        Assert.Equal(-1280, collect.HSlider.anchoredPosition.x);
        Assert.True(collect.BtnLeft.gameObject.activeSelf && collect.BtnRight.gameObject.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ConfirmDialogsRunTheirChoices()
    {
        Game.Play<MissionBase>(MissionName.Mission2);
        // OpenWindow hands back the same Window_CW each time, so cw keeps tracking the reopened
        // dialog.
        Window_CW cw = WindowManager.Instance.OpenWindow<Window_CW>(WindowName.Window_CW);
        bool yes = false, no = false;
        GameDataManager.Gold = 5;
        // ShowSkip fills [consume] in text 108 with the cost and shows the yes/no buttons; cancel
        // runs only the no callback and closes the dialog.
        cw.ShowSkip(3, () => yes = true, () => no = true);
        Assert.Equal(Text("108").Replace("[consume]", "3"), cw.m_CWContent.text);
        Assert.True(cw.m_CWYNGo.activeSelf && !cw.m_CWOkGo.activeSelf);
        cw.Btn_CWCancel();
        Assert.True(no && !yes && !Open(cw));

        // ShowWatchTip fills text 104 the same way, with a cost of 2.
        WindowManager.Instance.OpenWindow<Window_CW>(WindowName.Window_CW).ShowWatchTip(2, null);
        Assert.Equal(Text("104").Replace("[consume]", "2"), cw.m_CWContent.text);
        cw.Btn_CWYes();
        WindowManager.Instance.OpenWindow<Window_CW>(WindowName.Window_CW).ShowADConfirm();
        cw.Btn_CWYes();   // no ad ready
        // With no ad ready, yes turns the dialog into an OK-only one with text 410 and leaves gold
        // at 5.
        Assert.True(Open(cw) && cw.m_CWOkGo.activeSelf);
        Assert.Equal(Text("410"), cw.m_CWContent.text);
        Assert.Equal(5, GameDataManager.Gold);
        cw.Btn_CWYes();

        // Accepting the rating prompt sets IsApprise and opens the like URL.
        WindowManager.Instance.OpenWindow<Window_CW>(WindowName.Window_CW).ShowAppraiseConfirm();
        cw.Btn_CWYes();
        Assert.True(GameDataManager.IsApprise);
        Assert.Equal(new[] { AppConst.LikeUrl }, Host.OpenedUrls);

        // The two buy results show texts 402 and 403.
        WindowManager.Instance.OpenWindow<Window_CW>(WindowName.Window_CW).ShowReturnBuySuccess();
        Assert.Equal(Text("402"), cw.m_CWContent.text);
        WindowManager.Instance.OpenWindow<Window_CW>(WindowName.Window_CW).ShowReturnBuyFailed();
        Assert.Equal(Text("403"), cw.m_CWContent.text);
        cw.Btn_CWYes();

        // Yes on BackToHome returns to the start window after a second.
        WindowManager.Instance.OpenWindow<Window_CW>(WindowName.Window_CW).BackToHome();
        cw.Btn_CWYes();
        Host.Run(1);
        Assert.True(Open(Game.Window<Window_Start>(WindowName.Window_Start)));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void BuyAllTipsStaysUnpaidUnlessTheBillingPays()
    {
        Game.Play<MissionBase>(MissionName.Mission2);
        // The shop prompt fills [num] in text 164 with the price of product 1.
        Game.Bag.Btn_Shop();
        Assert.Equal(Text("164").Replace("[num]", IAPManager.Instance.GetProdectPrice(1).ToString()), CW.m_CWContent.text);
        // Without TestPays, yes leaves BuyAllTips unset.
        CW.Btn_CWYes();
        Assert.False(GameDataManager.GetSetttingData("BuyAllTips", false));
        IAPManager.TestPays = true;
        Game.Bag.Btn_Shop();
        CW.Btn_CWYes();
        Assert.True(GameDataManager.GetSetttingData("BuyAllTips", false));
        // Once bought, the shop shows text 165 with only an OK button.
        Game.Bag.Btn_Shop();
        Assert.Equal(Text("165"), CW.m_CWContent.text);
        Assert.True(CW.m_CWOkGo.activeSelf);

        Game.Bag.Btn_Tip();   // bought: the hints show without an ad
        Window_AlreadyBuyTip tips = Game.Window<Window_AlreadyBuyTip>(WindowName.Window_AlreadyBuyTip);
        Assert.True(tips.transform.Find("TipsPanel").gameObject.activeSelf);
        Assert.True(TipManager.Instance.IsUnLock("2_1"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void HintsUnlockByRewardAdOnlyWhenReadyBrowseAndAreSaved()
    {
        // A fresh save folder, so no earlier unlocks exist.
        string data = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-tests", System.Guid.NewGuid().ToString("N"));
        Game.Boot(data);
        GameManager.Instance.StartMission(MissionName.Mission2);
        Host.Run(1);
        Game.Bag.Btn_Tip();
        Window_AlreadyBuyTip tips = Game.Window<Window_AlreadyBuyTip>(WindowName.Window_AlreadyBuyTip);
        // The first visit shows the offer panel instead of the hints and sets time scale 0.
        GameObject tipPanel = tips.transform.Find("TipsPanel").gameObject, first = tips.transform.Find("FirstBuyPanel").gameObject;
        Assert.True(first.activeSelf && !tipPanel.activeSelf);
        Assert.Equal(0, Time.timeScale);
        tips.OnClickYesButton();   // no ad ready
        Assert.True(Open(CW));
        Assert.Equal(Text("410"), CW.m_CWContent.text);
        Assert.False(TipManager.Instance.IsUnLock("2_1"));
        CW.Btn_CWYes();

        // Once an ad is ready, the unlock waits for it to finish.
        VIVOAdsMgr.Instance.TestSetReady(true);
        tips.OnClickYesButton();
        Assert.False(TipManager.Instance.IsUnLock("2_1"));   // not until the ad ends
        VIVOAdsMgr.Instance.TestFinish(true);
        Assert.True(TipManager.Instance.IsUnLock("2_1") && tipPanel.activeSelf);
        Assert.Equal(Text("1021"), tips.m_titleText.text);
        VIVOAdsMgr.Instance.TestSetReady(false);
        tips.OnBtnNextTouch();   // no ad ready, then an ad closed early: the last hint stays the one to page from
        // Dismisses the no-ad message before trying again.
        CW.Btn_CWYes();
        VIVOAdsMgr.Instance.TestSetReady(true);
        tips.OnBtnNextTouch();
        VIVOAdsMgr.Instance.TestFinish(false);
        Assert.False(TipManager.Instance.IsUnLock("2_2"));
        tips.OnBtnNextTouch();
        VIVOAdsMgr.Instance.TestFinish(true);
        Assert.True(TipManager.Instance.IsUnLock("2_2"));
        Assert.Equal(Text("1022"), tips.m_titleText.text);
        // Paging back to the first hint hides the previous button; paging forward again shows the
        // unlocked 2_2 with no new ad.
        tips.OnBtnPreTouch();
        Assert.Equal(Text("1021"), tips.m_titleText.text);
        Assert.False(tips.m_BtnPreImage.gameObject.activeSelf);
        tips.OnBtnNextTouch();
        Assert.Equal(Text("1022"), tips.m_titleText.text);
        // Closing the window restores time scale 1.
        tips.Btn_CloseWindow();
        Assert.Equal(1, Time.timeScale);

        // After a reboot on the same folder both unlocks are read back, in unlock order.
        Game.Boot(data);
        Assert.True(TipManager.Instance.IsUnLock("2_1") && TipManager.Instance.IsUnLock("2_2"));
        Assert.Equal(new[] { "2_1", "2_2" }, TipManager.Instance.GetMissionAreadyBuyTips(2));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void HintsUnlockInConfigOrderSkippingDoneStepsAndAllAtOnceWhenBought()
    {
        Game.Play<MissionBase>(MissionName.Mission4);
        GameDataManager.SetOperation("M4GetAllItem");   // 4_1's step is done: no hint for it
        VIVOAdsMgr.Instance.TestSetReady(true);
        Game.Bag.Btn_Tip();
        Window_AlreadyBuyTip tips = Game.Window<Window_AlreadyBuyTip>(WindowName.Window_AlreadyBuyTip);
        // The first finished ad unlocks 4_2, the next one 4_3.
        tips.OnClickYesButton();
        VIVOAdsMgr.Instance.TestFinish(true);
        Assert.Equal(new[] { "4_2" }, TipManager.Instance.GetMissionAreadyBuyTips(4));
        tips.OnBtnNextTouch();
        VIVOAdsMgr.Instance.TestFinish(true);
        Assert.Equal(new[] { "4_2", "4_3" }, TipManager.Instance.GetMissionAreadyBuyTips(4));
        tips.OnBtnNextTouch();   // none left: no ad, the last hint stays
        VIVOAdsMgr.Instance.TestFinish(true);
        // 4_1 is never unlocked, and the next button hides at the last hint.
        Assert.False(TipManager.Instance.IsUnLock("4_1") || tips.m_BtnNextImage.gameObject.activeSelf);
        Assert.Equal(Text("1043"), tips.m_titleText.text);
        tips.Btn_CloseWindow();

        GameManager.Instance.StartMission(MissionName.Mission5);
        Host.Run(1);
        // After paying for all hints, opening them in Mission5 unlocks all three at once, in
        // order.
        IAPManager.TestPays = true;
        Game.Bag.Btn_Shop();
        CW.Btn_CWYes();
        Game.Bag.Btn_Tip();   // bought: every hint of the level at once
        Assert.Equal(new[] { "5_1", "5_2", "5_3" }, TipManager.Instance.GetMissionAreadyBuyTips(5));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void StoreShowsGoldAndRunsItsCloseCallbackOnce()
    {
        Game.Play<MissionBase>(MissionName.Mission2);
        GameDataManager.Gold = 12;
        int closed = 0;
        // GoShopYes takes a callback that runs when the store closes.
        WindowManager.Instance.OpenWindow<Window_CW>(WindowName.Window_CW).GoShopYes(() => closed++);
        CW.Btn_CWYes();
        Window_Store store = Game.Window<Window_Store>(WindowName.Window_Store);
        Assert.True(Open(store));
        Assert.Equal("12", store.m_GoldText.text);
        store.Btn_CloseWindow();
        // Opening and closing the store again does not run the callback a second time.
        store.Open();
        store.Btn_CloseWindow();
        Assert.Equal(1, closed);
        Assert.Empty(Host.Errors);
    }
}
