/*
 * Plays levels 13 to 18 with items added to the bag directly. Give calls Bag.GetItem with false as
 * its second argument, and Use selects the returned entry, so no time passes between getting an
 * item and using it. Each test opens the level twice with Game.Play. The first run checks the win
 * with Game.Won, the second one failure with Game.Lost, and Host.Run waits between steps.
 */
using UnityEngine;
using Xunit;

// Levels 13-18: each level's winning path and one of its failures, played through the level's own handlers.
public class Levels3Tests
{
    static BagItem Give(string name) => Game.Bag.GetItem(GameDataManager.GetItemInfo(name), false);
    static void Use(string name) => Game.Bag.SelectItem(Give(name));

    [Fact]
    public void Level13_BoneForTheDogThenGo_FlowersPickedThrice()
    {
        var m = Game.Play<Mission22>(MissionName.Mission13);
        Use("BagM12Item3"); m.Btn_Dog(); Host.Run(0.5f);
        m.Btn_Go(); Host.Run(4);
        Game.Won(13);

        m = Game.Play<Mission22>(MissionName.Mission13);
        // Two flower clicks leave BigMom hidden; only the third loses.
        m.Btn_Flower(); m.Btn_Flower(); Host.Run(1.5f);
        Assert.False(m.BigMom.activeSelf);
        m.Btn_Flower(); Host.Run(1.5f);
        Game.Lost(17, "CollectM14Fail1");
    }

    [Fact]
    public void Level14_StoneSendsZombiesAwayThenMan_ManBeforeZombiesLeave()
    {
        var m = Game.Play<Mission24>(MissionName.Mission14);
        Host.Run(2);
        // BagM8Item1 is used twice: first on the zombies, then 2.5 s later on the man.
        Use("BagM8Item1"); m.Btn_Zombies(); Host.Run(2.5f);
        Use("BagM8Item1"); m.Btn_Man(); Host.Run(3.5f);
        Game.Won(14);

        m = Game.Play<Mission24>(MissionName.Mission14);
        Host.Run(2);
        // Giving it to the man first loses.
        Use("BagM8Item1"); m.Btn_Man(); Host.Run(3);
        Game.Lost(28, "CollectM15Fail2");
    }

    [Fact]
    public void Level15_UmbrellaAndWaterLastTheRun_NoUmbrellaRunsDry()
    {
        var m = Game.Play<Mission5>(MissionName.Mission15);
        Host.Run(2);
        Use("BagM5Item1"); m.Btn_Man(); Host.Run(0.5f);
        Use("BagM5Item2"); m.Btn_Man();
        // After BagM5Item2, the man's frame list starts with ManAnimSprites[2], compared by
        // reference.
        Assert.Same(m.ManAnimSprites[2], m.Man.m_PlayFrame.m_SpriteList[0]);
        Host.Run(3.5f);
        // BagM5Item3 goes to the man twice, 4 s apart, and the win is checked 5 s after the second
        // time.
        Use("BagM5Item3"); m.Btn_Man(); Host.Run(4);
        Use("BagM5Item3"); m.Btn_Man(); Host.Run(5);
        Game.Won(15);

        m = Game.Play<Mission5>(MissionName.Mission15);
        Host.Run(2);
        // With only BagM5Item1 given, 8 s of running end in the loss.
        Use("BagM5Item1"); m.Btn_Man(); Host.Run(8);
        Game.Lost(19, "CollectM16Fail2");
    }

    [Fact]
    public void Level16_MagnifierThenWebOnSpiderMan_HonkThrice()
    {
        var m = Game.Play<Mission6>(MissionName.Mission16);
        Host.Run(2);
        Use("BagM6Item2"); m.Btn_Man(); Host.Run(1);
        // BagM6Item2 on the man brings up SpiderMan[0], which the next item is used on.
        Assert.True(m.SpiderMan[0].activeSelf);
        Use("BagM6Item3"); m.Btn_SpriderMan(); Host.Run(6);
        Game.Won(16);

        m = Game.Play<Mission6>(MissionName.Mission16);
        Host.Run(2);
        // Two presses on the man leave FailAnim[0] hidden; the third loses.
        m.Btn_Man(); m.Btn_Man(); Host.Run(1.5f);
        Assert.False(m.FailAnim[0].activeSelf);
        m.Btn_Man(); Host.Run(1.5f);
        Game.Lost(20, "CollectM17Fail1");
    }

    [Fact]
    public void Level17_RightItemToMan_DurianCutWithoutScarf()
    {
        var m = Game.Play<Mission7>(MissionName.Mission17);
        Host.Run(2);
        Use("BagM7Item1"); m.Btn_Man(); Host.Run(3);
        Game.Won(17);

        m = Game.Play<Mission7>(MissionName.Mission17);
        Host.Run(2);
        // BagM7Item4 on the durian loses within 2 s.
        Use("BagM7Item4"); m.Btn_Durian(); Host.Run(2);
        Game.Lost(26, "CollectM18Fail1");
    }

    [Fact]
    public void Level18_BrideThenZombieDisguise_ManWithoutDisguise()
    {
        var m = Game.Play<Mission8>(MissionName.Mission18);
        Host.Run(2);
        Use("BagM8Item4"); m.Btn_Zombies(); Host.Run(3.5f);
        // BagM8Item5 on the man comes before BagM8Item1 through Btn_ManZombie. The failure skips
        // BagM8Item5 and gives BagM8Item1 to the man.
        Use("BagM8Item5"); m.Btn_Man();
        Use("BagM8Item1"); m.Btn_ManZombie(); Host.Run(3);
        Game.Won(18);

        m = Game.Play<Mission8>(MissionName.Mission18);
        Host.Run(2);
        Use("BagM8Item4"); m.Btn_Zombies(); Host.Run(3.5f);
        Use("BagM8Item1"); m.Btn_Man(); Host.Run(5.5f);
        Game.Lost(28, "CollectM19Fail3");
    }
}
