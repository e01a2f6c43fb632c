// The locks, drags, panels, pops and operations, built in an open level as a prefab holds them.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class PartsTests
{
    /// <summary>
    /// Key is the item the locks need and delete, and that the click and get operations require.
    /// Prize is the item they hand out.
    /// </summary>
    const string Key = "BagM1Item1", Prize = "BagM1Item2";

    // A part on a new image under parent, its unset serialized arrays empty and strings "" as a prefab gives them.
    static T Part<T>(Transform parent, string name = "part") where T : Component
    {
        GameObject go = Img(parent, name).gameObject;
        // Img has already added an Image, so when T is Image, GetComponent returns that one
        // instead of adding a second.
        T c = go.GetComponent<T>() ?? go.AddComponent<T>();
        // The walk starts at the concrete type and climbs base types up to MonoBehaviour, leaving
        // Unity's own classes alone. DeclaredOnly makes each class's own fields, private
        // serialized ones included, come up once. Only fields still null are filled, so values set
        // by initializers stay.
        for (Type t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (f.GetValue(c) == null && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && (f.FieldType.IsArray || f.FieldType == typeof(string)))
                    f.SetValue(c, f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), 0) : "");
        return c;
    }

    static Image Img(Transform parent, string name = "img")
    {
        GameObject go = new GameObject(name);
        // With worldPositionStays false, the new object keeps a zero local position, so
        // anchoredPosition checks start from the parent's origin.
        go.transform.SetParent(parent, false);
        return go.AddComponent<Image>();
    }

    static Image[] Imgs(Transform parent, int n) => Enumerable.Range(0, n).Select(i => Img(parent, "img" + i)).ToArray();

    /// <summary>
    /// Loads sprites s0 to s(n-1) from the textures bundle. The lock tests compare them by
    /// reference to see which one a trigger shows.
    /// </summary>
    static Sprite[] Sprites(int n) => Enumerable.Range(0, n).Select(i => AssetBundleManager.Instance.LoadAsset<Sprite>(AssetBundleNames.textures, "s" + i)).ToArray();

    static Transform Level() => MissionManager.Instance.m_MissionNow.transform;

    // Level 6 open, the key item in the bag, and the lock placed in it and opened through MissionManager.
    static T Lock<T>(int triggers, Action<T> set) where T : LockBase
    {
        // Opens level 6, puts Key in the bag and builds the lock under the level with the given
        // number of trigger images. Opening the lock is set to mark LockOpened, delete Key, give
        // Prize and close the lock, with one hidden image to show.
        Game.Play<MissionBase>(MissionName.Mission6);
        Game.Bag.GetItem(GameDataManager.GetItemInfo(Key));
        T lk = Part<T>(Level(), typeof(T).Name);
        lk.m_Triggers = Imgs(lk.transform, triggers);
        (lk.m_OperationName, lk.m_CompleteClose, lk.m_DeleteItemNames, lk.m_GetItemNames) = ("LockOpened", true, new[] { Key }, new[] { Prize });
        lk.m_Visiable = new[] { Img(Level(), "shown") };
        lk.m_Visiable[0].gameObject.SetActive(false);
        set(lk);
        lk.Btn_Open();
        Host.Run(0.1f);
        // 0.1 s after opening, the lock should sit under MissionManager's pop panel and be active.
        Assert.Same(MissionManager.Instance.m_PopPanel, lk.transform.parent);
        Assert.True(lk.gameObject.activeInHierarchy);
        return lk;
    }

    static void AssertOpen(LockBase lk, bool open)
    {
        // Waits 0.5 s, then checks every effect of opening together: the LockOpened flag, the lock
        // hidden, Key gone, Prize present and the hidden image shown. With open false, each must
        // be the reverse. An open lock must also have no trigger that takes raycasts.
        Host.Run(0.5f);
        Assert.Equal(open, GameDataManager.GetOperation("LockOpened"));
        Assert.Equal(!open, lk.gameObject.activeSelf);
        Assert.Equal(!open, Game.Bag.ConatinsItem(Key));
        Assert.Equal(open, Game.Bag.ConatinsItem(Prize));
        Assert.Equal(open, lk.m_Visiable[0].gameObject.activeSelf);
        if (open) Assert.All(lk.m_Triggers, t => Assert.False(t.raycastTarget));
        Game.NoErrors();
    }

    static void Drag(Component c, float dx, float dy)
    {
        // One event carries the whole delta through begin, drag and end, in that order, as a
        // single pointer move.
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
        // Clicks 2, 2, 1 do not match 201. Right after the third click every trigger stops taking
        // raycasts, and 0.5 s later they are clickable and white again.
        foreach (int i in new[] { 2, 2, 1 }) lk.m_Triggers[i].GetComponent<Button>().onClick.Invoke();
        Assert.All(lk.m_Triggers, t => Assert.False(t.raycastTarget));
        AssertOpen(lk, false);
        Assert.All(lk.m_Triggers, t => Assert.True(t.raycastTarget && t.color.Equals(Color.white)));
        // 2, 0, 1 matches m_Key and opens the lock.
        foreach (int i in new[] { 2, 0, 1 }) lk.m_Triggers[i].GetComponent<Button>().onClick.Invoke();
        AssertOpen(lk, true);
    }

    static void Piece(LockBase l, int i, float x, float y) => l.m_Triggers[i].gameObject.AddComponent<LockJigsawDragItem>().m_TargetPos = new Vector2(x, y);

    [Fact]
    public void JigsawLockOpensWhenEveryPieceSnapsHome()
    {
        var lk = Lock<LockJigsawBase>(2, l => { l.m_Tolerance = 20; Piece(l, 0, 100, 0); Piece(l, 1, -100, 50); });
        Drag(lk.m_Triggers[0], 190, 10);   // a piece moves half the pointer's way: (95, 5)
        Host.Run(0.3f);
        // (95, 5) lies about 7 units from the target (100, 0), inside the tolerance of 20, so the
        // piece snaps there.
        Assert.Equal(new Vector2(100, 0), lk.m_Triggers[0].rectTransform.anchoredPosition);
        AssertOpen(lk, false);
        // Piece 1 moves half of (-200, 100), exactly onto (-100, 50). With piece 0 already home,
        // every piece has snapped and the lock opens.
        Drag(lk.m_Triggers[1], -200, 100);
        AssertOpen(lk, true);
    }

    [Fact]
    public void JigsawSnapsWithinItsToleranceAndKeepsPiecesInTheirLimits()
    {
        var lk = Lock<LockJigsawBase>(2, l => { l.m_Tolerance = 20; Piece(l, 0, 100, 0); Piece(l, 1, 0, 100); });
        Image a = lk.m_Triggers[0], b = lk.m_Triggers[1];
        // Half of (200, 42) is (100, 21), which lies 21 from (100, 0), just past the tolerance.
        // The piece stays where it was dropped and still takes raycasts.
        Drag(a, 200, 42);
        Host.Run(0.3f);
        Assert.Equal(new Vector2(100, 21), a.rectTransform.anchoredPosition);
        Assert.True(a.raycastTarget);
        // Another (1000, -1000) would put it at (1100, -979), but it is held at (265, -265).
        Drag(a, 2000, -2000);
        Assert.Equal(new Vector2(265, -265), a.rectTransform.anchoredPosition);
        // Half of (40, 200) is (20, 100), exactly 20 from (0, 100). It still snaps, so the
        // tolerance includes its bound, and a snapped piece stops taking raycasts.
        Drag(b, 40, 200);
        Host.Run(0.3f);
        Assert.Equal(new Vector2(0, 100), b.rectTransform.anchoredPosition);
        Assert.False(b.raycastTarget);
        AssertOpen(lk, false);
    }

    static LockKlotskiDragItem Block(LockBase l, int i, int x, int y, int sx, int sy, int move)
    {
        // Cell positions use 100 units, the grid size Klotski sets. Rows grow downward, so y is
        // negated: cell (2, 1) sits at (200, -100).
        var b = l.m_Triggers[i].gameObject.AddComponent<LockKlotskiDragItem>();
        (b.m_PosX, b.m_PosY, b.m_SizeX, b.m_SizeY, b.m_MoveType) = (x, y, sx, sy, move);
        l.m_Triggers[i].rectTransform.anchoredPosition = new Vector2(x * 100, -y * 100);
        return b;
    }

    // A 4x4 board: a car (2x1, across) at (0,1) to bring to (2,1), a bar (1x2, up and down) at (2,0) in its way.
    static LockKlotskiBase Klotski() => Lock<LockKlotskiBase>(2, l =>
    {
        (l.m_SizeX, l.m_SizeY, l.m_GridSize, l.m_TargetX, l.m_TargetY) = (4, 4, 100, 2, 1);
        l.m_TargetItem = Block(l, 0, 0, 1, 2, 1, 0);
        // The bar covers cells (2, 0) and (2, 1), so it blocks the car's target.
        Block(l, 1, 2, 0, 1, 2, 1);
    });

    [Fact]
    public void KlotskiLockOpensWhenTheCarReachesItsPlace()
    {
        var lk = Klotski();
        Image car = lk.m_Triggers[0], bar = lk.m_Triggers[1];
        // The car covers columns 0 and 1 of row 1. One cell to the right needs column 2, which the
        // bar holds, so the car stays put.
        Drag(car, 150, 0);
        Assert.Equal(new Vector2(0, -100), car.rectTransform.anchoredPosition);
        // A long downward drag stops when the 2-tall bar's top reaches row 2 of 4, at (200, -200),
        // which frees row 1 in column 2.
        Drag(bar, 0, -500);
        Assert.Equal(new Vector2(200, -200), bar.rectTransform.anchoredPosition);
        AssertOpen(lk, false);
        // The car now moves two cells onto the target (2, 1), and the lock opens.
        Drag(car, 200, 0);
        Assert.Equal(new Vector2(200, -100), car.rectTransform.anchoredPosition);
        AssertOpen(lk, true);
    }

    [Fact]
    public void KlotskiBlocksMoveAlongTheirLineWithinTheBoardAndFreeCells()
    {
        var lk = Klotski();
        Image car = lk.m_Triggers[0], bar = lk.m_Triggers[1];
        var (c, b) = (car.GetComponent<LockKlotskiDragItem>(), bar.GetComponent<LockKlotskiDragItem>());
        Drag(car, -100, 0);   // the board's left edge
        Drag(bar, 0, -9);     // too short a move goes back
        Drag(bar, 100, 0);    // an upright bar does not move across
        Assert.Equal((0, 1, 2, 0), (c.m_PosX, c.m_PosY, b.m_PosX, b.m_PosY));
        Assert.Equal(new Vector2(0, -100), car.rectTransform.anchoredPosition);
        Assert.Equal(new Vector2(200, 0), bar.rectTransform.anchoredPosition);
        Drag(bar, 0, -30);    // part of a cell moves a whole one
        Assert.Equal(new Vector2(200, -100), bar.rectTransform.anchoredPosition);
        Drag(car, 200, 0);    // the bar still blocks row 1
        Assert.Equal(0, c.m_PosX);
        Drag(bar, 0, 500);    // up to the top edge, the cell it left is free
        Assert.Equal((2, 0), (b.m_PosX, b.m_PosY));
        Assert.Equal(new Vector2(200, 0), bar.rectTransform.anchoredPosition);
        AssertOpen(lk, false);
    }

    [Fact]
    public void MoveLockOpensOnItsCodeAndWrapsRound()
    {
        var lk = Lock<LockMoveBase>(2, l =>
        {
            (l.m_MaxKey, l.m_Key, l.m_Distance) = (3, new[] { 2, 1 }, new Vector2(0, -40));
            l.m_MoveTrans = l.m_Triggers.Select(t => t.rectTransform).ToArray();
            l.m_MoveTrans[1].anchoredPosition = new Vector2(10, 0);
        });
        foreach (int i in new[] { 0, 0, 0, 1 }) lk.Btn_TriggerClick(i);   // three steps bring 0 back
        Host.Run(0.2f);
        Assert.Equal(new Vector2(0, 0), lk.m_MoveTrans[0].anchoredPosition);
        // Trigger 1 started at (10, 0), so its one step gives (10, -40).
        Assert.Equal(new Vector2(10, -40), lk.m_MoveTrans[1].anchoredPosition);
        AssertOpen(lk, false);
        lk.Btn_TriggerClick(0);
        // Two more clicks take trigger 0 to 2, which matches the code {2, 1} with trigger 1
        // already at 1. Its position is 2 × (0, -40).
        lk.Btn_TriggerClick(0);
        AssertOpen(lk, true);
        Assert.Equal(new Vector2(0, -80), lk.m_MoveTrans[0].anchoredPosition);
    }

    static float Z(Image i) => i.rectTransform.localEulerAngles.z;

    [Fact]
    public void RotateLockOpensOnItsCode()
    {
        var lk = Lock<LockRotateBase>(2, l => (l.m_MaxKey, l.m_Key) = (4, new[] { 1, 2 }));
        foreach (int i in new[] { 0, 1 }) lk.Btn_TriggerClick(i);
        AssertOpen(lk, false);
        // With m_MaxKey 4, each click is a quarter turn, read as -90 per step. Trigger 1 at 1 does
        // not yet match its 2.
        Assert.Equal(-90f, Z(lk.m_Triggers[0]));
        // The second click on trigger 1 gives 2, so both match. Two quarter turns read as 180.
        lk.Btn_TriggerClick(1);
        AssertOpen(lk, true);
        Assert.Equal(180f, Z(lk.m_Triggers[1]));
    }

    [Fact]
    public void RotateLockStartsFromItsSavedCodeAndWrapsRound()
    {
        var lk = Lock<LockRotateBase>(1, l => (l.m_MaxKey, l.m_Key, l.m_MyKey) = (4, new[] { 1 }, new[] { 3 }));
        // The saved m_MyKey 3 is applied on opening: three quarter turns, -270.
        Assert.Equal(-270f, Z(lk.m_Triggers[0]));
        // 3 + 1 wraps to 0 at m_MaxKey 4 and turns back to 0 degrees; one more click gives 1, the
        // code.
        lk.Btn_TriggerClick(0);
        AssertOpen(lk, false);
        Assert.Equal((0, 0f), (lk.m_MyKey[0], Z(lk.m_Triggers[0])));
        lk.Btn_TriggerClick(0);
        AssertOpen(lk, true);
        Assert.Equal(-90f, Z(lk.m_Triggers[0]));
    }

    [Fact]
    public void SliderLockOpensOnItsCodeWhenTheSlideEnds()
    {
        var lk = Lock<LockSliderText>(2, l =>
        {
            (l.m_Key, l.m_MaxKey, l.m_ItemSpace) = (new[] { 1, 3 }, 4, 50);
            l.m_ContentTrans = l.m_Triggers.Select(t => t.rectTransform).ToArray();
        });
        foreach (int i in new[] { 0, 0, 0, 0, 0, 1, 1 }) lk.Btn_TriggerClick(i);   // five steps of four: 1
        AssertOpen(lk, false);
        // Trigger 0 at 1 and trigger 1 at 2 give y of 50 and 100.
        Assert.Equal((50f, 100f), (lk.m_ContentTrans[0].anchoredPosition.y, lk.m_ContentTrans[1].anchoredPosition.y));
        lk.Btn_TriggerClick(1);
        // The third click on trigger 1 reaches 3, matching the code, but the lock is not open at
        // that instant. It opens only after the slide, within AssertOpen's 0.5 s wait, ending at 3
        // × 50.
        Assert.False(GameDataManager.GetOperation("LockOpened"));
        AssertOpen(lk, true);
        Assert.Equal(150f, lk.m_ContentTrans[1].anchoredPosition.y);
    }

    [Fact]
    public void SpriteLockOpensOnItsPicturesAndResets()
    {
        Sprite[] s = null;
        var lk = Lock<LockSpriteBase>(2, l => (l.m_Sprites, l.m_Key) = (s = Sprites(3), new[] { 2, 1 }));
        Image[] t = lk.m_Triggers;
        // Every trigger starts on the first sprite, and clicks step through m_Sprites, wrapping
        // after 3.
        Assert.All(t, i => Assert.Same(s[0], i.sprite));
        foreach (int i in new[] { 0, 0, 0, 1, 1 }) lk.Btn_TriggerClick(i);
        // Three clicks bring trigger 0 back round to s[0], and two bring trigger 1 to s[2].
        Assert.Same(s[0], t[0].sprite);
        Assert.Same(s[2], t[1].sprite);
        // LockReset returns trigger 1 to s[0], so the next clicks count from 0.
        lk.LockReset();
        Assert.Same(s[0], t[1].sprite);
        AssertOpen(lk, false);
        // Two clicks give 2 and one gives 1, matching the code {2, 1}.
        foreach (int i in new[] { 0, 0, 1 }) lk.Btn_TriggerClick(i);
        AssertOpen(lk, true);
    }

    [Fact]
    public void SwapLockSwapsNeighboursAndOpensOnItsOrder()
    {
        Sprite[] s = null;
        var lk = Lock<LockSwapSprite>(3, l => (l.m_Sprites, l.m_Key, l.m_MyKey) = (s = Sprites(3), new[] { "012" }, new[] { 0, 2, 1 }));
        Image[] t = lk.m_Triggers;
        // m_MyKey {0, 2, 1} decides which sprite each trigger shows, so trigger 1 starts on s[2].
        Assert.Same(s[2], t[1].sprite);
        lk.Btn_TriggerClick(0);
        lk.Btn_TriggerClick(2);   // not a neighbour: the choice moves there
        // The chosen trigger is tinted grey, and the one left behind goes back to white.
        Assert.Equal((Color.white, Color.grey), (t[0].color, t[2].color));
        Assert.Same(s[1], t[2].sprite);
        AssertOpen(lk, false);
        // Trigger 1 is next to the chosen trigger 2, so their sprites swap into the order 0, 1, 2
        // that "012" asks for, and the choice is cleared to white.
        lk.Btn_TriggerClick(1);
        Assert.Equal((s[1], s[2], Color.white), (t[1].sprite, t[2].sprite, t[2].color));
        AssertOpen(lk, true);
    }

    [Fact]
    public void DragBaseFollowsThePointerWithinItsLimits()
    {
        Game.Play<MissionBase>(MissionName.Mission6);
        var d = Part<DragBase>(Level());
        d.m_Max = new Vector2(100, 100);
        d.m_trans.anchoredPosition = new Vector2(10, 20);
        var e = new PointerEventData(EventSystem.current) { position = new Vector2(300, 300) };
        d.OnBeginDrag(e);
        e.position = new Vector2(350, 310);
        d.OnDrag(e);
        // DragBase follows the pointer one to one: a pointer move of (50, 10) takes it from (10,
        // 20) to (60, 30).
        Assert.Equal(new Vector2(60, 30), d.m_trans.anchoredPosition);
        e.position = new Vector2(600, -100);
        d.OnDrag(e);
        d.OnEndDrag(e);
        // The pointer ends (300, -400) from its start, which would give (310, -380). x is held at
        // m_Max.x 100, while y, below m_Max.y, keeps -380.
        Assert.Equal(new Vector2(100, -380), d.m_trans.anchoredPosition);
        Game.NoErrors();
    }

    [Fact]
    public void PanelsAndPopsOpenAndCloseThroughMissionManager()
    {
        MissionBase level = Game.Play<MissionBase>(MissionName.Mission6);
        PanelBase plain = Part<PanelBase>(Level()), dark = Part<PanelBase>(Level());
        dark.m_IsDrakOpenClose = new[] { true, false };
        plain.gameObject.SetActive(false);
        dark.gameObject.SetActive(false);
        plain.Btn_Open();
        Assert.True(plain.gameObject.activeSelf);
        dark.Btn_Open();
        Assert.False(dark.gameObject.activeSelf);   // it opens behind a dark fade
        Host.Run(1);
        Assert.True(dark.gameObject.activeSelf);
        level.Btn_PanelClose();                     // the last opened closes first
        Assert.False(dark.gameObject.activeSelf);
        Assert.True(plain.gameObject.activeSelf);
        level.Btn_PanelClose();
        Assert.False(plain.gameObject.activeSelf);

        PopBase bg = Part<PopBase>(Level(), "bg"), bare = Part<PopBase>(Level(), "bare");
        // With m_ShowBG false, this pop opens without the shared background. bg's background image
        // is enabled again once this pop closes.
        bare.m_ShowBG = false;
        bg.gameObject.SetActive(false);
        bare.gameObject.SetActive(false);
        GameObject popBg = UIRoot.Instance.m_PopBGTrans.gameObject;
        bg.Btn_Open();
        Assert.Same(MissionManager.Instance.m_PopPanel, bg.transform.parent);
        // Opening moves the pop under MissionManager's pop panel at (0, 118), shows the background
        // and enables the close mask. Closing the last pop disables the mask again.
        Assert.Equal(new Vector2(0, 118), ((RectTransform)bg.transform).anchoredPosition);
        Assert.True(bg.gameObject.activeSelf && popBg.activeSelf && UIRoot.Instance.m_PopCloseMask.enabled);
        bare.Btn_Open();
        Assert.False(popBg.activeSelf);
        bare.Btn_Close();
        Assert.False(bare.gameObject.activeSelf);
        Assert.True(bg.gameObject.activeSelf && popBg.GetComponent<Image>().enabled);
        bg.Btn_Close();
        Assert.False(bg.gameObject.activeSelf || UIRoot.Instance.m_PopCloseMask.enabled);
        Game.NoErrors();
    }

    [Fact]
    public void OperationClickNeedsItsItemElseShowsWhyAndAHint()
    {
        Game.Play<MissionBase>(MissionName.Mission6);
        BagItem key = Game.Bag.GetItem(GameDataManager.GetItemInfo(Key));
        Host.Run(1);
        var op = Part<OperationClick>(Level());
        GameObject door = Img(Level(), "door").gameObject;
        door.SetActive(false);
        (op.m_NeedSelectItemName, op.m_CantDoTopText, op.m_showHideImage, op.m_ActiveTrue) = (Key, "104", Img(Level()), new[] { door });
        op.m_showHideImage.InVisiable();
        Click(op);
        Assert.True(UIRoot.Instance.m_TopText.enabled);
        Assert.Equal(LanguageManager.Instance.GetText("104"), UIRoot.Instance.m_TopText.text);
        // Without Key selected, the click shows the top text and makes the hint fully visible. 4.2
        // s later the hint has faded out and the door is still off.
        Assert.Equal(1f, op.m_showHideImage.color.a);
        Host.Run(4.2f);
        Assert.Equal(0f, op.m_showHideImage.color.a);
        Assert.False(door.activeSelf);
        Game.Bag.SelectItem(key);
        Click(op);
        // With Key selected, the door turns on. Key stays in the bag, since the delete list was
        // left empty.
        Assert.True(door.activeSelf);
        Assert.True(Game.Bag.ConatinsItem(Key));
        Game.NoErrors();
    }

    [Fact]
    public void OperationGetTradesItsItemsOnlyWithTheNeededOneSelected()
    {
        Game.Play<MissionBase>(MissionName.Mission6);
        BagItem key = Game.Bag.GetItem(GameDataManager.GetItemInfo(Key));
        Host.Run(1);
        var op = Part<OperationGet>(Level());
        (op.m_NeedSelectItemName, op.m_FailedTopTextId, op.m_OperationName) = (Key, "104", "GotIt");
        (op.m_GetItemNames, op.m_DeleteItemNames, op.m_HideImages) = (new[] { Prize }, new[] { Key }, new[] { Img(Level()) });
        Click(op);
        // Without Key selected, the click only shows the failure text: no Prize and no GotIt flag.
        Assert.True(UIRoot.Instance.m_TopText.enabled);
        Assert.False(Game.Bag.ConatinsItem(Prize) || GameDataManager.GetOperation("GotIt"));
        Game.Bag.SelectItem(key);
        Click(op);
        Host.Run(1);
        // With Key selected, it gives Prize, sets GotIt, deletes Key, clears the bag's selection
        // and fades m_HideImages to 0.
        Assert.True(Game.Bag.ConatinsItem(Prize) && GameDataManager.GetOperation("GotIt"));
        Assert.False(Game.Bag.ConatinsItem(Key));
        Assert.Null(Game.Bag.m_SelectedItem);
        Assert.Equal(0f, op.m_HideImages[0].color.a);
        Game.NoErrors();
    }

    [Fact]
    public void OperationItemSendsDoFailToTheLevelWhenItsConditionIsMissing()
    {
        Game.Play<MissionBase>(MissionName.Mission6);
        OperationItem Op(string condition)
        {
            var op = Part<OperationItem>(Level());
            (op.m_Condition, op.m_OperationName, op.m_GetItemNames) = (condition, "M3NoUmbrella", new[] { Prize });
            return op;
        }
        // The first part's condition, Ready, is set beforehand, so its click goes on to give Prize
        // and opens no result window.
        GameDataManager.SetOperation("Ready");
        Click(Op("Ready"));
        Host.Run(4);
        Assert.True(Game.Bag.ConatinsItem(Prize));
        Assert.Null(Game.Window<Window_Result>(WindowName.Window_Result));
        // M3ChangeWeather is never set in this test, so the second part fails the level, checked
        // with Game.AssertFail(6).
        Click(Op("M3ChangeWeather"));
        Host.Run(4);
        Game.AssertFail(6);
        Game.NoErrors();
    }

    [Fact]
    public void OperationAnimaionPlaysItsSequenceThenCompletes()
    {
        Game.Play<MissionBase>(MissionName.Mission6);
        var op = Part<OperationAnimaion>(Level());
        Image car = Img(Level()), sign = Img(Level()), shown = Img(Level());
        shown.InVisiable();
        CanvasGroup group = Img(Level(), "group").gameObject.AddComponent<CanvasGroup>();
        group.alpha = 0;
        group.gameObject.SetActive(false);
        (op.m_OperationName, op.m_GetItemNames, op.m_ShowImages, op.m_CanvasGroupShow) = ("Played", new[] { Prize }, new[] { shown }, new[] { group });
        var done = new System.Collections.Generic.List<string>();
        op.m_AnimInfos = new[]
        {
            new AnimationInfo { m_AnimType = AnimType.Move, m_Trans = car.rectTransform, m_Value = new Vector3(100, 0, 0), m_Time = 1, m_CallBack = Game.Listen(new EventTrigger(), () => done.Add("car")) },
            // the sign's turn ends first (at 0.7 s), and its own callback runs
            new AnimationInfo { m_AnimType = AnimType.Rotate, m_Trans = sign.rectTransform, m_Value = new Vector3(0, 0, 90), m_Time = 0.5f, m_Delay = 0.2f, m_CallBack = Game.Listen(new EventTrigger(), () => done.Add("sign")) },
        };
        Host.Run(0.1f);
        Click(op);
        Assert.True(GameDataManager.GetOperation("Played"));
        Host.Run(0.5f);
        // At 0.5 s the car is partway to (100, 0), while the canvas group and the image to show
        // are still hidden.
        Assert.InRange(car.rectTransform.anchoredPosition.x, 1, 99);
        Assert.False(group.gameObject.activeSelf);
        Assert.Equal(0f, shown.color.a);
        // At 1.2 s both animations are over: the car at (100, 0), the sign at 90 degrees and the
        // canvas group active.
        Host.Run(0.7f);
        Assert.Equal(new Vector2(100, 0), car.rectTransform.anchoredPosition);
        Assert.Equal(90f, Z(sign));
        Assert.True(group.gameObject.activeSelf);
        Host.Run(1);
        // A second later, the shown image and the canvas group have faded in to full alpha.
        Assert.Equal((1f, 1f), (shown.color.a, group.alpha));
        // Callbacks run in the order the animations end, not the order they are listed.
        Assert.Equal(new[] { "sign", "car" }, done);
        // the prize is given once, when the animation completes
        Assert.Single(Host.Children(Game.Bag.m_VerticalTrans), t => t.gameObject.activeSelf && t.GetComponent<BagItem>().m_Info.m_ItemName == Prize);
        Game.NoErrors();
    }
}
