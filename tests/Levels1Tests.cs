/*
 * Plays levels 1 to 6 by opening each with Game.Play, driving the level's buttons with items
 * chosen from the bag and letting Host.Run pass time between steps. After the win, each failing
 * path begins from the result window that the previous run left open. Order inside a test
 * therefore matters: Restart needs that window, so it only follows a Game.Won or Game.Lost check.
 * Each test closes with Game.NoErrors.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

// Levels 1-6: each plays its winning path, then (restarted from the result window) its failures.
public class Levels1Tests
{
    /// <summary>
    /// Adds the named item to the bag and lets 0.6 s run before returning the new bag entry; level
    /// 1 later clicks that entry directly.
    /// </summary>
    static BagItem Give(string name) { BagItem b = Game.Bag.GetItem(GameDataManager.GetItemInfo(name)); Host.Run(0.6f); return b; }
    /// <summary>
    /// Sends a click straight to the component's handler with a fresh event on the current
    /// EventSystem; the cast throws if the component handles no pointer clicks.
    /// </summary>
    static void Click(Component c) => ((IPointerClickHandler)c).OnPointerClick(new PointerEventData(EventSystem.current));
    /// <summary>
    /// Presses Restart on the result window, lets a second run and returns the level now current,
    /// cast to T. Game.Window gives null when no result window is up, as Levels4Tests checks, so
    /// this call only works after a finished run.
    /// </summary>
    static T Restart<T>() where T : MissionBase
    {
        Game.Window<Window_Result>(WindowName.Window_Result).Btn_Restart();
        Host.Run(1);
        return (T)MissionManager.Instance.m_MissionNow;
    }

    [Fact]
    public void Level1TutorialGuidesThenTheManTakesTheItem()
    {
        Mission16 m = Game.Play<Mission16>(MissionName.Mission1);
        Guide guide = UIRoot.Instance.m_Guide;
        Assert.True(guide.gameObject.activeInHierarchy);
        // The guide steps through three text keys. Each step is advanced by Btn_Click, with the
        // item handover and the item click coming between them.
        Assert.Equal(LanguageManager.Instance.GetText("180"), guide.m_Text.text);
        guide.Btn_Click();
        BagItem item = Give("BagM1Item2");
        Assert.Equal(LanguageManager.Instance.GetText("181"), guide.m_Text.text);
        guide.Btn_Click();
        item.Btn_ItemClick();
        Assert.Equal(LanguageManager.Instance.GetText("182"), guide.m_Text.text);
        guide.Btn_Click();
        // After the last step the guide hides and the HasGuide setting is stored as true; only
        // then is the man used for the win.
        Assert.False(guide.gameObject.activeInHierarchy);
        Assert.True(GameDataManager.GetSetttingData("HasGuide", false));
        m.Btn_Man();
        Host.Run(4);
        Game.Won(1);
        Game.NoErrors();
    }

    [Fact]
    public void Level2HelmetSwapsThenKeyRidesOffOrNoHelmetFails()
    {
        Mission18 m = Game.Play<Mission18>(MissionName.Mission2);
        Game.Select("BagM2Item4"); m.Btn_Man();
        Game.Select("BagM2Item5"); m.Btn_GiveItem();
        // Giving BagM2Item5 while BagM2Item4 is on the man puts BagM2Item4 back in the bag and
        // shows ManHelmet[2]. A second Btn_GiveItem returns BagM2Item5 and shows ManHelmet[0].
        Assert.True(Game.Bag.ConatinsItem("BagM2Item4"));
        Assert.True(m.ManHelmet[2].color.a == 1 && m.ManHelmet[1].color.a == 0);
        m.Btn_GiveItem();
        Assert.True(Game.Bag.ConatinsItem("BagM2Item5") && m.ManHelmet[0].color.a == 1);
        Host.Run(0.6f);
        // BagM2Item5 is picked out of the bag again and given before BagM2Item2 on the man wins.
        Game.Pick("BagM2Item5"); m.Btn_GiveItem();
        Game.Select("BagM2Item2"); m.Btn_Man();
        Host.Run(3.5f);
        Game.Won(2);

        m = Restart<Mission18>();
        // Giving BagM2Item2 without the earlier steps shows Fail1 and loses with CollectM2Fail1.
        Game.Select("BagM2Item2"); m.Btn_GiveItem();
        Host.Run(3);
        Assert.True(m.Fail1.activeSelf);
        Game.Lost(5, "CollectM2Fail1");
        Game.NoErrors();
    }

    [Fact]
    public void Level3UmbrellaThenItemOrNoUmbrellaFails()
    {
        Mission23 m = Game.Play<Mission23>(MissionName.Mission3);
        Game.Select("BagM3Item3"); m.Btn_Man();
        // BagM3Item3 on the man enables the Umbrella image. The restart below skips it, and the
        // same final item then ends on FailNoUmbrella.
        Assert.True(m.Umbrella.enabled);
        Game.Select("BagM10Item10"); m.Btn_Man();
        Host.Run(4);
        Game.Won(3);

        m = Restart<Mission23>();
        Assert.False(m.FailNoUmbrella.activeSelf || m.ManUmbrella.gameObject.activeSelf);
        Game.Select("BagM10Item10"); m.Btn_Man();
        Host.Run(4);
        Assert.True(m.FailNoUmbrella.activeSelf);
        Game.Lost(6, "CollectM3Fail1");
        Game.NoErrors();
    }

    [Fact]
    public void Level4ThreeListedItemsWinWrongItemOrOverloadFails()
    {
        Mission20 m = Game.Play<Mission20>(MissionName.Mission4);
        // The three listed items, given in this order, win. The first failure swaps the middle one
        // for BagM10Item1.
        foreach (string item in new[] { "BagM10Item6", "BagM10Item7", "BagM10Item10" }) { Game.Select(item); m.Btn_Man(); }
        Host.Run(4);
        Game.Won(4);

        m = Restart<Mission20>();
        Assert.False(m.CustomerAngry.activeSelf || m.ManWalk.activeSelf || m.CustomerItem[1].activeSelf);
        foreach (string item in new[] { "BagM10Item6", "BagM10Item1", "BagM10Item10" }) { Game.Select(item); m.Btn_Man(); }
        Host.Run(6);
        // Only the slot for the wrong item, CustomerItem[1], stays shown, and the customer turns
        // angry.
        Assert.Equal(new[] { false, true, false }, Array.ConvertAll(m.CustomerItem, c => c.activeSelf));
        Assert.True(m.CustomerAngry.activeSelf);
        Game.Lost(10, "CollectM4Fail1");

        m = Restart<Mission20>();
        for (int i = 0; i < 4; i++) m.Btn_AddBagLoad(i);
        // Four loads show PlasticBag[3] and hide PlasticBag[2]. The fifth, index 4, loses with
        // CollectM4Fail2.
        Assert.True(m.PlasticBag[3].color.a == 1 && m.PlasticBag[2].color.a == 0);
        m.Btn_AddBagLoad(4);
        Host.Run(4);
        Game.Lost(9, "CollectM4Fail2");
        Game.NoErrors();
    }

    [Fact]
    public void Level5CoverPickedAndPutBackWinsElseTripOrDrop()
    {
        Mission17 m = Game.Play<Mission17>(MissionName.Mission5);
        // The item is taken through the level's own OperationGet rather than handed over, then put
        // back with Btn_PutItem before the man is used.
        Click(m.BagM1Item1.GetComponent<OperationGet>());
        Host.Run(0.6f);
        Game.Pick("BagM1Item1");
        m.Btn_PutItem();
        Assert.Equal(1, m.PutItem[0].color.a);
        Game.Select("BagM1Item2"); m.Btn_Man();
        Host.Run(4);
        Game.Won(5);

        m = Restart<Mission17>();
        Assert.False(m.M1Trip1.gameObject.activeSelf || m.M1Trip2.gameObject.activeSelf || m.M1Drop.gameObject.activeSelf);
        // Going straight to the man shows M1Trip2.
        Game.Select("BagM1Item2"); m.Btn_Man();
        Host.Run(3);
        Assert.True(m.M1Trip2.gameObject.activeSelf);
        Game.Lost(0, "CollectM5Fail1");

        m = Restart<Mission17>();
        // Here the item is taken but never put back before the man is used, and that path loses
        // with CollectM5Fail2.
        Click(m.BagM1Item1.GetComponent<OperationGet>());
        Game.Select("BagM1Item2"); m.Btn_Man();
        Host.Run(3);
        Game.Lost(1, "CollectM5Fail2");
        Game.NoErrors();
    }

    [Fact]
    public void Level6WeatherClearedWinsElseUmbrellaBlowsOrNoUmbrella()
    {
        Mission19 m = Game.Play<Mission19>(MissionName.Mission6);
        // The Weather child is found by name under the level and clicked through its OperationGet.
        // After that, the man wins without ManUmbrella showing.
        Click(m.transform.Find("Weather").GetComponent<OperationGet>());
        Game.Select("BagM10Item10"); m.Btn_Man();
        Host.Run(4);
        Game.Won(6);
        Assert.False(m.ManUmbrella.gameObject.activeSelf);

        m = Restart<Mission19>();
        // Using BagM3Item3 on the man before the final item ends on FailUmbrella instead.
        Game.Select("BagM3Item3"); m.Btn_Man();
        Game.Select("BagM10Item10"); m.Btn_Man();
        Host.Run(5);
        Assert.True(m.FailUmbrella.activeSelf);
        Game.Lost(7, "CollectM6Fail1");

        m = Restart<Mission19>();
        Assert.False(m.FailNoUmbrella.gameObject.activeSelf || m.ManUmbrella.gameObject.activeSelf);
        Game.Select("BagM10Item10"); m.Btn_Man();
        Host.Run(4);
        Assert.True(m.FailNoUmbrella.gameObject.activeSelf);
        Game.Lost(6, "CollectM6Fail2");
        Game.NoErrors();
    }
}
