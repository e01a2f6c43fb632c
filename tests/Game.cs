// Boots the game for a test the way the Player does: a fresh scene and a fresh persistent-data folder,
// the Main Camera and the GameManager object, then frames until the start window shows.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Tests run one at a time, by the assembly attribute above, because they all share the Host and
/// the game's singletons.
/// </summary>
static class Game
{
    public static void Boot(string dataPath = null)
    {
        // The Host is reset before anything is created, so objects from an earlier test are gone.
        Host.Reset();
        // TipManager outlives a scene, as in Unity: a new start in one process begins with no hints read yet.
        typeof(TipManager).GetField("m_GameTips", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(TipManager.Instance, null);
        // With no path, each boot gets a new empty folder, so saves never leak between tests.
        // Passing a path reuses its saves.
        Host.PersistentDataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        GameObject camera = new GameObject("Main Camera");
        // The tag makes this camera the one Camera.main returns.
        Host.SetTag(camera, "MainCamera");
        camera.AddComponent<Camera>();
        new GameObject("GameManager").AddComponent<GameManager>();
        Host.Run(3);
    }

    /// <summary>Boots, starts the level as the start window does, and lets it open.</summary>
    public static T Play<T>(MissionName mission) where T : MissionBase
    {
        Boot();
        GameManager.Instance.StartMission(mission);
        Host.Run(1);
        // This throws InvalidCastException if the level's component is not a T.
        return (T)MissionManager.Instance.m_MissionNow;
    }

    public static W Window<W>(WindowName name) where W : WindowBase => WindowManager.Instance.GetWindow<W>(name);

    public static Window_Bag Bag => Window<Window_Bag>(WindowName.Window_Bag);

    /// <summary>The result window is open as success.</summary>
    public static void AssertSuccess()
    {
        Window_Result result = Window<Window_Result>(WindowName.Window_Result);
        Assert.True(result != null && result.gameObject.activeInHierarchy, "result window not open");
        // m_ResultGos[0] is the success view and [1] is the failure view.
        Assert.True(result.m_ResultGos[0].activeSelf, "result is not success");
    }

    /// <summary>The result window is open as failure, showing that failure.</summary>
    public static void AssertFail(int index)
    {
        Window_Result result = Window<Window_Result>(WindowName.Window_Result);
        Assert.True(result != null && result.gameObject.activeInHierarchy, "result window not open");
        Assert.True(result.m_ResultGos[1].activeSelf, "result is not failure");
        Assert.True(result.m_FailAnim[index].activeSelf, "failure " + index + " not shown");
    }

    /// <summary>The level is won: success shown, the progress saved, no error logged.</summary>
    public static void Won(int level)
    {
        AssertSuccess();
        // The saved progress equals the number of the level just won.
        Assert.Equal(level, GameDataManager.Mission);
        NoErrors();
    }

    /// <summary>The level is lost: that failure shown, its collection entry saved, no error logged.</summary>
    public static void Lost(int index, string collect)
    {
        AssertFail(index);
        Assert.True(GameDataManager.GetCollectData(collect, false), collect);
        NoErrors();
    }

    /// <summary>Wires the action into the trigger, as a prefab's event list would.</summary>
    public static EventTrigger Listen(EventTrigger trigger, Action action)
    {
        ((UnityEngine.Events.UnityEvent)typeof(EventTrigger).GetField("m_CallEvent", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(trigger)).AddListener(action.Invoke);
        return trigger;
    }

    public static void NoErrors() => Assert.True(Host.Errors.Count == 0, string.Join("\n", Host.Errors));

    /// <summary>Clicks the bag slot holding that item.</summary>
    public static void Pick(string item)
    {
        foreach (Transform t in Host.Children(Bag.m_VerticalTrans))
            if (t.GetComponent<BagItem>() is BagItem b && b.gameObject.activeSelf && b.m_Info?.m_ItemName == item) { b.Btn_ItemClick(); return; }
        Assert.Fail(item + " not in the bag");
    }

    /// <summary>The item flies into the bag, then its slot is clicked.</summary>
    public static void Select(string item)
    {
        Bag.GetItem(GameDataManager.GetItemInfo(item));
        // The fly-in takes about 0.6 s, and the slot can only be clicked after it.
        Host.Run(0.6f);
        Pick(item);
    }
}
