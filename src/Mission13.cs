/*
 * Runs one puzzle scene through UI button handlers. Each handler reads the item currently selected
 * in the bag window, then consumes or returns items and toggles images and boolean flags that
 * decide what later clicks can do. Panel1 is the main scene, and Panel2 is shown or hidden by
 * Btn_MovePanel; the table and chair can be picked up and placed in both. Each failure path goes
 * through DoFail with an operation name, which plays sounds and shows end images, then after a
 * delay opens the fail result and records collection flags. Handing BagM13Item1 to Btn_GiveWindow
 * ends in Succ.
 */
using UnityEngine;

using UnityEngine.UI;

using Random = UnityEngine.Random;

using DG.Tweening;

public class Mission13 : MissionBase

{
    public RectTransform Panel1;
    public GameObject Panel2;
    public Image BlackMask;

    public GameObject Man;
    /// <summary>
    /// Man's components are cached once in Start; ManJump stands in for Man while the jump loop
    /// plays.
    /// </summary>
    Cat ManRun;
    Image ManImage;
    public Image ManRobes;
    public Image ManCarrying;
    public GameObject ManJump;
    Image ManJumpImage;
    RectTransform ManJumpTrans;

    public Image Chat;
    public Text ChatCount;

    public Image Porter;
    public Image PorterStop;
    public Image PorterAngry;
    public Image PorterHummer;

    public Image WindowBreak;

    public Image BtnDoor;

    public Image TableBreak;

    public Image UseNail;

    public Image UseSheets;

    public Image Panel1PutTable;
    public Image Panel1PutChair1;
    public Image Panel1PutChair2;
    public Image Panel1Chair1Man;
    public Image Panel1Chair2Man;
    public GameObject Panel1DropMan;
    public Image FloorMask;

    public Image Panel2PutTable;
    public Image Panel2PutChair;
    public Image CrackMask;
    public Image Panel2ChairMan;
    public Image Panel2Man;

    public Image BtnNext;

    /// <summary>
    /// Set when the finished stack is clicked; together with IsSucc it gates the repeating sound in
    /// LateUpdate.
    /// </summary>
    bool IsJump;
    bool IsFail;
    bool IsSucc;
    /// <summary>
    /// True while a table, intact or broken, stands in Panel1; while it is true, Btn_Door does
    /// nothing.
    /// </summary>
    bool IsPanel1PutTable;
    bool IsPanel1Chair;
    /// <summary>
    /// Only ever set to true in the shown code, so once the table breaks, the intact table and the
    /// chair can no longer be placed in Panel1.
    /// </summary>
    bool IsTableBreak;
    bool IsPutSheets;
    /// <summary>
    /// Set once the nail is used after the sheets; the next click on the table with no matching
    /// item starts the jump.
    /// </summary>
    bool IsComplete;
    /// <summary>
    /// Debounces Btn_Door, so clicks during the one second the porter raises his hands are ignored.
    /// </summary>
    bool HandsUp;
    bool IsPanel2TableTaken;
    bool IsPanel2PutChair;
    /// <summary>
    /// Countdown in seconds between repeats of the stretch sound during the jump.
    /// </summary>
    private float PlayTime = 6;


    private void Start()
    {
        // Blocks clicks through the loading background until the intro chat has faded out, where
        // the callback below clears it again.
        UIRoot.Instance.m_LoadingBg.raycastTarget = true;
        ManRun = Man.GetComponent<Cat>();
        ManImage = Man.GetComponent<Image>();
        ManImage.alphaHitTestMinimumThreshold = 0.1f;
        ManJumpImage = ManJump.GetComponent<Image>();
        ManJumpTrans = ManJump.GetComponent<RectTransform>();

        Window_Bag window_Bag = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);
        // Hands out the item that Btn_GiveWindow later consumes to win.
        window_Bag.GetItem(GameDataManager.GetItemInfo("BagM13Item1"), false);

