/*
 * Checks the start screen after boot and the flow from it into levels and back, using the Game
 * helpers and host time.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void BootShowsStartWindowWithNoError()
    {
        Game.Boot();
        Window_Start start = Game.Window<Window_Start>(WindowName.Window_Start);
        Assert.True(start.gameObject.activeInHierarchy);
        // A fresh boot shows 0/24; after leaving level two it shows 1/24.
        Assert.Equal("0/24", start.m_MissionText.text);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void StartWindowStartsLevelOneThenLaterLevelsShowHint()
    {
        Game.Boot();
        Window_Start start = Game.Window<Window_Start>(WindowName.Window_Start);
        // Btn_Start needs a second of host time to hide the start window and enter Mission1, where
        // the bag has no tip button; from Mission2 on the button shows.
        start.Btn_Start();
        Host.Run(1);
        Assert.False(start.gameObject.activeInHierarchy);
        Assert.Equal(MissionName.Mission1, MissionManager.Instance.m_MissionNow.m_MissionName);
        Assert.True(Game.Bag.gameObject.activeInHierarchy);
        Assert.False(Game.Bag.BtnTip.gameObject.activeSelf);

        GameManager.Instance.StartMission(MissionName.Mission2);
        Host.Run(1);
        Assert.True(Game.Bag.BtnTip.gameObject.activeSelf);
        GameManager.Instance.BackToStart();
        Host.Run(1);
        Assert.True(start.gameObject.activeInHierarchy);
        Assert.Equal("1/24", start.m_MissionText.text);

        start.Btn_Setting();
        Assert.True(Game.Window<Window_Setting>(WindowName.Window_Setting).gameObject.activeInHierarchy);
        Assert.Empty(Host.Errors);
    }
}
