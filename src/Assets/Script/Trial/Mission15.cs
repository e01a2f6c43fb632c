/*
 * Runs a timed two-room puzzle in which one plug item, BagM15Item1, can power either the freezer
 * (Panel2 socket) or the fan (Panel1 socket). Start creates two paused DOTween fill tweens that
 * act as countdowns. The freezer's 12-second drain runs while its plug is out, and the fan's
 * 8-second fill runs while the fan is plugged in. When either tween completes, DoFail is called.
 * While the fan runs, LateUpdate flips the bed sprite every second, and once the sheets are
 * pressed the alternate frame can show the phone. IsSucc and IsFail make DoFail play only the
 * first ending.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Mission15 : MissionBase
{
    public GameObject Panel1;
    public GameObject Panel2;
    public Image BlackMask;
    public GameObject End;
    public Image Colour;
    public GameObject Man;
    public GameObject ManOnBed;
    public GameObject ManClothes;
    public GameObject ManClothesFallen;
    public Image ManSoulFly;
    public GameObject ManCook;
    public GameObject ManCookFallen;
    public GameObject ManWait;
    public GameObject ManWaitHand;
    private Cat ManRun;
    private Image ManImage;

    public Image Bed;
    public Sprite[] BedSprites;
    public Image BedPhone;
    public Image BedSheets;
    public Image Clothes;
    public Image Helmet;

    public Image Panel2Door;
    public GameObject BlueMan;

    public GameObject FreezerTemperature;
    public Image FreezerHot;
    public Image FreezerCold;
    public GameObject FreezerOpen;
    public Image FreezerSocket;
    public Image FreezerLine;
    public Image FreezerLineDrop;
    public Image FreezerWater;

    public GameObject FanTemperature;
    public Image FanHot;
    public Image FanCold;
    public Image Fan;
    public Sprite[] FanSprites;
    public Image FanSocket;
    public Image FanLine;
    public Image FanLineDrop;

    /// <summary>
    /// Assigned in Start, so being static they reach whichever Mission15 instance started most
    /// recently; other code fires them through SuccActionCall and FailActionCall.
    /// </summary>
    public static System.Action SuccCallBack;
    public static System.Action FailCallBack;

    /// <summary>
    /// Seconds left before LateUpdate switches the bed frame; each switch resets it to 1.
    /// </summary>
    private float m_Time;
    /// <summary>
    /// True while the bed shows frame 1 or 2, so the next switch returns it to frame 0.
    /// </summary>
    private bool Change;
    /// <summary>
    /// Starts true because the freezer begins plugged in, which is why its countdown starts paused.
    /// </summary>
    private bool IsFreezerRun = true;
    private bool IsFanRun;
    /// <summary>
    /// Set by Btn_Sheets to make the non-default bed frame the phone frame (2) instead of frame 1.
    /// </summary>
    private bool ChangeSprite;

    private bool IsFail;
    private bool IsSucc;

    void Start()
    {
        SuccCallBack = delegate ()
        {
            Succ();
        };
        FailCallBack = delegate ()
        {
            DoFail("M15ClickPhone");
        };

        // Drains FreezerCold's fill to 0 over 12 s. It is paused at once and only resumed by
        // unplugging. DOPlay continues a paused tween from where it stopped, so unplugged time
        // adds up across cycles: 5 s out, then plugged back in, leaves 7 s for the next unplug.
        FreezerCold.DOFillAmount(0, 12f).SetEase(Ease.Linear).OnComplete(delegate ()
        {
            DoFail("M15Freezer");
        });
        FreezerCold.DOPause();
        // Fills FanCold to 1 over 8 s while the fan is plugged in. Like the freezer tween, it
        // accumulates across plug cycles.
        FanCold.DOFillAmount(1, 8f).SetEase(Ease.Linear).OnComplete(delegate ()
        {
            DoFail("M15Fan");
        });
        FanCold.DOPause();
    }

    void LateUpdate()
    {
        // The bed animates only while the fan is plugged in; otherwise it stays on whatever frame
        // the socket handler set.
        if (IsFanRun)
        {
            if (m_Time > 0)
            {
                m_Time -= Time.deltaTime;
            }
            // The decrement and the check run in the same frame, so a switch happens in the frame
            // m_Time reaches zero. With the sheets pressed, the frames go 0, 2, 0, 2, each held
            // for 1 s.
            if (m_Time <= 0)
            {
                if (!Change)
                {
                    if (ChangeSprite)
                    {
                        Bed.sprite = BedSprites[2];
                        // The phone appears with frame 2 only until the GetBagM15Item3 operation
                        // is recorded.
                        if (!GameDataManager.GetOperation("GetBagM15Item3"))
                        {
                            BedPhone.Visiable(true);
                        }
                        Change = true;
                        m_Time = 1;
                    }
                    else
                    {
                        Bed.sprite = BedSprites[1];
                        Change = true;
                        m_Time = 1;
                    }
                }
                else
                {
                    Bed.sprite = BedSprites[0];
                    BedPhone.InVisiable();
                    Change = false;
                    m_Time = 1;
                }
            }
        }
    }

    /// <summary>
    /// Index 1 opens Panel2 and index 2 closes it; any other value does nothing.
    /// </summary>
    public void Btn_MovePanel(int index)
    {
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
    /// The plug moves between the bag and the freezer. Clicking with the item selected consumes it
    /// and pauses the freezer countdown. Clicking a running freezer returns the item to the bag and
    /// resumes the countdown. Clicking an unplugged freezer with nothing selected does nothing.
    /// </summary>
    public void Btn_Panel2Socket()
    {
        Window_Bag Bag = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);
        if (Bag.IsSelect("BagM15Item1"))
        {
            Bag.DeleteItem("BagM15Item1");
            Bag.UnSelect();

            FreezerSocket.enabled = true;
            FreezerLine.enabled = true;
            FreezerLineDrop.enabled = false;

            IsFreezerRun = true;
            FreezerTemperature.SetActive(false);
            FreezerCold.DOPause();

            // Only the first plug-in records the operation; later ones find it already set.
            if (!GameDataManager.GetOperation("SetBagM15Item1Panel2"))
            {
                GameDataManager.SetOperation("SetBagM15Item1Panel2");
            }
        }
        else if (IsFreezerRun)
        {
            Bag.GetItem(GameDataManager.GetItemInfo("BagM15Item1"), true);

            if (!GameDataManager.GetOperation("GetBagM15Item1"))
            {
                GameDataManager.SetOperation("GetBagM15Item1");
            }

            FreezerSocket.enabled = false;
            FreezerLine.enabled = false;
            FreezerLineDrop.enabled = true;

            IsFreezerRun = false;
            FreezerTemperature.SetActive(true);
            FreezerCold.DOPlay();
        }
    }

    /// <summary>
    /// Plugging in the fan starts the 8 s fan countdown and the bed animation. Unplugging returns
    /// the item to the bag, pauses the countdown and freezes the bed on frame 0. Because the
    /// handler consumes or returns the item, it can be in at most one socket through these
    /// handlers.
    /// </summary>
    public void Btn_Panel1Socket()
    {
        Window_Bag Bag = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);
        if (Bag.IsSelect("BagM15Item1"))
        {
            Bag.DeleteItem("BagM15Item1");
            Bag.UnSelect();

            FanSocket.enabled = true;
            FanLine.enabled = true;
            FanLineDrop.enabled = false;

            IsFanRun = true;
            Fan.sprite = FanSprites[1];
            FanTemperature.SetActive(true);
            FanCold.DOPlay();

            // Restarts the bed cycle from frame 0, and clears ChangeSprite so the sheets must be
            // pressed again after each re-plug.
            Bed.sprite = BedSprites[0];
            Change = false;
            ChangeSprite = false;
            m_Time = 1;
            // The sheets can be clicked only while the fan runs.
            BedSheets.raycastTarget = true;

            if (!GameDataManager.GetOperation("SetBagM15Item1Panel1"))
            {
                GameDataManager.SetOperation("SetBagM15Item1Panel1");
            }
        }
        else if (IsFanRun)
        {
            Bag.GetItem(GameDataManager.GetItemInfo("BagM15Item1"), true);

            if (!GameDataManager.GetOperation("PullBagM15Item1Panel1"))
            {
                GameDataManager.SetOperation("PullBagM15Item1Panel1");
            }

            FanSocket.enabled = false;
            FanLine.enabled = false;
            FanLineDrop.enabled = true;

            IsFanRun = false;
            Fan.sprite = FanSprites[0];
            FanTemperature.SetActive(false);
            FanCold.DOPause();

            Bed.sprite = BedSprites[0];
            BedSheets.raycastTarget = false;
            // Hides the phone in case unplugging happened while frame 2 was showing.
            BedPhone.InVisiable();
        }
    }

    public void Btn_Sheets()
    {
        // One-shot until the next fan plug-in: turning off the raycast stops repeat clicks.
        ChangeSprite = true;
        BedSheets.raycastTarget = false;
    }

    /// <summary>
    /// base.DoFail runs before the guard, so it is reached on every call, even after an ending has
    /// started. Each branch plays its own animation, then shows Window_Result.Fail with a result
    /// index. It records a per-mission setting and a collection flag, and calls IsAddCollect only
    /// the first time that flag is saved. Any other name sets IsFail and locks input without
    /// showing a result.
    /// </summary>
    public override void DoFail(string operationName)
    {
        base.DoFail(operationName);
        if (IsSucc || IsFail)
        {
            return;
        }
        IsFail = true;

        // Blocks all input for the rest of the ending.
        UIRoot.Instance.m_LoadingBg.raycastTarget = true;
        // Jumps any running BlackMask fade to its end value before the failure animation plays.
        BlackMask.DOComplete();
        if (operationName == "M15Cook")
        {
            Panel2.SetActive(true);
            ManCook.SetActive(true);
            // Timeline: the cooking pose shows for 1 s, then the fallen pose, and the result
            // window opens at 2.5 s.
            CoroutineManager.Instance.DelayStart(1, delegate ()
            {
                ManCook.SetActive(false);
                SoundManager.Instance.PlayEffect(SoundName.effect_ManStairsTired);
                ManCookFallen.SetActive(true);
            });
            CoroutineManager.Instance.DelayStart(2.5f, delegate ()
            {
                Window_Result.Fail(38);

                if (!GameDataManager.GetSetttingData("CollectM15Cook", false))
                {
                    GameDataManager.SaveSetting("CollectM15Cook", "1");
                }
                if (!GameDataManager.GetCollectData("CollectM26Fail1", false))
                {
                    GameDataManager.SaveCollect("CollectM26Fail1", "1");
                    GameDataManager.IsAddCollect("CollectM25");
                }
            });
        }
        else if (operationName == "M15Freezer")
        {
            Panel2.SetActive(true);
            // The water fades in over 0.5 s, the fallen pose appears at 0.8 s, and the result
            // opens at 2.5 s.
            FreezerWater.DOFade(1, 0.5f);

            CoroutineManager.Instance.DelayStart(0.8f, delegate ()
            {
                SoundManager.Instance.PlayEffect(SoundName.effect_ManStairsTired);
                ManCookFallen.SetActive(true);
            });
            CoroutineManager.Instance.DelayStart(2.5f, delegate ()
            {
                Window_Result.Fail(41);

                if (!GameDataManager.GetSetttingData("CollectM15Freezer", false))
                {
                    GameDataManager.SaveSetting("CollectM15Freezer", "1");
                }
                if (!GameDataManager.GetCollectData("CollectM26Fail2", false))
                {
                    GameDataManager.SaveCollect("CollectM26Fail2", "1");
                    GameDataManager.IsAddCollect("CollectM25");
                }
            });
        }
        else if (operationName == "M15Fan")
        {
            SoundManager.Instance.PlayEffect(SoundName.effect_ManStairsTired);
            Panel2.SetActive(false);
            ManSoulFly.Show();
            // The result waits for the 3 s linear float to (155, 375), not for a fixed delay.
            ManSoulFly.rectTransform.DOAnchorPos(new Vector2(155, 375), 3f).SetEase(Ease.Linear).OnComplete(delegate ()
            {
                Window_Result.Fail(39);

                if (!GameDataManager.GetSetttingData("CollectM15Fan", false))
                {
                    GameDataManager.SaveSetting("CollectM15Fan", "1");
                }
                if (!GameDataManager.GetCollectData("CollectM26Fail3", false))
                {
                    GameDataManager.SaveCollect("CollectM26Fail3", "1");
                    GameDataManager.IsAddCollect("CollectM25");
                }
            });
        }
        else if (operationName == "M15ClickPhone")
        {
            SoundManager.Instance.PlayEffect(SoundName.effect_ManStairsTired);
            Panel2.SetActive(false);
            // The ClickPhone and Work branches play the same animation and result index 40. They
            // differ only in the keys they save.
            Clothes.enabled = false;
            Helmet.enabled = false;
            ManOnBed.SetActive(false);
            ManClothes.SetActive(true);
            CoroutineManager.Instance.DelayStart(1, delegate ()
            {
                ManClothes.SetActive(false);
                ManClothesFallen.SetActive(true);
            });
            CoroutineManager.Instance.DelayStart(2.5f, delegate ()
            {
                Window_Result.Fail(40);

                if (!GameDataManager.GetSetttingData("CollectM15ClickPhone", false))
                {
                    GameDataManager.SaveSetting("CollectM15ClickPhone", "1");
                }
                if (!GameDataManager.GetCollectData("CollectM26Fail4", false))
                {
                    GameDataManager.SaveCollect("CollectM26Fail4", "1");
                    GameDataManager.IsAddCollect("CollectM25");
                }
            });
        }
        else if (operationName == "M15Work")
        {
            SoundManager.Instance.PlayEffect(SoundName.effect_ManStairsTired);
            Panel2.SetActive(false);
            Clothes.enabled = false;
            Helmet.enabled = false;
            ManOnBed.SetActive(false);
            ManClothes.SetActive(true);
            CoroutineManager.Instance.DelayStart(1, delegate ()
            {
                ManClothes.SetActive(false);
                ManClothesFallen.SetActive(true);
            });
            CoroutineManager.Instance.DelayStart(2.5f, delegate ()
            {
                Window_Result.Fail(40);

                if (!GameDataManager.GetSetttingData("CollectM15Work", false))
                {
                    GameDataManager.SaveSetting("CollectM15Work", "1");
                }
                if (!GameDataManager.GetCollectData("CollectM26Fail5", false))
                {
                    GameDataManager.SaveCollect("CollectM26Fail5", "1");
                    GameDataManager.IsAddCollect("CollectM25");
                }
            });
        }
    }

    /// <summary>
    /// The null checks cover calls made before any Mission15 has run Start.
    /// </summary>
    public void SuccActionCall()
    {
        if (SuccCallBack != null)
        {
            SuccCallBack();
        }
    }
    public void FailActionCall()
    {
        if (FailCallBack != null)
        {
            FailCallBack();
        }
    }

    /// <summary>
    /// Sets IsSucc straight away so that a countdown finishing during the sequence cannot start a
    /// failure. Timeline: the man walks to (-67, -130) over 2 s, the door opens at 2.5 s, and the
    /// hand and blue man show at 3 s. At 5 s the end art appears and the colour fades in over 1 s.
    /// At 7 s the black mask fades in over 1 s, and Window_Result.PassAll runs at about 8 s.
    /// </summary>
    public override void Succ()
    {
        base.Succ();
        IsSucc = true;
        Window_Bag Bag = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);
        Bag.Close();

        UIRoot.Instance.m_LoadingBg.raycastTarget = true;
        // Hides both temperature gauges; their tweens may still be running, but IsSucc turns their
        // failures into no-ops.
        FanTemperature.SetActive(false);
        FreezerTemperature.SetActive(false);
        FreezerOpen.SetActive(false);
        Panel2.SetActive(true);
        ManWait.SetActive(true);
        ManWait.GetComponent<RectTransform>().DOAnchorPos(new Vector3(-67, -130, 0), 2f);
        CoroutineManager.Instance.DelayStart(2.5f, delegate ()
        {
            Panel2Door.enabled = true;

            SoundManager.Instance.PlayEffect(SoundName.effect_DoorOpen);
        });
        CoroutineManager.Instance.DelayStart(3, delegate ()
        {
            ManWait.SetActive(false);
            ManWaitHand.SetActive(true);
            BlueMan.SetActive(true);
        });
        CoroutineManager.Instance.DelayStart(5, delegate ()
        {
            ManWaitHand.SetActive(false);
            BlueMan.SetActive(false);
            End.SetActive(true);
            Colour.DOFade(1, 1);

            SoundManager.Instance.PlayEffect(SoundName.effect_Colours);
        });
        CoroutineManager.Instance.DelayStart(7, delegate ()
       {
           BlackMask.DOFade(1, 1).SetEase(Ease.Linear).OnComplete(delegate ()
           {
               Window_Result.PassAll();
           });
       });

    }
}
