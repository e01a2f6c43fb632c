/*
 * Runs a floor-climbing puzzle in which the player reaches floor 12 by stairs or elevator. Index
 * is the current floor, and both m_ContentTrans entries are moved to match it. Btn_UpFloor climbs
 * one floor per press and counts each climb in TiredNumber. Btn_ElevatorButton either works the
 * elevator panel with a selected bag item or rides to a chosen floor. Both routes end in
 * JudgeFloor, which applies tiredness, records floor 4 and calls Succ at floor 12. DoFail plays a
 * tired collapse or an elevator-fall sequence, and UIRoot's m_LoadingBg blocks input while each
 * sequence plays.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class Mission26 : MissionBase
{
    public RectTransform Panel;

    public Cat Man;
    public PlayFrameBySprites ManPlay;
    public Image ManAnim;
    public Sprite[] ManAnimSprites;
    public GameObject[] ManFailAnim;
    public GameObject ManTired;
    public Image ManInElevator;
    public Image BlackMask;
    public Image BtnUpFloor;
    public Image DoorLeft;
    public Image DoorRight;
    public RectTransform[] m_ContentTrans;
    public Image FireDoor;
    public PopBase PopElevator;
    public RectTransform ElevatorPanel;
    /// <summary>
    /// Counts stair climbs and only rises in Btn_UpFloor, so elevator rides never add to it;
    /// JudgeFloor reads it to swap the sprite and trigger the tired failure.
    /// </summary>
    int TiredNumber = 0;
    public Image Chat;
    public Text ChatContent;
    public Text[] ElevatorNumber;
    /// <summary>
    /// Vertical distance per floor: floor Index puts both content rects at Y = 60 * (Index - 1), so
    /// floor 1 is 0 and floor 4 is 180.
    /// </summary>
    float m_ItemSpace = 60f;
    /// <summary>
    /// Current floor, starting at 1; the elevator path can jump it straight to the pressed Number.
    /// </summary>
    int Index = 1;
    void Start()
    {
        // Entries from index 3 onward are tinted green; the first three keep their scene colour.
        for (int i = 0; i < ElevatorNumber.Length; i++)
        {
            if (i >= 3)
            {
                ElevatorNumber[i].color = Color.green;
            }
        }
        // Snaps both content rects to the starting floor's offset, which is 0 for Index 1.
        m_ContentTrans[0].DOAnchorPosY(m_ItemSpace * (Index - 1), 0.1f);
        m_ContentTrans[1].DOAnchorPosY(m_ItemSpace * (Index - 1), 0.1f);
        // Input is blocked until the opening chat bubble has faded in and back out.
        UIRoot.Instance.m_LoadingBg.raycastTarget = true;
        // Clicks on pixels of the man's image with alpha below 0.1 pass through, so only his
        // visible shape is clickable.
        ManAnim.alphaHitTestMinimumThreshold = 0.1f;
        // Fading to 1 over 1 s with two Yoyo loops brings the bubble back to its start alpha after
        // 2 s; the text tween's OnComplete then unblocks input.
        Chat.DOFade(1,1).SetLoops(2,LoopType.Yoyo);
        ChatContent.DOFade(1, 1).SetLoops(2, LoopType.Yoyo).OnComplete(() =>
        {
            UIRoot.Instance.m_LoadingBg.raycastTarget = false;
        });
    }
    public void Btn_OpenDoor()
    {
        // Records the operation only the first time, so repeated presses write nothing further.
        if(!GameDataManager.GetOperation("M9OpenDoor"))
        {
            GameDataManager.SetOperation("M9OpenDoor");
        }
    }
    public void Btn_Man()
    {
        // Completing any running fade first lets the replay start from a settled alpha instead of
        // stacking on an unfinished tween.
        Chat.DOComplete();
        ChatContent.DOComplete();
        Chat.DOFade(1, 1).SetLoops(2, LoopType.Yoyo);
        ChatContent.DOFade(1, 1).SetLoops(2, LoopType.Yoyo).OnComplete(() =>
        {
            UIRoot.Instance.m_LoadingBg.raycastTarget = false;
        });
    }
    public void Btn_UpFloor()
    {
        // The mask captures clicks during the fade, so the button cannot be pressed again before
        // the floor change finishes.
        BlackMask.raycastTarget = true;
        // The floor change happens while the screen is fully black. Each climb adds one to both
        // counters, so from floor 1 the third press reaches floor 4 and the fourth press reaches
        // floor 5 with TiredNumber 4, which fails in JudgeFloor.
        BlackMask.DOFade(1, 0.5f).SetEase(Ease.Linear).OnComplete(() =>
        {
            TiredNumber += 1;
            Index += 1;
            m_ContentTrans[0].DOAnchorPosY(m_ItemSpace * (Index - 1), 0.1f);
            m_ContentTrans[1].DOAnchorPosY(m_ItemSpace * (Index - 1), 0.1f);
            JudgeFloor();
            // If the man arrived by elevator, he is placed instantly (duration 0) at (-200, -80)
            // and switched back to the walking image before the screen fades back in.
            if (ManInElevator.gameObject.activeInHierarchy)
            {
                Man.GetComponent<RectTransform>().DOAnchorPos(new Vector2(-200, -80), 0f);
                ManAnim.SetActive(true);
                ManInElevator.SetActive(false);
            }
            BlackMask.DOFade(0, 0.5f).SetEase(Ease.Linear).OnComplete(() =>
            {
                BlackMask.raycastTarget = false;
            });
        });
    }
    public void JudgeFloor()
    {
        // From the second climb onward the walking image shows ManAnimSprites[5]. The failure
        // check comes after it, so a fourth climb returns before the floor switch runs.
        if (TiredNumber > 1)
        {
            ManAnim.sprite = ManAnimSprites[5];
        }
        if (TiredNumber > 3)
        {
            DoFail("M9Tired");
            return;
        }
        switch (Index)
        {
            case 1:
                break;
            case 2:
                break;
            case 3:
                break;
            case 4:
                // Reaching floor 4 is recorded once as an operation.
                if (!GameDataManager.GetOperation("M12Four"))
                {
                    GameDataManager.SetOperation("M12Four");
                }
                break;
            case 5:
                break;
            case 6:
                break;
            case 7:
                break;
            case 8:
                break;
            case 9:
                break;
            case 10:
                break;
            case 11:
                break;
            case 12:
                // Floor 12 is the goal; it is reached only by setting Index there directly through
                // the elevator, because stair climbs fail first.
                Succ();
                break;
        }
    }
    public void Btn_ElevatorButton(int Number)
    {
        // With the bag item selected, a press turns the panel to 70 degrees instead of moving the
        // elevator. The first such press records M9PanelOpen, and a later one records M9PanelClose
        // once.
        Window_Bag window = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);
        if (window.IsSelect("BagM9Item1"))
        {
            ElevatorPanel.DOComplete();
            ElevatorPanel.DOLocalRotate(new Vector3(0, 0, 70), 0.5f);
            if (!GameDataManager.GetOperation("M9PanelOpen"))
            {
                GameDataManager.SetOperation("M9PanelOpen");
            }
            else if (GameDataManager.GetOperation("M9PanelOpen")&&!GameDataManager.GetOperation("M9PanelClose"))
            {
                GameDataManager.SetOperation("M9PanelClose");
            }
        }
        else
        {
            // Any ride requested below floor 4 fails, whatever Number was pressed.
            if (Index < 4)
            {
                DoFail("M9BadElevator");
                PopElevator.Btn_Close();
                return;
            }
            // From floor 4 or above only Numbers greater than 3 ride; 3 or below fails through the
            // else branch.
            if (Number > 3)
            {
                PopElevator.Btn_Close();
                // Index is set before any animation, so the later JudgeFloor and content moves
                // inside the callbacks use the chosen floor.
                Index = Number;
                BlackMask.raycastTarget = true;
                // If the man is already in the elevator, the fade starts at once. Otherwise he
                // first runs to (200, -80) over 1 s, and the same hide, fade and floor update then
                // happen in CatRun's callback.
                if (ManInElevator.gameObject.activeInHierarchy)
                {
                    ManTired.SetActive(false);
                    ManAnim.SetActive(false);
                    ManInElevator.SetActive(true);
                    BlackMask.DOFade(1, 0.5f).SetEase(Ease.Linear).OnComplete(() =>
                    {
                        m_ContentTrans[0].DOAnchorPosY(m_ItemSpace * (Index - 1), 0.1f);
                        m_ContentTrans[1].DOAnchorPosY(m_ItemSpace * (Index - 1), 0.1f);
                        JudgeFloor();
                        BlackMask.DOFade(0, 0.5f).SetEase(Ease.Linear).OnComplete(() =>
                        {
                            BlackMask.raycastTarget = false;
                        });
                    });  
                }
                else if (Man.gameObject.activeInHierarchy)
                {
                    Man.CatRun(new Vector2(200, -80), 1f, () =>
                    {
                        ManTired.SetActive(false);
                        ManAnim.SetActive(false);
                        ManInElevator.SetActive(true);
                        BlackMask.DOFade(1, 0.5f).SetEase(Ease.Linear).OnComplete(() =>
                        {
                            m_ContentTrans[0].DOAnchorPosY(m_ItemSpace * (Index - 1), 0.1f);
                            m_ContentTrans[1].DOAnchorPosY(m_ItemSpace * (Index - 1), 0.1f);
                            JudgeFloor();
                            BlackMask.DOFade(0, 0.5f).SetEase(Ease.Linear).OnComplete(() =>
                            {
                                BlackMask.raycastTarget = false;
                            });
                        });
                    });
                    
                }

            }
            else
            {
                DoFail("M9BadElevator");
                PopElevator.Btn_Close();
            }
        }
        
    }
    /// <summary>
    /// Runs the base failure, then blocks input for the rest of the game-over sequence. Only the
    /// "M9Tired" and "M9BadElevator" names get their own animation here.
    /// </summary>
    public override void DoFail(string operationName)
    {
        base.DoFail(operationName);
        UIRoot.Instance.m_LoadingBg.raycastTarget = true;
        if (operationName == "M9Tired")
        {
            // Waits 1 s, shows the collapse frame ManFailAnim[0] with its sound, then waits 1 s
            // more before showing result 29.
            CoroutineManager.Instance.DelayStart(1f, () =>
            {
                SoundManager.Instance.PlayEffect(SoundName.effect_ManStairsTired);
                ManAnim.gameObject.SetActive(false);
                ManTired.SetActive(false);
                ManFailAnim[0].SetActive(true);
                CoroutineManager.Instance.DelayStart(1f, () =>
                {
                    Window_Result.Fail(29);
                    // The setting and the collect entry are each saved only when not already
                    // present, so IsAddCollect("CollectM11") runs only the first time this failure
                    // is collected.
                    if (!GameDataManager.GetSetttingData("CollectM9Tired", false))
                    {
                        GameDataManager.SaveSetting("CollectM9Tired", "1");
                    }
                    if (!GameDataManager.GetCollectData("CollectM12Fail1",false))
                    {
                        GameDataManager.SaveCollect("CollectM12Fail1","1");
                        GameDataManager.IsAddCollect("CollectM11");
                    }
                });
            });
        }
        else if(operationName == "M9BadElevator")
        {
            // Elevator-fall failure. A visible man first runs into the elevator, and after 0.5 s
            // the doors are shown; otherwise the swap and doors happen at once below.
            if (Man.gameObject.activeInHierarchy)
            {
                Man.CatRun(new Vector2(200, -80), 1f, () =>
                {
                    ManTired.SetActive(false);
                    ManAnim.SetActive(false);
                    ManInElevator.SetActive(true);
                    CoroutineManager.Instance.DelayStart(0.5f, () =>
                    {
                        DoorLeft.enabled = true;
                        DoorRight.enabled = true;
                        // On floor 1 the car first rises one floor (Index becomes 2, Y 60 over 0.5
                        // s) so there is somewhere to fall from.
                        if (Index == 1)
                        {
                            Index++;
                            m_ContentTrans[1].DOAnchorPosY(m_ItemSpace * (Index - 1), 0.5f).OnComplete(() =>
                            {
                                // The fall appends one 0.2 s linear tween per floor from Index
                                // down to 1, each to that floor's offset. From Index 2 that is Y
                                // 60 then Y 0, 0.4 s in all.
                                Sequence fall = DOTween.Sequence();
                                for (int i = Index; i > 0; i--)
                                {
                                    fall.Append(m_ContentTrans[1].DOAnchorPosY(m_ItemSpace * (i - 1), 0.2f).SetEase(Ease.Linear));
                                }
                                // The impact sound and shake start after (Index - 1) * 0.2 s; with
                                // Index 2 that is 0.2 s.
                                CoroutineManager.Instance.DelayStart(((Index - 1) * 0.2f), () =>
                                {
                                    SoundManager.Instance.PlayEffect(SoundName.effect_Impact);
                                    SoundManager.Instance.PlayEffect(SoundName.effect_ManDrop);
                                    // Shakes the whole panel for 1.5 s, then fades the mask to
                                    // black over 1 s before showing result 30 and saving the
                                    // collect flags.
                                    Panel.DOShakePosition(1.5f, new Vector2(30, 30), 10, 90, false).SetEase(Ease.Linear).OnComplete(() =>
                                    {
                                        BlackMask.DOFade(1, 1f).SetEase(Ease.Linear).OnComplete(() =>
                                        {
                                            Window_Result.Fail(30);
                                            // As in the tired branch, each flag is written once,
                                            // and CollectM11 is added only on the first collection
                                            // of this failure.
                                            if (!GameDataManager.GetSetttingData("CollectM9BadElevator", false))
                                            {
                                                GameDataManager.SaveSetting("CollectM9BadElevator", "1");
                                            }
                                            if (!GameDataManager.GetCollectData("CollectM12Fail2", false))
                                            {
                                                GameDataManager.SaveCollect("CollectM12Fail2", "1");
                                                GameDataManager.IsAddCollect("CollectM11");
                                            }
                                        });
                                    });
                                });
                            });
                        }
                        else
                        {
                            // From a higher floor the car falls without first rising. From Index 5
                            // it steps through Y 240, 180, 120, 60 and 0, five tweens lasting 1.0
                            // s.
                            Sequence fall = DOTween.Sequence();
                            for (int i = Index; i > 0; i--)
                            {
                                fall.Append(m_ContentTrans[1].DOAnchorPosY(m_ItemSpace * (i - 1), 0.2f).SetEase(Ease.Linear));
                            }
                            // Here the delay is Index * 0.2 s, equal to the sequence length; Index
                            // 5 gives 1.0 s.
                            CoroutineManager.Instance.DelayStart((Index * 0.2f), () =>
                            {
                                SoundManager.Instance.PlayEffect(SoundName.effect_Impact);
                                SoundManager.Instance.PlayEffect(SoundName.effect_ManDrop);
                                Panel.DOShakePosition(1.5f, new Vector2(30, 30), 10, 90, false).SetEase(Ease.Linear).OnComplete(() =>
                                {
                                    BlackMask.DOFade(1, 1f).SetEase(Ease.Linear).OnComplete(() =>
                                    {
                                        Window_Result.Fail(30);
                                        if (!GameDataManager.GetSetttingData("CollectM9BadElevator", false))
                                        {
                                            GameDataManager.SaveSetting("CollectM9BadElevator", "1");
                                        }
                                        if (!GameDataManager.GetCollectData("CollectM12Fail2", false))
                                        {
                                            GameDataManager.SaveCollect("CollectM12Fail2", "1");
                                            GameDataManager.IsAddCollect("CollectM11");
                                        }
                                    });
                                });
                            });
                        }
                        
                    });
                });
                
            }
            else
            {
                // No run animation is played here: the man switches straight to the in-elevator
                // image and the doors appear without the 0.5 s wait.
                ManTired.SetActive(false);
                ManAnim.SetActive(false);
                ManInElevator.SetActive(true);
                DoorLeft.enabled = true;
                DoorRight.enabled = true;
                if (Index == 1)
                {
                    Index++;
                    // Same floor-1 rise as the running case: Index 2, Y 60 over 0.5 s, then the
                    // fall back to 0.
                    m_ContentTrans[1].DOAnchorPosY(m_ItemSpace * (Index - 1), 0.5f).OnComplete(() =>
                    {
                        Sequence fall = DOTween.Sequence();
                        for (int i = Index; i > 0; i--)
                        {
                            fall.Append(m_ContentTrans[1].DOAnchorPosY(m_ItemSpace * (i - 1), 0.2f).SetEase(Ease.Linear));
                        }
                        CoroutineManager.Instance.DelayStart(((Index-1) * 0.2f), () =>
                        {
                            SoundManager.Instance.PlayEffect(SoundName.effect_Impact);
                            SoundManager.Instance.PlayEffect(SoundName.effect_ManDrop);
                            Panel.DOShakePosition(1.5f, new Vector2(30, 30), 10, 90, false).SetEase(Ease.Linear).OnComplete(() =>
                            {
                                BlackMask.DOFade(1, 1f).SetEase(Ease.Linear).OnComplete(() =>
                                {
                                    Window_Result.Fail(30);
                                    if (!GameDataManager.GetSetttingData("CollectM9BadElevator", false))
                                    {
                                        GameDataManager.SaveSetting("CollectM9BadElevator", "1");
                                    }
                                    if (!GameDataManager.GetCollectData("CollectM12Fail2", false))
                                    {
                                        GameDataManager.SaveCollect("CollectM12Fail2", "1");
                                        GameDataManager.IsAddCollect("CollectM11");
                                    }
                                });
                            });
                        });
                    });
                }
                else
                {
                    // Same fall as the running case from a higher floor, with the impact delayed
                    // by Index * 0.2 s.
                    Sequence fall = DOTween.Sequence();
                    for (int i = Index; i > 0; i--)
                    {
                        fall.Append(m_ContentTrans[1].DOAnchorPosY(m_ItemSpace * (i - 1), 0.2f).SetEase(Ease.Linear));
                    }
                    CoroutineManager.Instance.DelayStart((Index * 0.2f), () =>
                    {
                        SoundManager.Instance.PlayEffect(SoundName.effect_Impact);
                        SoundManager.Instance.PlayEffect(SoundName.effect_ManDrop);
                        Panel.DOShakePosition(1.5f, new Vector2(30, 30), 10, 90, false).SetEase(Ease.Linear).OnComplete(() =>
                        {
                            BlackMask.DOFade(1, 1f).SetEase(Ease.Linear).OnComplete(() =>
                            {
                                Window_Result.Fail(30);
                                if (!GameDataManager.GetSetttingData("CollectM9BadElevator", false))
                                {
                                    GameDataManager.SaveSetting("CollectM9BadElevator", "1");
                                }
                                if (!GameDataManager.GetCollectData("CollectM12Fail2", false))
                                {
                                    GameDataManager.SaveCollect("CollectM12Fail2", "1");
                                    GameDataManager.IsAddCollect("CollectM11");
                                }
                            });
                        });
                    });
                }
            }
        }
    }
    /// <summary>
    /// Runs the base success, blocks input, and shows the success window after 1.5 s.
    /// </summary>
    public override void Succ()
    {
        base.Succ();
        UIRoot.Instance.m_LoadingBg.raycastTarget = true;
        CoroutineManager.Instance.DelayStart(1.5f, () =>
        {
            Window_Result.Succ();
        });
    }
}
