/*
 * Runs game components inside the simulated Unity host and checks what they do. Each test boots a
 * fresh game, or a level through Game.Play. It builds objects the way a prefab would: Obj makes
 * them inactive, and Add fills the serialized defaults and the test's fields. The test then shows
 * the object, runs frames with Host.Run or Host.Frame, and checks positions, the shown frame or
 * sprite, texts, gold and saved values. Exceptions thrown inside a message or coroutine end up in
 * Host.Errors, so the closing Assert.Empty(Host.Errors) fails a test on any such error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class ComponentsTests
{
    // An object as a prefab holds it: made inactive under its parent, so Awake/OnEnable run once it is shown.
    static GameObject Obj(string name, Transform parent)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        // Passing false keeps the object's local position, rotation and scale rather than its
        // world ones, as prefab children do.
        go.transform.SetParent(parent, false);
        return go;
    }

    // A component with its serialized defaults as a prefab gives them (arrays empty, strings "", [Serializable] data new), then its fields set.
    static T Add<T>(GameObject go, Action<T> set = null) where T : Component
    {
        T c = go.AddComponent<T>();
        // Only public instance fields that are still null after AddComponent are filled. A field
        // that its initializer has already set keeps that value, so a string[] that nothing set
        // becomes a length-0 array.
        foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance).Where(f => f.GetValue(c) == null))
        {
            Type t = f.FieldType;
            if (t.IsArray) f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
            else if (t == typeof(string)) f.SetValue(c, "");
            else if (t.IsSerializable && !typeof(UnityEngine.Object).IsAssignableFrom(t)) f.SetValue(c, Activator.CreateInstance(t));
        }
        // The test's setter runs after the defaults, so it can rely on them. MakeCat, for example,
        // calls AddRange on m_SpriteList, which must already be non-null here.
        set?.Invoke(c);
        return c;
    }

    /// <summary>
    /// Only valid after Game.Play, while a mission is current.
    /// </summary>
    static Transform Level => MissionManager.Instance.m_MissionNow.transform;
    static Transform BootUi() { Game.Boot(); return MissionManager.Instance.m_MissionPanel; }
    static Vector2 Pos(Component c) => c.GetComponent<RectTransform>().anchoredPosition;

    [Fact]
    public void CursorMovesToAndFroWhileShown()
    {
        GameObject go = Obj("Cursor", BootUi());
        Add<ComponentCursorMove>(go, c => c.m_Direction = CursorDirection.Left);
        go.SetActive(true);
        // After half a second the cursor has reached its far point of 15 units left. The 1 after
        // the expected value is the number of decimal places compared.
        Host.Run(0.5f, 0.05f);
        Assert.Equal(-15, Pos(go.transform).x, 1);
        Host.Run(0.25f, 0.05f);
        float x = Pos(go.transform).x;
        // A quarter second later it is on its way back, strictly between the far point and the
        // start.
        Assert.InRange(x, -14, -1);
        go.SetActive(false);
        Host.Run(0.2f);
        // While hidden the cursor does not move, so its x is still exactly what it was.
        Assert.Equal(x, Pos(go.transform).x);
        go.SetActive(true);
        Host.Run(0.25f, 0.05f);
        // The quarter second before hiding and the quarter second after add up to the half second
        // the way back needs. It ends at 0 only if the motion resumes where it paused.
        Assert.Equal(0, Pos(go.transform).x, 1);
        Assert.Equal(0, Pos(go.transform).y);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void CursorDirections()
    {
        Transform ui = BootUi();
        // Each direction's far point is 15 units along its own axis, with the other coordinate
        // left at 0.
        foreach ((CursorDirection d, Vector2 end) in new[] { (CursorDirection.Down, new Vector2(0, -15)), (CursorDirection.Up, new Vector2(0, 15)), (CursorDirection.Right, new Vector2(15, 0)) })
        {
            GameObject go = Obj("Cursor" + d, ui);
            Add<ComponentCursorMove>(go, c => c.m_Direction = d);
            go.SetActive(true);
            Host.Run(0.5f);
            Assert.Equal(end.x, Pos(go.transform).x, 1);
            Assert.Equal(end.y, Pos(go.transform).y, 1);
        }
    }

    [Fact]
    public void ShownObjectShowsTopTextThenItHides()
    {
        GameObject go = Obj("Tip", BootUi());
        Add<ComponentEnableShowTop>(go, c => c.m_TextID = "104");
        go.SetActive(true);
        // The expected text comes from LanguageManager by the same id, so the check holds in any
        // system language.
        Assert.Equal(LanguageManager.Instance.GetText("104"), UIRoot.Instance.m_TopText.text);
        Assert.True(UIRoot.Instance.m_TopText.enabled);
        Host.Run(3.1f);
        Assert.False(UIRoot.Instance.m_TopText.enabled);
        Assert.Empty(Host.Errors);
    }

    /// <summary>
    /// Builds a lock with a skip component in the current level and opens its pop-up. The short run
    /// lets the bag show the skip button. The lock's operation name is what GetOperation checks
    /// later.
    /// </summary>
    static LockClickBase SkipLock(string skipId, bool completeClose)
    {
        GameObject go = Obj(skipId, Level);
        LockClickBase lk = Add<LockClickBase>(go, l => { l.m_Key = "1"; l.m_OperationName = "SkipLockOpen"; l.m_CompleteClose = completeClose; });
        Add<ComponentSkip>(go, s => s.m_SkipID = skipId);
        lk.Btn_Open();
        Host.Run(0.1f);
        return lk;
    }

    [Fact]
    public void SkipButtonPaysGoldAndOpensTheLock()
    {
        Game.Play<MissionBase>(MissionName.Mission2);
        GameDataManager.Gold = 5;
        LockClickBase lk = SkipLock("SkipTestLock", true);
        Window_Bag bag = Game.Bag;
        Assert.True(bag.m_SkipGo.activeSelf && bag.m_SkipBg.activeSelf);
        // The skip price is 10 gold, shown as "X10".
        Assert.Equal("X10", bag.m_SkipText.text);
        // less gold than the price: refused, the dialog turns to "not enough gold", and yes goes to the store
        bag.Btn_Skip();
        Window_CW cw = Game.Window<Window_CW>(WindowName.Window_CW);
        cw.Btn_CWYes();
        Assert.True(cw.gameObject.activeInHierarchy);
        Assert.Equal(LanguageManager.Instance.GetText("407"), cw.m_CWContent.text);
        // With 5 gold, which is below the price of 10, nothing is paid and the lock stays shown.
        Assert.Equal(5, GameDataManager.Gold);
        Assert.True(lk.gameObject.activeSelf);
        cw.Btn_CWYes();
        Window_Store store = Game.Window<Window_Store>(WindowName.Window_Store);
        Assert.True(store.gameObject.activeInHierarchy);
        store.Close();

        GameDataManager.Gold = 25;
        bag.Btn_Skip();
        Assert.True(cw.gameObject.activeInHierarchy);
        cw.Btn_CWYes();
        Host.Run(0.1f);
        // With 25 gold the paid skip costs 10, leaving 15.
        Assert.Equal(15, GameDataManager.Gold);
        // The skip id is the PlayerPrefs key, and 1 marks the lock as paid; SkipRules relies on
        // this.
        Assert.Equal(1, PlayerPrefs.GetInt("SkipTestLock", 0));
        Assert.True(GameDataManager.GetOperation("SkipLockOpen"));
        Assert.False(lk.gameObject.activeSelf);
        Assert.False(bag.m_SkipGo.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void SkipRules()
    {
        Game.Play<MissionBase>(MissionName.Mission2);
        // Saving the paid flag before the lock is built makes it start as already paid.
        PlayerPrefs.SetInt("PaidLock", 1);
        // paid once: no price shown, skips at once for free
        LockClickBase lk = SkipLock("PaidLock", false);
        Window_Bag bag = Game.Bag;
        Assert.True(bag.m_SkipGo.activeSelf);
        Assert.False(bag.m_SkipBg.activeSelf || bag.m_SkipText.enabled);
        bag.Btn_Skip();
        Host.Run(0.1f);
        Assert.True(GameDataManager.GetOperation("SkipLockOpen"));
        // Window returns null here because no confirmation window was ever created.
        Assert.Null(Game.Window<Window_CW>(WindowName.Window_CW));
        Assert.False(bag.m_SkipGo.activeSelf);
        Assert.False(lk.GetComponent<ComponentSkip>().enabled);
        Assert.Equal(0, GameDataManager.Gold);
        // opened by its own code: the skip button goes; closing the pop hides it too
        LockClickBase other = SkipLock("OtherLock", false);
        Assert.True(bag.m_SkipGo.activeSelf);
        // Clicking with 1, the lock's own key, opens it without a skip, so nothing is saved under
        // OtherLock.
        other.Btn_TriggerClick(1);
        Host.Run(0.1f);
        Assert.False(bag.m_SkipGo.activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("OtherLock", 0));
        LockClickBase third = SkipLock("ThirdLock", false);
        Assert.True(bag.m_SkipGo.activeSelf);
        third.Btn_Close();
        Assert.False(bag.m_SkipGo.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ClickPlaysItsSoundUnlessSoundIsOff()
    {
        GameObject go = Obj("Bell", BootUi());
        ComponentSound sound = Add<ComponentSound>(go, c => c.m_SoundName = "effect_DoorOpen");
        go.SetActive(true);
        // Counting the sounds before the click lets the second click, made with sound off, be
        // shown to add none.
        int n = Host.PlayedSounds.Count;
        sound.OnPointerClick(new PointerEventData(EventSystem.current));
        Assert.Equal("effect_DoorOpen", Host.PlayedSounds.Last());
        GameDataManager.IsOpenSound = false;
        sound.OnPointerClick(new PointerEventData(EventSystem.current));
        Assert.Equal(n + 1, Host.PlayedSounds.Count);
        Assert.Empty(Host.Errors);
    }

    /// <summary>
    /// Makes n inactive children and shows only the first. Shown gives the index of the first
    /// active frame, or -1 when none is active.
    /// </summary>
    static GameObject[] Frames(Transform parent, int n) =>
        Enumerable.Range(0, n).Select(i => { GameObject g = Obj("Frame" + i, parent); g.SetActive(i == 0); return g; }).ToArray();
    static int Shown(GameObject[] frames) => Array.FindIndex(frames, g => g.activeSelf);

    [Fact]
    public void ExchangeImagePlaysOnceThenCallsItsEvent()
    {
        GameObject go = Obj("Finger", BootUi());
        GameObject[] frames = Frames(go.transform, 3);
        int calls = 0;
        ExchangeImage ex = Add<ExchangeImage>(go, c => { c.play = frames; c.gameAnimType = GameAnimType.PlayOnce; c.UseEvents.AddListener(() => calls++); });
        go.SetActive(true);
        // Three seconds pass before PlayAnim and the first frame is still shown, so nothing plays
        // until PlayAnim is called.
        Host.Frame(3);
        Assert.Equal(0, Shown(frames));
        ex.PlayAnim();
        Host.Frame(1.9f);
        Assert.Equal(0, Shown(frames));
        Host.Frame(0.2f);
        // The switch to the next frame happens between 1.9 and 2.1 seconds after play.
        Assert.Equal(1, Shown(frames));
        Host.Frame(2.1f);
        Assert.Equal(2, Shown(frames));
        Assert.Equal(0, calls);
        // After the last frame a further 2.1 seconds and one more short frame are needed before
        // the event's call is counted.
        Host.Frame(2.1f);
        Host.Frame(0.1f);
        Assert.Equal(1, calls);
        ex.StopAnim();
        Host.Run(1);
        // After StopAnim no further call arrives, even after a full second.
        Assert.Equal(1, calls);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ExchangeImageShortLoopSwapsTwoImages()
    {
        GameObject go = Obj("Blink", BootUi());
        GameObject[] frames = Frames(go.transform, 2);
        ExchangeImage ex = Add<ExchangeImage>(go, c => { c.play = frames; c.gameAnimType = GameAnimType.ShortLoop; });
        go.SetActive(true);
        ex.PlayAnim();
        List<int> seen = new List<int>();
        // Each sample comes 0.31 seconds after the last, split into two frames. The shown image
        // alternates, starting from frame 0.
        for (int i = 0; i < 4; i++) { Host.Frame(0.2f); Host.Frame(0.11f); seen.Add(Shown(frames)); }
        Assert.Equal(new[] { 0, 1, 0, 1 }, seen);
        ex.StopAnim();
        Host.Run(1);
        // Stopping keeps the last frame shown (index 1) instead of going back to the first.
        Assert.Equal(1, Shown(frames));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TriggerEnterAndExitSwitchTheImageClickable()
    {
        Transform ui = BootUi();
        GameObject go = Obj("Zone", ui);
        Image img = Add<Image>(Obj("Target", ui));
        // Starts unclickable, so that entering the zone is what switches it on.
        img.raycastTarget = false;
        ColiderControl cc = Add<ColiderControl>(go, c => c.ControlImage = img);
        Collider2D other = Add<Collider2D>(Obj("Ball", ui));
        go.SetActive(true);
        cc.SendMessage("OnTriggerEnter2D", other);
        Assert.True(img.raycastTarget);
        cc.SendMessage("OnTriggerExit2D", other);
        Assert.False(img.raycastTarget);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AnimEndCallRunsItsWiredCallback()
    {
        GameObject go = Obj("Anim", BootUi());
        int calls = 0;
        // The setter wires the counter into the event before Awake runs. Each of the two Invoke
        // calls below adds one.
        AnimBase anim = Add<AnimBase>(go, a => Game.Listen(a.m_AnimEndCall, () => calls++));
        go.SetActive(true);
        anim.m_AnimEndCall.Invoke();
        anim.m_AnimEndCall.Invoke();
        Assert.Equal(2, calls);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void SpiderManIndexCyclesThroughFourPlaces()
    {
        Mission6 level = Game.Play<Mission6>(MissionName.Mission16);
        M6AnimControl anim = level.M6AnimIndex;
        Assert.Equal(1, anim.SpiderManIndex);
        List<int> seen = new List<int>();
        for (int i = 0; i < 5; i++) { anim.AddIndex(); seen.Add(anim.SpiderManIndex); }
        // From its start at 1 the index counts up to 4 and then wraps back to 1, never 0.
        Assert.Equal(new[] { 2, 3, 4, 1, 2 }, seen);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void SortTestSortsItsNumbersOnStart()
    {
        GameObject go = Obj("Sort", BootUi());
        Add<SortTest>(go);
        go.SetActive(true);
        Host.Run(0.1f);
        // Start logs the sorted numbers one per line; the last six log lines are compared.
        Assert.Equal(new[] { "0", "5", "78", "109", "159", "233" }, Host.Logs.TakeLast(6));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void BubbleAndSelectSortOrderAnyArray()
    {
        GameObject go = Obj("Sort", BootUi());
        SortTest sort = Add<SortTest>(go);
        // The fixed seed 7 makes the random cases the same on every run. Lengths run from 2 to 11
        // and values from -50 to 49, because Next's upper bound is exclusive.
        System.Random rnd = new System.Random(7);
        // Covers the edge cases: empty, one element, already sorted, reversed, and repeated
        // values.
        List<int[]> cases = new List<int[]> { new int[0], new[] { 4 }, new[] { 1, 2, 3 }, new[] { 9, 7, 5, 3, 1, 0 }, new[] { 2, 2, 1, 2, 1 } };
        for (int i = 0; i < 30; i++) cases.Add(Enumerable.Range(0, rnd.Next(2, 12)).Select(_ => rnd.Next(-50, 50)).ToArray());
        foreach (int[] a in cases)
        {
            // Each sort gets its own copy, and the result is read from that copy, so both sorts
            // must work in place. OrderBy leaves a untouched for the expected order.
            int[] expected = a.OrderBy(v => v).ToArray(), b = (int[])a.Clone(), s = (int[])a.Clone();
            sort.BubbleSort(b);
            sort.SelectSort(s);
            Assert.Equal(expected, b);
            Assert.Equal(expected, s);
        }
    }

    static Cat MakeCat(out Sprite[] sprites)
    {
        GameObject go = Obj("Cat", BootUi());
        Image img = Add<Image>(go);
        // Three sprites, CatRun0 to CatRun2, are loaded from the textures bundle.
        Sprite[] s = sprites = Enumerable.Range(0, 3).Select(i => AssetBundleManager.Instance.LoadAsset<Sprite>(AssetBundleNames.textures, "CatRun" + i)).ToArray();
        PlayFrameBySprites frames = Add<PlayFrameBySprites>(go, p => p.m_SpriteList.AddRange(s));
        Cat cat = Add<Cat>(go, c => { c.m_PlayFrame = frames; c.m_RectTransform = go.GetComponent<RectTransform>(); c.m_Image = img; });
        // The image starts on the first sprite, so a changed sprite shows that the frames are
        // playing.
        img.sprite = s[0];
        go.SetActive(true);
        return cat;
    }

    [Fact]
    public void CatRunsAnimatedToItsPlaceThenStops()
    {
        Cat cat = MakeCat(out Sprite[] sprites);
        bool arrived = false;
        cat.CatRun(new Vector2(300, -60), 1, () => arrived = true);
        Host.Run(0.5f);
        // Halfway through the one-second run, x is 150 (compared to whole numbers), half of the
        // 300 the cat moves from x 0.
        Assert.Equal(150, Pos(cat).x, 0);
        Assert.NotSame(sprites[0], cat.m_Image.sprite);
        Host.Run(0.6f);
        Assert.True(arrived);
        Assert.Equal(new Vector2(300, -60), Pos(cat));
        Sprite last = cat.m_Image.sprite;
        Host.Run(0.5f);
        // On arrival the frames stop, so the sprite no longer changes.
        Assert.Same(last, cat.m_Image.sprite);
        // stopped on the way: stays where it is, frames still
        cat.CatRun(new Vector2(0, -60), 1, () => arrived = false);
        Host.Run(0.5f);
        cat.RunStop();
        Vector2 at = Pos(cat);
        last = cat.m_Image.sprite;
        Host.Run(1);
        Assert.Equal(at, Pos(cat));
        Assert.Same(last, cat.m_Image.sprite);
        // The stopped run's callback would set arrived to false; arrived is still true, so RunStop
        // skips the callback.
        Assert.True(arrived);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void FramesAdvanceOnePerFrameTimeAndWrap()
    {
        Cat cat = MakeCat(out Sprite[] sprites);
        PlayFrameBySprites frames = cat.m_PlayFrame;
        frames.m_FrameTime = 0.1f;
        Host.Frame(0.1f);
        // Before Play, a whole frame time passes and the sprite does not change.
        Assert.Same(sprites[0], cat.m_Image.sprite);
        frames.Play();
        List<Sprite> seen = new List<Sprite>();
        for (int i = 0; i < 4; i++) { Host.Frame(0.05f); Host.Frame(0.05f); seen.Add(cat.m_Image.sprite); }
        // Every two 0.05-second frames make up one 0.1 frame time and advance one sprite: 1, 2,
        // then back to 0, then 1.
        Assert.Equal(new[] { sprites[1], sprites[2], sprites[0], sprites[1] }, seen);
        frames.Stop();
        Host.Frame(0.5f);
        // Stop holds the sprite shown at the time rather than resetting it.
        Assert.Same(sprites[1], cat.m_Image.sprite);
    }
}
