// Jobs 43-56: the locks, drags, panels, pops and operations, built in an open level as a prefab holds them.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class PartsTests
{
    const string Key = "BagM1Item1", Prize = "BagM1Item2";

    // A part on a new image under parent, its unset serialized arrays empty and strings "" as a prefab gives them.
    static T Part<T>(Transform parent, string name = "part") where T : Component
    {
        GameObject go = Img(parent, name).gameObject;
        T c = go.GetComponent<T>() ?? go.AddComponent<T>();
        for (Type t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (f.GetValue(c) == null && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && (f.FieldType.IsArray || f.FieldType == typeof(string)))
                    f.SetValue(c, f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), 0) : "");
        return c;
    }

    static Image Img(Transform parent, string name = "img")
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go.AddComponent<Image>();
    }

    static Image[] Imgs(Transform parent, int n) => Enumerable.Range(0, n).Select(i => Img(parent, "img" + i)).ToArray();

    static Sprite[] Sprites(int n) => Enumerable.Range(0, n).Select(i => AssetBundleManager.Instance.LoadAsset<Sprite>(AssetBundleNames.textures, "s" + i)).ToArray();

    static Transform Level() => MissionManager.Instance.m_MissionNow.transform;

    // Level 6 open, the key item in the bag, and the lock placed in it and opened through MissionManager.
    static T Lock<T>(int triggers, Action<T> set) where T : LockBase
    {
        Game.Play<MissionBase>(MissionName.Mission6);
        Game.Bag.GetItem(GameDataManager.GetItemInfo(Key));
        T lk = Part<T>(Level(), typeof(T).Name);
        lk.m_Triggers = Imgs(lk.transform, triggers);
        lk.m_OperationName = "LockOpened";
        lk.m_CompleteClose = true;
        lk.m_DeleteItemNames = new[] { Key };
        lk.m_GetItemNames = new[] { Prize };
        lk.m_Visiable = new[] { Img(Level(), "shown") };
        lk.m_Visiable[0].gameObject.SetActive(false);
        set(lk);
        lk.Btn_Open();
        Host.Run(0.1f);
        Assert.Same(MissionManager.Instance.m_PopPanel, lk.transform.parent);
        Assert.True(lk.gameObject.activeInHierarchy);
        return lk;
    }

    static void AssertOpen(LockBase lk, bool open)
    {
        Host.Run(0.5f);
        Assert.Equal(open, GameDataManager.GetOperation("LockOpened"));
        Assert.Equal(!open, lk.gameObject.activeSelf);
        Assert.Equal(!open, Game.Bag.ConatinsItem(Key));
        Assert.Equal(open, Game.Bag.ConatinsItem(Prize));
        Assert.Equal(open, lk.m_Visiable[0].gameObject.activeSelf);
        if (open) Assert.All(lk.m_Triggers, t => Assert.False(t.raycastTarget));
        Assert.True(Host.Errors.Count == 0, string.Join("\n", Host.Errors));
    }

    static void Drag(Component c, float dx, float dy)
    {
        var e = new PointerEventData(EventSystem.current) { delta = new Vector2(dx, dy) };
        c.GetComponent<IBeginDragHandler>().OnBeginDrag(e);
        c.GetComponent<IDragHandler>().OnDrag(e);
        c.GetComponent<IEndDragHandler>().OnEndDrag(e);
    }

    static void Click(Component c) => c.GetComponent<IPointerClickHandler>().OnPointerClick(new PointerEventData(EventSystem.current));

    [Fact]
    public void ClickLockOpensOnItsOrderAndFlashesOnAWrongOne()
    {
        var lk = Lock<LockClickBase>(3, l => l.m_Key = "201");
        foreach (int i in new[] { 2, 2, 1 }) lk.m_Triggers[i].GetComponent<Button>().onClick.Invoke();
        Assert.All(lk.m_Triggers, t => Assert.False(t.raycastTarget));
        AssertOpen(lk, false);
        Assert.All(lk.m_Triggers, t => Assert.True(t.raycastTarget && t.color.Equals(Color.white)));
        foreach (int i in new[] { 2, 0, 1 }) lk.m_Triggers[i].GetComponent<Button>().onClick.Invoke();
        AssertOpen(lk, true);
    }
}
