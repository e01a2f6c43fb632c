using UnityEngine;
using Xunit;

public class Levels4Tests
{
    static void Select(string item)
    {
        Game.Bag.SelectItem(Game.Bag.GetItem(GameDataManager.GetItemInfo(item)));
        Host.Run(0.6f);
    }

    static void NoErrors() => Assert.True(Host.Errors.Count == 0, string.Join("\n", Host.Errors));

    [Fact]
    public void Level19Mission9()
    {
        Mission9 m = Game.Play<Mission9>(MissionName.Mission19);
        Host.Run(2.5f);
        Select("BagM9Item2");
        m.Btn_SetItem();
        m.Btn_ElevatorButton(12);
        Host.Run(3);
        NoErrors(); Game.AssertSuccess();
        Assert.Equal(19, GameDataManager.Mission);
        NoErrors();

        m = Game.Play<Mission9>(MissionName.Mission19);
        for (int i = 0; i < 4; i++) { m.Btn_UpFloor(); Host.Run(1.5f); }
        Host.Run(2.5f);
        NoErrors(); Game.AssertFail(29);
        Assert.True(GameDataManager.GetCollectData("CollectM21Fail1", false));
        NoErrors();
    }
}
