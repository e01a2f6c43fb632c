/*
 * Plays levels 19 to 24. Each test runs a winning path and then failures on fresh copies of the
 * level, calling Game.NoErrors before checking Game.AssertSuccess with GameDataManager.Mission, or
 * Game.AssertFail with a stored collect flag. Winning level 24 also finishes the game: the result
 * window shows its pass-level panel, PassAllLevel is set, and the start window then reads 24/24. A
 * separate test times level 24's freezer while the socket is pressed on and off.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class Levels4Tests
{
    [Fact]
    public void Level19Mission9()
    {
        Mission9 m = Game.Play<Mission9>(MissionName.Mission19);
        Host.Run(2.5f);
        Game.Select("BagM9Item2");
        m.Btn_SetItem();
        m.Btn_ElevatorButton(12);
        Host.Run(3);
        Game.NoErrors(); Game.AssertSuccess();
        Assert.Equal(19, GameDataManager.Mission);

        m = Game.Play<Mission9>(MissionName.Mission19);
        // Four floor climbs of 1.5 s each, with no item used, then 2.5 s more, end in a failure.
        for (int i = 0; i < 4; i++) { m.Btn_UpFloor(); Host.Run(1.5f); }
        Host.Run(2.5f);
        Game.NoErrors(); Game.AssertFail(29);
        Assert.True(GameDataManager.GetCollectData("CollectM21Fail1", false));
    }

    [Fact]
    public void Level20Mission11()
    {
        Mission11 m = Game.Play<Mission11>(MissionName.Mission20);
        Host.Run(2);
        Game.Select("BagM11Item1");
        m.Btn_Man();
        m.Btn_Door();
        Host.Run(1.5f);
        Game.NoErrors(); Game.AssertSuccess();
        Assert.Equal(20, GameDataManager.Mission);

        m = Game.Play<Mission11>(MissionName.Mission20);
        // Selecting BagM11Item3 and then BagM11Item4 leaves BagM11Item5 in the bag in place of
        // both. That item is then picked and used on the porter, which loses.
        Game.Select("BagM11Item3");
        Game.Select("BagM11Item4");
        Assert.True(Game.Bag.ConatinsItem("BagM11Item5") && !Game.Bag.ConatinsItem("BagM11Item3") && !Game.Bag.ConatinsItem("BagM11Item4"));
        Game.Pick("BagM11Item5");
        m.Btn_Porter();
        Host.Run(1.5f);
        Game.NoErrors(); Game.AssertFail(12);
        Assert.True(GameDataManager.GetCollectData("CollectM22Fail1", false));
    }

    [Fact]
    public void Level21Mission12()
    {
        Mission12 m = Game.Play<Mission12>(MissionName.Mission21);
        Game.Select("BagM12Item1");
        m.Btn_Dog();
        Host.Run(1.6f);
        // Btn_Go comes 1.6 s after the item is used on the dog.
        m.Btn_Go();
        Host.Run(3);
        Game.NoErrors(); Game.AssertSuccess();
        Assert.Equal(21, GameDataManager.Mission);

        m = Game.Play<Mission12>(MissionName.Mission21);
        // Three flower clicks in a row, then 1.5 s, lose.
        for (int i = 0; i < 3; i++) m.Btn_Flower();
        Host.Run(1.5f);
        Game.NoErrors(); Game.AssertFail(17);
        Assert.True(GameDataManager.GetCollectData("CollectM23Fail1", false));
    }

    [Fact]
    public void Level22Mission13()
    {
        Mission13 m = Game.Play<Mission13>(MissionName.Mission22);
        Host.Run(2);
        Game.Pick("BagM13Item1");
        m.Btn_GiveWindow();
        Host.Run(0.5f);
        Game.NoErrors(); Game.AssertSuccess();
        Assert.Equal(22, GameDataManager.Mission);

        m = Game.Play<Mission13>(MissionName.Mission22);
        Game.Select("BagM13Item2"); m.Btn_Panel1Table();
        Game.Select("BagM13Item3"); m.Btn_Panel1Table();
        // BagM13Item2 and BagM13Item3 both go on the table, then BagM13Item3 is selected again for
        // Btn_Panel1UpChair.
        Game.Select("BagM13Item3"); m.Btn_Panel1UpChair();
        Host.Run(3.5f);
        Game.NoErrors(); Game.AssertFail(31);
        Assert.True(GameDataManager.GetCollectData("CollectM24Fail4", false));
    }

    [Fact]
    public void Level23Mission14()
    {
        Mission14 m = Game.Play<Mission14>(MissionName.Mission23);
        Game.Select("BagM14Item2"); m.Btn_Boxes(0);
        // Box 0 is pressed three times in the run. After the second and third presses, 0.6 s
        // passes and the next item is picked, first for the blue man, then for the man.
        m.Btn_Boxes(0);
        Host.Run(0.6f);
        Game.Pick("BagM14Item4"); m.Btn_BlueMan();
        Host.Run(1.2f);
        m.Btn_Boxes(0);
        Host.Run(0.6f);
        Game.Pick("BagM14Item1"); m.Btn_Man();
        Host.Run(3);
        Game.NoErrors(); Game.AssertSuccess();
        Assert.Equal(23, GameDataManager.Mission);

        m = Game.Play<Mission14>(MissionName.Mission23);
        Game.Select("BagM14Item3"); m.Btn_Man();
        Host.Run(3.5f);
        Game.NoErrors(); Game.AssertFail(35);
        Assert.True(GameDataManager.GetCollectData("CollectM25Fail2", false));
    }

    [Fact]
    public void Level24Mission15PassAll()
    {
        Game.Play<Mission15>(MissionName.Mission24);
        Game.Select("BagM15Item3");
        Host.Run(0.1f);
        // The phone is taken as BlueButton's parent before the click. Once the click hides it,
        // GameObject.Find, which only finds active objects, would no longer reach the button.
        GameObject phone = GameObject.Find("BlueButton").transform.parent.gameObject;
        GameObject.Find("BlueButton").GetComponent<Button>().onClick.Invoke();
        Assert.False(phone.activeSelf);
        // 9 s after the blue button, the last level's pass panel is expected on the result window.
        Host.Run(9);
        Game.NoErrors();
        Assert.True(Game.Window<Window_Result>(WindowName.Window_Result).PassLevelPanel.activeInHierarchy);
        Assert.True(GameDataManager.GetSetttingData("PassAllLevel", false));
        Game.Window<Window_Result>(WindowName.Window_Result).Btn_Other();
        Host.Run(1);
        // Btn_Other goes back to the start window, whose mission count now reads 24/24.
        Assert.Equal("24/24", Game.Window<Window_Start>(WindowName.Window_Start).m_MissionText.text);

        Game.Play<Mission15>(MissionName.Mission24);
        Game.Select("BagM15Item3");
        Host.Run(0.1f);
        // Pressing the yellow button instead loses with 40.
        GameObject.Find("YellowButton").GetComponent<Button>().onClick.Invoke();
        Host.Run(3);
        Game.NoErrors(); Game.AssertFail(40);
        Assert.True(GameDataManager.GetCollectData("CollectM26Fail4", false));

        Mission15 m = Game.Play<Mission15>(MissionName.Mission24);
        Assert.False(m.ManCookFallen.activeSelf);
        // After Btn_MovePanel(1), the second panel's Cooker is clicked through its OperationItem.
        // ManCookFallen, hidden at the start, then shows and the level loses.
        m.Btn_MovePanel(1);
        m.Panel2.transform.Find("Cooker").GetComponent<OperationItem>().OnPointerClick(null);
        Host.Run(3);
        Assert.True(m.ManCookFallen.activeSelf);
        Game.NoErrors(); Game.AssertFail(38);
        Assert.True(GameDataManager.GetCollectData("CollectM26Fail1", false));
    }

    [Fact]
    public void Level24FreezerWarmsOnlyWhileUnplugged()
    {
        Mission15 m = Game.Play<Mission15>(MissionName.Mission24);
        // Btn_Panel2Socket is pressed three times, with BagM15Item1 picked before the second
        // press. No result window is up after 6 s and then 10 s, or 5 s after the third press. The
        // failure comes 4 s later, so the 10 s stretch alone outlasts the 9 s after the third
        // press that end the level.
        m.Btn_Panel2Socket();
        Host.Run(6);
        Game.Pick("BagM15Item1"); m.Btn_Panel2Socket();
        Host.Run(10);
        Assert.Null(Game.Window<Window_Result>(WindowName.Window_Result));
        m.Btn_Panel2Socket();
        Host.Run(5);
        Assert.Null(Game.Window<Window_Result>(WindowName.Window_Result));
        Host.Run(4);
        Game.NoErrors(); Game.AssertFail(41);
    }
}
