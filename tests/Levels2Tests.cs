/*
 * Plays levels 7 to 12. Each test runs the winning path, then one failure on a fresh copy of the
 * same level opened with Game.Play again, not through the restart button. Every run lets 2.5 s
 * pass before any input. A win is checked by Game.AssertSuccess and by GameDataManager.Mission
 * reaching the level's number. A loss is checked by Game.AssertFail and by the matching collect
 * flag being stored. Clicks on OperationGet parts go straight to OnPointerClick with a null event.
 */
using UnityEngine;
using Xunit;

public class Levels2Tests
{
    [Fact]
    public void Level7HelmetWinsAndYellowHelmetFails()
    {
        Mission2 m = Game.Play<Mission2>(MissionName.Mission7);
        Host.Run(2.5f);
        Game.Select("BagM2Item3");
        // Btn_Watermelon is pressed twice with BagM2Item3 selected. A second later BagM2Item1 is
        // picked from the bag for the man.
        m.Btn_Watermelon();
        m.Btn_Watermelon();
        Host.Run(1);
        Game.Pick("BagM2Item1");
        m.Btn_Man();
        Game.Select("BagM2Item2");
        m.Btn_Man();
        Host.Run(4);
        Game.AssertSuccess();
        Assert.Equal(7, GameDataManager.Mission);
        Game.NoErrors();

        m = Game.Play<Mission2>(MissionName.Mission7);
        Host.Run(2.5f);
        // The failure path gives BagM2Item2 to the man without any of the earlier steps.
        Game.Select("BagM2Item2");
        m.Btn_Man();
        Host.Run(3);
        Game.AssertFail(3);
        Assert.True(GameDataManager.GetCollectData("CollectM7Fail2", false));
        Game.NoErrors();
    }

    [Fact]
    public void Level8WeatherIceAndUmbrellaWinsAndNoUmbrellaFails()
    {
        Mission3 m = Game.Play<Mission3>(MissionName.Mission8);
        Host.Run(2.5f);
        // The weather button's OperationGet is clicked first. Then BagM3Item1, BagM3Item3 and
        // BagM3Item4 go to the man in that order.
        m.transform.Find("BtnWeather").GetComponent<OperationGet>().OnPointerClick(null);
        Game.Select("BagM3Item1");
        m.Btn_Man();
        Game.Select("BagM3Item3");
        m.Btn_Man();
        Game.Select("BagM3Item4");
        m.Btn_Man();
        Host.Run(3);
        Game.AssertSuccess();
        Assert.Equal(8, GameDataManager.Mission);
        Game.NoErrors();

        m = Game.Play<Mission3>(MissionName.Mission8);
        Host.Run(2.5f);
        // Giving only BagM3Item4 loses after 3.5 s.
        Game.Select("BagM3Item4");
        m.Btn_Man();
        Host.Run(3.5f);
        Game.AssertFail(6);
        Assert.True(GameDataManager.GetCollectData("CollectM8Fail3", false));
        Game.NoErrors();
    }

    [Fact]
    public void Level9BothCarsAwayWinsAndPlantFails()
    {
        Mission25 m = Game.Play<Mission25>(MissionName.Mission9);
        Host.Run(2.5f);
        Game.Select("BagM6Item3");
        m.Btn_Car(1);
        // The same item is selected again before the second car, and the win is checked 5 s after
        // both.
        Game.Select("BagM6Item3");
        m.Btn_Car(2);
        Host.Run(5);
        Game.AssertSuccess();
        Assert.Equal(9, GameDataManager.Mission);
        Game.NoErrors();

        m = Game.Play<Mission25>(MissionName.Mission9);
        Host.Run(2.5f);
        m.Btn_Plant(2);
        Host.Run(3);
        Game.AssertFail(21);
        Assert.True(GameDataManager.GetCollectData("CollectM9Fail2", false));
        Game.NoErrors();
    }

    [Fact]
    public void Level10SmokingPorterLetsThroughAndWindowDropFails()
    {
        Mission21 m = Game.Play<Mission21>(MissionName.Mission10);
        Host.Run(2.5f);
        Game.Select("BagM11Item2");
        m.Btn_Porter();
        // Btn_Door follows the porter with no wait between them.
        m.Btn_Door();
        Host.Run(1);
        Game.AssertSuccess();
        Assert.Equal(10, GameDataManager.Mission);
        Game.NoErrors();

        m = Game.Play<Mission21>(MissionName.Mission10);
        Host.Run(2.5f);
        // Using the tree and then the window loses.
        m.Btn_OnTree();
        m.Btn_Window();
        Host.Run(4);
        Game.AssertFail(11);
        Assert.True(GameDataManager.GetCollectData("CollectM10Fail2", false));
        Game.NoErrors();
    }

    [Fact]
    public void Level11StairsToFourThenLiftWinsAndEarlyLiftFails()
    {
        Mission26 m = Game.Play<Mission26>(MissionName.Mission11);
        Host.Run(2.5f);
        // Three floor climbs, each given 1.1 s, come before the elevator is opened and its button
        // 12 pressed. The second run presses the same button without climbing and fails.
        for (int i = 0; i < 3; i++) { m.Btn_UpFloor(); Host.Run(1.1f); }
        m.PopElevator.Btn_Open();
        m.Btn_ElevatorButton(12);
        Host.Run(3.5f);
        Game.AssertSuccess();
        Assert.Equal(11, GameDataManager.Mission);
        Game.NoErrors();

        m = Game.Play<Mission26>(MissionName.Mission11);
        Host.Run(2.5f);
        m.PopElevator.Btn_Open();
        m.Btn_ElevatorButton(12);
        Host.Run(6);
        Game.AssertFail(30);
        Assert.True(GameDataManager.GetCollectData("CollectM12Fail2", false));
        Game.NoErrors();
    }

    [Fact]
    public void Level12MeltedIceAndFullPancakeWinsAndTorchOnManFails()
    {
        Mission4 m = Game.Play<Mission4>(MissionName.Mission12);
        Host.Run(2.5f);
        Game.Select("BagM4Item1");
        m.Btn_Chicken();
        // BagM4Item2 is taken through its OperationGet, then after a second is picked and used on
        // the ground.
        m.GetBagM4Item2.GetComponent<OperationGet>().OnPointerClick(null);
        Host.Run(1);
        Game.Pick("BagM4Item2");
        m.Btn_Ground();
        Game.Select("BagM4Item1");
        m.Btn_Pancakes();
        Game.Select("BagM4Item3");
        // BagM4Item3 is used on the pancakes twice in a row, and after a second BagM4Item7 is
        // picked and given to the man.
        m.Btn_Pancakes();
        m.Btn_Pancakes();
        Host.Run(1);
        Game.Pick("BagM4Item7");
        m.Btn_Man();
        Host.Run(3);
        Game.AssertSuccess();
        Assert.Equal(12, GameDataManager.Mission);
        Game.NoErrors();

        m = Game.Play<Mission4>(MissionName.Mission12);
        Host.Run(2.5f);
        Game.Select("BagM4Item1");
        // Using BagM4Item1 on the man at once loses within 1.5 s.
        m.Btn_Man();
        Host.Run(1.5f);
        Game.AssertFail(15);
        Assert.True(GameDataManager.GetCollectData("CollectM13Fail3", false));
        Game.NoErrors();
    }
}