        Chat.DOFade(1, 1);
        // Chat and ChatCount fade over the same second, so chaining only on ChatCount's tween
        // sequences both: fade in, then fade out, then unblock input.
        ChatCount.DOFade(1, 1).OnComplete(() =>
        {
            Chat.DOFade(0, 1);
            ChatCount.DOFade(0, 1).OnComplete(() =>
            {
                UIRoot.Instance.m_LoadingBg.raycastTarget = false;
            });
        });
    }
    private void LateUpdate()
    {
       // Only counts while the jump loop runs and the level is not yet won. With PlayTime 6 and
       // about 60 frames per second, the sound repeats roughly every 360 frames. The first stretch
       // sound is played directly by Btn_Panel1Table.
       if (IsSucc != true && IsJump == true)
        {
            if (PlayTime > 0)
            {
                PlayTime -= Time.deltaTime;
            }
            if (PlayTime <= 0)
            {
                SoundManager.Instance.PlayEffect(SoundName.effect_Stretch);
                PlayTime = 6;
            }
        }  
    }

    public void Btn_MovePanel(int index)
    {
        // Index 1 shows Panel2, index 2 hides it, and any other value does nothing.
        if (index == 1)
        {
            Panel2.SetActive(true);
        }
        else if (index == 2)
        {
            Panel2.SetActive(false);
        }
    }

    /// <summary>
    /// 放物品不移动
    /// </summary>
    public void Btn_Panel1Table()
    {
        // Only one branch runs per click, chosen by which bag item is selected; the final else
        // handles clicks with no matching item.
        Window_Bag window_Bag = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);
        if (window_Bag.IsSelect("BagM13Item2"))
        {
            // A broken table blocks placing a new table or a chair.
            if (IsTableBreak != false)
            {
                return;
            }

            window_Bag.DeleteItem("BagM13Item2");
            window_Bag.UnSelect();

            IsPanel1PutTable = true;

            Panel1PutTable.Visiable();
        }
        else if (window_Bag.IsSelect("BagM13Item3"))
        {
            if (IsTableBreak != false)
            {
                return;
            }

            // The chair can only go onto a table that is already placed, and is not consumed
            // otherwise.
            if (IsPanel1PutTable == true)
            {
                window_Bag.DeleteItem("BagM13Item3");
                window_Bag.UnSelect();

                Panel1PutChair1.Visiable();
                Panel1PutChair1.raycastTarget = true;
                // Disables FloorMask as a raycast target so clicks reach the placed chair, which
                // Btn_Panel1UpChair handles.
                FloorMask.raycastTarget = false;

                Panel1Chair1Man.Visiable();
                Man.SetActive(false);
                IsPanel1Chair = true;
                // Finishes any running Panel1 tween first so the new move is not fighting an old
                // one; the panel then slides to y 60.
                Panel1.DOComplete();
                Panel1.DOAnchorPos(new Vector2(0, 60), 0.5f);

                if (!GameDataManager.GetOperation("SetBagM13Item3InPanle1"))
                {
                    GameDataManager.SetOperation("SetBagM13Item3InPanle1");
                }
            }
        }
        else if (window_Bag.IsSelect("BagM13Item4"))
        {
            // Breaking the table needs a placed table with no chair on it.
            if (IsPanel1Chair == false && IsPanel1PutTable == true)
            {
                SoundManager.Instance.PlayEffect(SoundName.effect_Impact);

                window_Bag.DeleteItem("BagM13Item4");
                window_Bag.UnSelect();

                IsTableBreak = true;

                TableBreak.Visiable();
                Panel1PutTable.InVisiable();

                GameDataManager.SetOperation("SetBagM13Item4");
            }
        }
        else if (window_Bag.IsSelect("BagM13Item5"))
        {
            if (IsTableBreak == true && IsPanel1PutTable == true)
            {
                // The nail needs the sheets laid first; without them the click returns and the
                // item stays in the bag.
                if (IsPutSheets == false)
                {
                    return;
                }
                window_Bag.DeleteItem("BagM13Item5");
                window_Bag.UnSelect();

                UseNail.Visiable();
                // Turns off the BtnNext image component once the stack is complete.
                BtnNext.enabled = false;

                IsComplete = true;

                GameDataManager.SetOperation("SetBagM13Item5");
            }
        }
        else if (window_Bag.IsSelect("BagM13Item6"))
        {
            if (IsTableBreak == true && IsPanel1PutTable == true)
            {
                window_Bag.DeleteItem("BagM13Item6");
                window_Bag.UnSelect();

                UseSheets.Visiable();

                IsPutSheets = true;
            }
        }
        else if (window_Bag.IsSelect("BagM13Item7"))
        {
            window_Bag.DeleteItem("BagM13Item7");
            window_Bag.UnSelect();

            IsPanel1PutTable = true;
            TableBreak.Visiable();
        }
        else
        {
            if (IsComplete == true)
            {
                // Swaps Man for the jump image and starts endless yoyo tweens of the jumper and
                // Panel1.
                IsJump = true;
                Man.SetActive(false);
                ManJumpImage.Visiable();
                SoundManager.Instance.PlayEffect(SoundName.effect_Stretch);

                // Wide screens with an aspect of 2 or more use a higher jump target (650 instead
                // of 600) and a smaller panel shift (-200 instead of -300).
                if (GameDataManager.ScreenAspect >= 2)
                {
                    ManJumpTrans.DOAnchorPos(new Vector2(0, 650), 3).SetEase(Ease.OutCubic).SetLoops(-1, LoopType.Yoyo);
                    Panel1.DOAnchorPos(new Vector2(0, -200), 3).SetEase(Ease.OutCubic).SetLoops(-1, LoopType.Yoyo);
                }
                else
                {
                    ManJumpTrans.DOAnchorPos(new Vector2(0, 600), 3).SetEase(Ease.OutCubic).SetLoops(-1, LoopType.Yoyo);
                    Panel1.DOAnchorPos(new Vector2(0, -300), 3).SetEase(Ease.OutCubic).SetLoops(-1, LoopType.Yoyo);
                }

                if (!GameDataManager.GetOperation("M13ManJump"))
                {
                    GameDataManager.SetOperation("M13ManJump");
                }
                // 播放人的跳跃动画
            }

            // A click with no matching item takes the table back. A broken table returns as Item7
            // unless sheets are on it. An intact table returns as Item2 unless a chair stands on
            // it.
            if (IsTableBreak == true)
            {
                if (IsPanel1PutTable == true && IsPutSheets == false)
                {
                    window_Bag.GetItem(GameDataManager.GetItemInfo("BagM13Item7"), true);
                    IsPanel1PutTable = false;
                    TableBreak.InVisiable();
                }
            }
            else
            {
                if (IsPanel1PutTable == true && IsPanel1Chair == false)
                {
                    window_Bag.GetItem(GameDataManager.GetItemInfo("BagM13Item2"), true);
                    IsPanel1PutTable = false;
                    Panel1PutTable.InVisiable();
                }
            }

        }
    }

    /// <summary>
    /// 死亡
    /// </summary>
    public void Btn_Panel1UpChair()
    {
        // A second chair on the stack leads to the falling failure; any other click removes the
        // first chair.
        Window_Bag window_Bag = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);
        if (window_Bag.IsSelect("BagM13Item3"))
        {
            window_Bag.DeleteItem("BagM13Item3");
            window_Bag.UnSelect();

            Panel1Chair1Man.InVisiable();
            Panel1PutChair2.Visiable();
            Panel1Chair2Man.Visiable();
            DoFail("M13ManDrop");
        }
        else
        {
            Panel1PutChair1.InVisiable();
            Panel1PutChair1.raycastTarget = false;
            window_Bag.GetItem(GameDataManager.GetItemInfo("BagM13Item3"),true);
            Man.SetActive(true);
            Panel1Chair1Man.InVisiable();
            IsPanel1Chair = false;
            Panel1.DOComplete();
            Panel1.DOAnchorPos(new Vector2(0, 200), 0.5f);
        }
    }

    public override void DoFail(string operationName)
    {
        // The base failure handling runs first. Input is then blocked through the loading
        // background, and BtnNext is hidden for every failure kind.
        base.DoFail(operationName);

        UIRoot.Instance.m_LoadingBg.raycastTarget = true;

        BtnNext.InVisiable();

        if (operationName == "M13PorterStop")
        {
            SoundManager.Instance.PlayEffect(SoundName.effect_PorterAngry);
            Porter.InVisiable();
            PorterStop.InVisiable();
            PorterAngry.Visiable();

            // The fail result opens 1.5 seconds after the porter turns angry.
            CoroutineManager.Instance.DelayStart(1.5f, () =>
            {
                Window_Result.Fail(12);

                // Each fail branch stores its own setting flag only once. The first time its
                // CollectM24Fail key is saved, it also calls IsAddCollect for CollectM23.
                if (!GameDataManager.GetSetttingData("CollectM13PorterStop", false))
                {
                    GameDataManager.SaveSetting("CollectM13PorterStop", "1");
                }

                //采集
                if (!GameDataManager.GetCollectData("CollectM24Fail1", false))
                {
                    GameDataManager.SaveCollect("CollectM24Fail1", "1");
                    GameDataManager.IsAddCollect("CollectM23");
                }
            });
        }
        else if (operationName == "M13ManCarrying")
        {
            SoundManager.Instance.PlayEffect(SoundName.effect_GlassBroken);

            WindowBreak.Visiable();

            // The carrying images replace the stack 0.5 seconds after the window breaks.
            CoroutineManager.Instance.DelayStart(0.5f, () =>
            {
                SoundManager.Instance.PlayEffect(SoundName.effect_ManCry);
                SoundManager.Instance.PlayEffect(SoundName.effect_PorterAngry);
                Panel1.DOComplete();
                Panel1.DOAnchorPos(new Vector2(0, 200), 0.5f);

                Panel1PutTable.InVisiable();
                Panel1PutChair1.InVisiable();
                Panel1PutChair2.InVisiable();
                Panel1Chair1Man.InVisiable();
                Porter.InVisiable();
                PorterAngry.Visiable();
                ManCarrying.Visiable();
            });

            // Counted from the same moment as the 0.5 second delay, so the result shows 2 seconds
            // after the carrying images.
            CoroutineManager.Instance.DelayStart(2.5f, () =>
            {
                Window_Result.Fail(32);
                if (!GameDataManager.GetSetttingData("CollectM13ManCarrying", false))
                {
                    GameDataManager.SaveSetting("CollectM13ManCarrying", "1");
                }

                //采集
                if (!GameDataManager.GetCollectData("CollectM24Fail2", false))
                {
                    GameDataManager.SaveCollect("CollectM24Fail2", "1");
                    GameDataManager.IsAddCollect("CollectM23");
                }
            });
        }
        else if (operationName == "M13ManRobes")
        {
            Man.SetActive(false);
            ManRobes.Visiable();

            Porter.InVisiable();
            PorterStop.Visiable();

            Panel1PutTable.InVisiable();
            Panel1PutChair1.InVisiable();
            Panel1PutChair2.InVisiable();

            SoundManager.Instance.PlayEffect(SoundName.effect_Man);

            CoroutineManager.Instance.DelayStart(1.5f, () =>
            {
                Window_Result.Fail(33);

                if (!GameDataManager.GetSetttingData("CollectM13ManRobes", false))
                {
                    GameDataManager.SaveSetting("CollectM13ManRobes", "1");
                }

                //采集
                if (!GameDataManager.GetCollectData("CollectM24Fail3", false))
                {
                    GameDataManager.SaveCollect("CollectM24Fail3", "1");
                    GameDataManager.IsAddCollect("CollectM23");
                }
            });
        }
        else if (operationName == "M13ManDrop")
        {
            // Both chairs and the man wobble in endless yoyo loops until the callback below pauses
            // the chair tweens.
            Panel1Chair2Man.GetComponent<RectTransform>().DOLocalRotate(new Vector3(0, 0, -5), 0.6f, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
            Panel1PutChair1.GetComponent<RectTransform>().DOAnchorPos(new Vector2(-10, -433), 1).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
            Panel1PutChair2.GetComponent<RectTransform>().DOAnchorPos(new Vector2(15, -322), 0.8f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
          
            // Timing: 2 seconds of wobble, then the fall, then 1 more second before the result, so
            // 3 seconds in total.
            CoroutineManager.Instance.DelayStart(2f, () =>
            {
                SoundManager.Instance.PlayEffect(SoundName.effect_ManCry);
                SoundManager.Instance.PlayEffect(SoundName.effect_Impact);
                Panel1.DOComplete();
                Panel1.DOAnchorPos(new Vector2(0, 200), 0.5f);

                Panel1PutChair1.GetComponent<RectTransform>().DOPause();
                Panel1PutChair2.GetComponent<RectTransform>().DOPause();
                // The man's rotate tween is not paused here; the image is hidden and the separate
                // dropped figure is shown instead.
                Panel1Chair2Man.InVisiable();
                Panel1DropMan.SetActive(true);

                CoroutineManager.Instance.DelayStart(1f, () =>
                {
                    Window_Result.Fail(31);
                    if (!GameDataManager.GetSetttingData("CollectM13ManDrop", false))
                    {
                        GameDataManager.SaveSetting("CollectM13ManDrop", "1");
                    }

                    //采集
                    if (!GameDataManager.GetCollectData("CollectM24Fail4", false))
                    {
                        GameDataManager.SaveCollect("CollectM24Fail4", "1");
                       GameDataManager.IsAddCollect("CollectM23");
                    }
                });
            });

        }
    }


    /// <summary>
    /// 砸窗户
    /// </summary>
    public void Btn_Window()
    {
        Window_Bag window_Bag = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);
        // Using Item4 on the window always fails; the item is not removed from the bag here.
        if (window_Bag.IsSelect("BagM13Item4"))
        {
            DoFail("M13ManCarrying");
        }
    }

    /// <summary>
    /// 碎砖头
    /// </summary>
    public void Btn_GiveWindow()
    {
        Window_Bag window_Bag = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);
        // Giving Item1 is the only shown way to win. IsSucc also stops the repeating jump sound in
        // LateUpdate.
        if (window_Bag.IsSelect("BagM13Item1"))
        {
            window_Bag.DeleteItem("BagM13Item1");
            window_Bag.UnSelect();

            IsSucc = true;

            Succ();
        }
    }

    public override void Succ()
    {
        base.Succ();
        // Shows the success result after the base success handling.
        Window_Result.Succ();
    }



    /// <summary>
    /// Counts porter provocations and is never reset, so the third accepted click fails even if the
    /// clicks are far apart.
    /// </summary>
    int AngryClick;
    /// <summary>
    /// 管理员
    /// </summary>
    public void Btn_Door()
    {
        // The porter only reacts while no table stands in Panel1.
        if (IsPanel1PutTable != true)
        {
            if (HandsUp == true)
                return;
            HandsUp = true;
            Porter.InVisiable();
            PorterStop.Visiable();
            // Trace: the first and second clicks bring AngryClick to 1 and 2, and each time the
            // porter lowers his hands after 1 second. The third click brings it to 3 and calls
            // DoFail.
            AngryClick++;
            CoroutineManager.Instance.DelayStart(1, () =>
            {
                HandsUp = false;
                // After a failure the delayed callback skips restoring the normal porter, so the
                // angry image from DoFail stays visible.
                if (AngryClick > 2)
                    return;
                Porter.Visiable();
                PorterStop.InVisiable();
            });

            if (AngryClick > 2)
            {
                DoFail("M13PorterStop");
            }
            else
            {
                SoundManager.Instance.PlayEffect(SoundName.effect_Man);
            }
                
        }
    }

    public void Btn_Panel2Table()
    {
        // Panel2 mirrors the Panel1 stacking: place the table with Item2, place the chair with
        // Item3, or click with no matching item to pick the table up.
        Window_Bag window_Bag = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);
        if (window_Bag.IsSelect("BagM13Item2"))
        {
            window_Bag.DeleteItem("BagM13Item2");
            window_Bag.UnSelect();

            IsPanel2TableTaken = false;

            Panel2PutTable.Visiable();
        }
        else if (window_Bag.IsSelect("BagM13Item3"))
        {
            // The chair only goes down while the Panel2 table has not been taken. The operation
            // flag is recorded once.
            if (IsPanel2TableTaken != true)
            {
                window_Bag.DeleteItem("BagM13Item3");
                if (!GameDataManager.GetOperation("SetBagM13Item3Panel2"))
                {
                    GameDataManager.SetOperation("SetBagM13Item3Panel2");
                }

                window_Bag.UnSelect();

                IsPanel2PutChair = true;
                Panel2PutChair.Visiable();
                Panel2PutChair.raycastTarget = true;
                // Disables CrackMask as a raycast target so clicks reach the placed chair, which
                // Btn_Panel2UpChair handles.
                CrackMask.raycastTarget = false;
                Panel2Man.InVisiable();
                Panel2ChairMan.Visiable();
            }
        }
        else if (IsPanel2TableTaken == false && IsPanel2PutChair == false)
        {
            window_Bag.GetItem(GameDataManager.GetItemInfo("BagM13Item2"), true);

            IsPanel2TableTaken = true;
            Panel2PutTable.InVisiable();

            if (!GameDataManager.GetOperation("GetBagM13Item2"))
            {
                GameDataManager.SetOperation("GetBagM13Item2");
            }
        }
    }

    public void Btn_Panel2UpChair()
    {
        Window_Bag window_Bag = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);

        // Always returns the chair as Item3 and restores the standing man, with no check of
        // IsPanel2PutChair.
        IsPanel2PutChair = false;
        Panel2PutChair.InVisiable();
        Panel2PutChair.raycastTarget = false;
        window_Bag.GetItem(GameDataManager.GetItemInfo("BagM13Item3"), true);
        Panel2Man.Visiable();
        Panel2ChairMan.InVisiable();
    }

    /// <summary>
    /// 撬管理员
    /// </summary>
    public void Btn_Porter()
    {
        Window_Bag window_Bag = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);
        if (window_Bag.IsSelect("BagM13Item4"))
        {
            window_Bag.DeleteItem("BagM13Item4");
            window_Bag.UnSelect();

            // Input is blocked before the hammer tween so nothing else can be clicked during the
            // 0.5 second swing that ends in failure.
            UIRoot.Instance.m_LoadingBg.raycastTarget = true;

            PorterHummer.Visiable();
            PorterHummer.rectTransform.DOLocalRotate(new Vector3(0, 0, 0), 0.5f).OnComplete(() =>
            {
                SoundManager.Instance.PlayEffect(SoundName.effect_StoneSmash);
                DoFail("M13PorterStop");
            });
        }
        else
        {
            SoundManager.Instance.PlayEffect(SoundName.effect_Man);
        }
    }

    public void Btn_Man()
    {
        // Snaps any running chat fade to its end so a new click restarts the fade-in and fade-out
        // cleanly.
        Chat.DOComplete();
        ChatCount.DOComplete();

        Window_Bag window_Bag = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);
        // Giving Item6 to the man fails the level; any other click just replays the chat bubble.
        if (window_Bag.IsSelect("BagM13Item6"))
        {
            window_Bag.DeleteItem("BagM13Item6");
            window_Bag.UnSelect();

            DoFail("M13ManRobes");
            
        }
        else
        {
            Chat.DOFade(1, 1);
            ChatCount.DOFade(1, 1).OnComplete(() =>
            {
                 Chat.DOFade(0, 1);
                 ChatCount.DOFade(0, 1);
            });
        }
    }
}
