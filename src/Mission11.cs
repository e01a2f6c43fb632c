/*
 * Runs a point-and-click scene in which bag items selected in Window_Bag are used on the man, the
 * porter and the door, ending in success or one of two failures. Start blocks input while the
 * intro chat bubble fades in and out. After that, LateUpdate runs a loop that puts a resident at
 * the door for three seconds after each five-second gap, with the door button's raycastTarget off
 * while one is there. Progress is kept as GameDataManager operation flags, so which resident comes
 * and what the door does depend on earlier actions. DoFail and Succ set isFail or isSucc, which
 * cancel pending porter resets, and lock input with the loading background before calling
 * Window_Result.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Mission11 : MissionBase
{
    public GameObject Man;
    /// <summary>
    /// Needs at least two elements, because the tree view, the background view and the drop failure
    /// always switch elements 0 and 1 together.
    /// </summary>
    public GameObject[] ManOnTree;
    public GameObject TakeMan;
    public GameObject DropMan;

    public GameObject Women;
    public Image WomenInDoor;

    Cat ManRun;
    Image ManImage;
    public Image Chat;
    public Image ChatCover;
    public Image BtnTree;
    public Image GetBagItem3;
    public Image BtnGround;
    public Image BtnWindow;
    public Image BtnDoor;

    public RectTransform DoorLeft;
    public RectTransform DoorRight;

    public Image Porter;
    public Image PorterSmoke;
    public Image PorterAngry;
    public Image PorterStop;

    public GameObject HorsetailResidents;
    public GameObject BagResidents;

    /// <summary>
    /// Gates the whole resident loop in LateUpdate. It turns on only when the intro fades finish,
    /// and turns off on failure or once neither resident is needed.
    /// </summary>
    bool IsRun;
    /// <summary>
    /// PersonIndex 1 means BagResidents is tried first on the next visit and 2 means
    /// HorsetailResidents is. Each visit flips it, so the two residents alternate while both are
    /// still needed.
    /// </summary>
    int PersonIndex; //一定要有就行了没规定先后
    /// <summary>
    /// WaitTime is the gap in seconds before the next resident appears. PersonWaitTime is how long
    /// the current resident stays.
    /// </summary>
    float WaitTime;
    float PersonWaitTime;
    bool IsPersonActive;

    /// <summary>
    /// Counts the door clicks accepted before SetBagM11Item1 is recorded. The third such click
    /// fails the mission.
    /// </summary>
    int AngryClick;
    /// <summary>
    /// True during the one-second porter stop pose. While it is set, Btn_Door ignores further
    /// clicks, and those clicks are not counted.
    /// </summary>
    bool HandsUp;
    /// <summary>
    /// Once either flag is set, the delayed porter reset in Btn_Door does nothing, so it cannot
    /// overwrite the end-state images.
    /// </summary>
    bool isFail;
    bool isSucc;

    // Use this for initialization
    void Start()
    {
        ManRun = Man.GetComponent<Cat>();
        ManImage = Man.GetComponent<Image>();
        // Clicks on pixels of the man with alpha below 0.1 do not hit him, so transparent margins
        // of the sprite are not clickable.
        ManImage.alphaHitTestMinimumThreshold = 0.1f;
        // The loading background catches all clicks until the intro fade finishes.
        UIRoot.Instance.m_LoadingBg.raycastTarget = true;
        // A fade to alpha 1 over one second with two yoyo loops plays back to the start value, so
        // the intro lasts two seconds. OnComplete fires only after both loops.
        ChatCover.DOFade(1, 1).SetLoops(2, LoopType.Yoyo);
        Chat.DOFade(1, 1).SetLoops(2, LoopType.Yoyo).OnComplete(delegate
        {
            UIRoot.Instance.m_LoadingBg.raycastTarget = false;
            IsRun = true;
            WaitTime = 5;
            PersonIndex = 1;
        });
    }
    void LateUpdate()
    {
        if (IsRun)
        {
            // Counts down the gap between visits. It only stops at zero or below; it is never
            // clamped.
            if (WaitTime > 0)
            {
                WaitTime -= Time.deltaTime;
            }
            // A new resident is chosen only in the frame where the gap has run out and nobody is
            // at the door.
            if (WaitTime <= 0 && !IsPersonActive)
            {
                PersonWaitTime = 3;
                // For example, with neither item dropped, BagResidents arrives 5 s after the intro
                // and leaves at 8 s, HorsetailResidents arrives at 13 s, and they keep
                // alternating. If only DropBagM11Item2 is set, HorsetailResidents comes every
                // time.
                if (PersonIndex == 1)
                {
                    if (!GameDataManager.GetOperation("DropBagM11Item2") )
                    {
                        BtnDoor.raycastTarget = false;
                        BagResidents.SetActive(true);
                        IsPersonActive = true;
                        PersonIndex = 2;
                    }
                    else if (!GameDataManager.GetOperation("DropBagM11Item4"))
                    {
                        BtnDoor.raycastTarget = false;
                        HorsetailResidents.SetActive(true);
                        IsPersonActive = true;
                        PersonIndex = 1;
                    }
                    else
                    {
                        // With both items handed over, no resident is chosen. Clearing IsRun ends
                        // the loop from the next frame, and IsPersonActive stays true, so no reset
                        // runs afterwards.
                        IsRun = false;
                        IsPersonActive = true;
                    }
                }
                else if (PersonIndex == 2)
                {
                    if (!GameDataManager.GetOperation("DropBagM11Item4") )
                    {
                        BtnDoor.raycastTarget = false;
                        HorsetailResidents.SetActive(true);
                        IsPersonActive = true;
                        PersonIndex = 1;
                    }
                    else if (!GameDataManager.GetOperation("DropBagM11Item2"))
                    {
                        BtnDoor.raycastTarget = false;
                        BagResidents.SetActive(true);
                        IsPersonActive = true;
                        PersonIndex = 2;
                    }
                    else
                    {
                        IsRun = false;
                        IsPersonActive = true;
                    }
                }
            }

            // Holds the resident for PersonWaitTime. Then it re-enables the door, hides both
            // resident objects and starts a new five-second gap.
            if (IsPersonActive)
            {
                if (PersonWaitTime > 0)
                {
                    PersonWaitTime -= Time.deltaTime;
                }
                if (PersonWaitTime <= 0)
                {
                    BtnDoor.raycastTarget = true;
                    IsPersonActive = false;
                    WaitTime = 5;
                    BagResidents.SetActive(false);
                    HorsetailResidents.SetActive(false);
                }
            }

        }
    }

    /// <summary>
    /// Merges BagM11Item4 and BagM11Item3 into BagM11Item5, but only if the bag still holds both
    /// after the delay. If either is missing, nothing changes.
    /// </summary>
    public void CombiItem()
    {
        Window_Bag Bag = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);
        CoroutineManager.Instance.DelayStart(0.6f, delegate { 
            if(Bag.ConatinsItem("BagM11Item4") && Bag.ConatinsItem("BagM11Item3"))
            {
                // Each removal is followed by UnSelect, so no removed item is left selected.
                Bag.DeleteItem("BagM11Item4");
                Bag.UnSelect();
                Bag.DeleteItem("BagM11Item3");
                Bag.UnSelect();

                Bag.GetItem(GameDataManager.GetItemInfo("BagM11Item5"),false);
            }
        });
    }

    /// <summary>
    /// Reacts to the porter according to the selected item. The BagM11Item2 branch consumes it and
    /// shows the smoke image. The BagM11Item5 branch consumes it and fails the mission. Any other
    /// click only plays a sound.
    /// </summary>
    public void Btn_Porter()
    {
        Window_Bag Bag = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);
        if (Bag.IsSelect("BagM11Item2")) //烟
        {
            Bag.DeleteItem("BagM11Item2");
            Bag.UnSelect();
            PorterSmoke.Visiable();
            SoundManager.Instance.PlayEffect(SoundName.effect_PorterSmoke);
        }
        else if (Bag.IsSelect("BagM11Item5")) //带滑轮的扫把
        {
            Bag.DeleteItem("BagM11Item5");
            Bag.UnSelect();
            DoFail("M11PorterAngry");
        }
        else
        {
            SoundManager.Instance.PlayEffect(SoundName.effect_Man);
        }
    }

    /// <summary>
    /// If the SetBagM11Item1 flag has been recorded (Btn_Man sets it), the woman goes through the
    /// door and the mission succeeds. Otherwise the porter stops the man.
    /// </summary>
    public void Btn_Door()
    {
        if (GameDataManager.GetOperation("SetBagM11Item1"))
        {
            Women.SetActive(false);
            WomenInDoor.Visiable();
            Succ();
        }
        else
        {
            if (HandsUp)
            {
                return;
            }
            SoundManager.Instance.PlayEffect(SoundName.effect_Man);
            HandsUp = true;
            Porter.InVisiable();
            PorterStop.Visiable();
            AngryClick++;
            // Restores the normal porter pose one second later, unless the mission has already
            // succeeded or failed by then.
            CoroutineManager.Instance.DelayStart(1, delegate ()
            {
                if (isSucc)
                {
                    return;
                }
                if (isFail)
                {
                    return;
                }
                HandsUp = false;
                Porter.Visiable();
                PorterStop.InVisiable();
            });
            // For example, accepted clicks at 0 s, 1.2 s and 2.5 s give AngryClick 1, 2 and 3, and
            // the third one fails. A click at 0.5 s would be ignored because HandsUp is still set.
            if (AngryClick > 2)
            {
                DoFail("M11PorterAngry");
            }
        }
    }
    /// <summary>
    /// Clicking the window always fails the mission with the drop sequence.
    /// </summary>
    public void Btn_Window()
    {
        DoFail("M11Drop");
    }
    /// <summary>
    /// Switches to the tree view. The ground, window and GetBagItem3 buttons become clickable, and
    /// the tree and door buttons stop being clickable. Btn_BackGround reverses exactly these
    /// settings.
    /// </summary>
    public void Btn_OnTree()
    {
        BtnTree.raycastTarget = false;
        BtnGround.raycastTarget = true;
        BtnWindow.raycastTarget = true;
        BtnDoor.raycastTarget = false;
        Man.SetActive(false);
        ManOnTree[0].SetActive(true);
        ManOnTree[1].SetActive(true);
        GetBagItem3.raycastTarget =true;
        // The M11ManOnTree flag is written only the first time the tree view is opened.
        if (!GameDataManager.GetOperation("M11ManOnTree"))
        {
            GameDataManager.SetOperation("M11ManOnTree");
        }
    }

    public void Btn_BackGround()
    {
        BtnTree.raycastTarget = true;
        BtnGround.raycastTarget = false;
        BtnWindow.raycastTarget = false;
        BtnDoor.raycastTarget = true;
        Man.SetActive(true);
        ManOnTree[0].SetActive(false);
        ManOnTree[1].SetActive(false);
        GetBagItem3.raycastTarget = false;
    }

    /// <summary>
    /// Finishes any running chat fades first, so a replayed fade starts from a settled state rather
    /// than stacking on a half-finished one.
    /// </summary>
    public void Btn_Man()
    {
        Chat.DOComplete();
        ChatCover.DOComplete();
        Window_Bag Bag = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);
        if (Bag.IsSelect("BagM11Item1"))
        {
            Bag.DeleteItem("BagM11Item1");
            // Btn_Door reads this flag to decide between success and the porter stopping the man.
            GameDataManager.SetOperation("SetBagM11Item1");
            Man.SetActive(false);
            Women.SetActive(true);
            BtnTree.raycastTarget = false;
        }
        else
        {
            // Without BagM11Item1 selected, the click only replays the two-second chat bubble
            // fade.
            ChatCover.DOFade(1, 1).SetLoops(2, LoopType.Yoyo);
            Chat.DOFade(1, 1).SetLoops(2, LoopType.Yoyo);
        }
    }
    /// <summary>
    /// Runs the shared failure handling, blocks input and stops the resident loop. Then it plays
    /// the animation for the named failure and opens the result window.
    /// </summary>
    public override void DoFail(string operationName)
    {
        base.DoFail(operationName);
        isFail = true;
        UIRoot.Instance.m_LoadingBg.raycastTarget = true;
        IsRun = false;

        if (operationName == "M11PorterAngry")
        {
            SoundManager.Instance.PlayEffect(SoundName.effect_PorterAngry);
            PorterAngry.Visiable();
            Porter.InVisiable();
            PorterStop.InVisiable();
            CoroutineManager.Instance.DelayStart(1, delegate ()
            {
                Window_Result.Fail(12);
                // Each collection key is saved only if it is not already set. IsAddCollect runs
                // only when CollectM22Fail1 is first saved.
                if (!GameDataManager.GetSetttingData("CollectM11PorterAngry", false))
                {
                    GameDataManager.SaveSetting("CollectM11PorterAngry", "1");
                }
                if (!GameDataManager.GetCollectData("CollectM22Fail1", false))
                {
                    GameDataManager.SaveCollect("CollectM22Fail1", "1");
                    GameDataManager.IsAddCollect("CollectM21");
                }
            });
        }
        else if (operationName == "M11Drop")
        {
            ManOnTree[0].SetActive(false);
            ManOnTree[1].SetActive(false);
            TakeMan.SetActive(true);
            // Timing of the fall: the wobble is 4 loops of 0.4 s (1.6 s), the tilt to -80 degrees
            // ends at 2.1 s and the slide ends at 2.6 s. The swap to DropMan is scheduled for that
            // same moment.
            TakeMan.GetComponent<RectTransform>().DOLocalRotate(new Vector3(0, 0, -5), 0.4f).SetLoops(4, LoopType.Yoyo).OnComplete(delegate () { TakeMan.GetComponent<RectTransform>().DOLocalRotate(new Vector3(0, 0, -80), 0.5f).OnComplete(delegate () { TakeMan.GetComponent<RectTransform>().DOAnchorPos(new Vector3(-235,-280), 0.5f); }); });
            CoroutineManager.Instance.DelayStart(2.6f,delegate () {

                SoundManager.Instance.PlayEffect(SoundName.effect_ManTrip);
                SoundManager.Instance.PlayEffect(SoundName.effect_ManCry);
                TakeMan.SetActive(false);
                DropMan.SetActive(true);
                CoroutineManager.Instance.DelayStart(1, delegate ()
                {
                    Window_Result.Fail(11);
                    if (!GameDataManager.GetSetttingData("CollectM11Drop", false))
                    {
                        GameDataManager.SaveSetting("CollectM11Drop", "1");
                    }
                    if (!GameDataManager.GetCollectData("CollectM10Fail2", false))
                    {
                        GameDataManager.SaveCollect("CollectM10Fail2", "1");
                        // IsAddCollect runs only the first time CollectM10Fail2 is saved.
                        GameDataManager.IsAddCollect("CollectM9");
                    }
                });
            });
        }
    }
    /// <summary>
    /// Sets isSucc so no pending porter reset runs. It blocks input and opens the success result
    /// after one second.
    /// </summary>
    public override void Succ()
    {
        base.Succ();
        isSucc = true;
        UIRoot.Instance.m_LoadingBg.raycastTarget = true;
        CoroutineManager.Instance.DelayStart(1, delegate ()
        {
            Window_Result.Succ();
        });
    }
}
