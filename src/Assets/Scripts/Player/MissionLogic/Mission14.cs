/*
 * Runs the level's puzzle by resolving clicks on the boxes, the man and the robot against the bag
 * item selected in Window_Bag. Each outcome plays tweened UI animation, charges the shared
 * BoxNumber counter, or ends the level through DoFail or Succ. Progress between clicks is kept in
 * GameDataManager operation flags such as "SetBagM14Item2", "BlueManFail", "M14ManSprider" and
 * "M14BlueManSprider", which later clicks read to pick a branch. BoxNumber starts at 3, and a
 * delivery that brings it to 0 fails the level; otherwise the box button is shown again. IsFail
 * stops a second failure from replaying its sequence.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 关卡14
/// </summary>
public class Mission14 : MissionBase
{

    /// <summary>
    /// 箱子盖
    /// </summary>
    public Image PanelMask;
    /// <summary>
    /// 男人待机
    /// </summary>
    public GameObject Man;
    /// <summary>
    /// 男人沮丧
    /// </summary>
    public GameObject ManSad;
    /// <summary>
    /// 男人沮丧遮罩
    /// </summary>
    public GameObject ManSadMask;
    /// <summary>
    /// 男人奔跑
    /// </summary>
    public GameObject ManRun;
    /// <summary>
    /// 男子上半身
    /// </summary>
    public Image ManBody;
    /// <summary>
    /// 男子上半身精灵，第一张是空盒子，第二张是绷带盒子
    /// </summary>
    public Sprite[] ManBodySprites;
    /// <summary>
    /// 男人腿部正常
    /// </summary>
    public GameObject ManLeg;
    /// <summary>
    /// 男人搬盒子腿部动作
    /// </summary>
    public GameObject ManBoxLeg;
    /// <summary>
    /// 原本男人搬的盒子
    /// </summary>
    public GameObject ManBox;
    /// <summary>
    /// 男人遮罩
    /// </summary>
    public Image ManMask;
    /// <summary>
    /// 男人弹出的框
    /// </summary>
    public Image Chat;
    /// <summary>
    /// 男人弹出的框的遮罩
    /// </summary>
    public Image ChatCover;
    /// <summary>
    /// robot
    /// </summary>
    public GameObject BlueMan;
    /// <summary>
    /// 机器人生气的时候弹出的框
    /// </summary>
    public Image[] BlueManFailChat;

    /// <summary>
    /// robot跑步
    /// </summary>
    public GameObject BlueManRun;

    /// <summary>
    /// robot跑步反方向
    /// </summary>
    public GameObject BlueManBackRun;
    /// <summary>
    /// robot抬着箱子跑步
    /// </summary>
    public GameObject BlueManRunOutSence;
    /// <summary>
    /// robot下半身
    /// </summary>
    public Image BlueManBox;
    /// <summary>
    /// robot腿部正常
    /// </summary>
    public GameObject BlueManLeg;
    /// <summary>
    /// robot蜘蛛腿
    /// </summary>
    public GameObject BlueManSpriderLeg;
    /// <summary>
    /// 蓝色的男人
    /// </summary>
    public GameObject BlueManMask;
    /// <summary>
    /// 男人打斗
    /// </summary>
    public GameObject ManFight;
    /// <summary>
    /// 男人倒地
    /// </summary>
    public GameObject MenFallen;
    /// <summary>
    /// 盒子的位置状态
    /// </summary>
    public Image Boxes;
    /// <summary>
    /// 盒子精灵状态
    /// </summary>
    public Sprite[] BoxesSprite;

    /// <summary>
    /// 盒子的的数量，当前是 3 个
    /// </summary>
    int BoxNumber = 3;

    /// <summary>
    /// 失败的标志
    /// </summary>
    bool IsFail = false;
    /// <summary>
    /// 成功的标志
    /// </summary>
    bool isSucc = false;


    /// <summary>
    /// 点击箱子
    /// </summary>
    /// <param name="index"></param>
    public void Btn_Boxes(int index)
    {
        // Which item a box click hands out depends on three cases: BagM14Item2 is selected now, it
        // was applied before ("SetBagM14Item2"), or neither.
        Window_Bag win = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);
        // 是否持有墨镜
        if (win.IsSelect("BagM14Item2"))
        {
            // Applying BagM14Item2 consumes it and switches the boxes to sprite 1. The flag set
            // below routes every later box click into the second branch.
            win.DeleteItem("BagM14Item2");
            win.UnSelect();
            Boxes.sprite = BoxesSprite[1];
            GameDataManager.SetOperation("SetBagM14Item2");
        }

        else if (GameDataManager.GetOperation("SetBagM14Item2"))
        {
            // 包子状态
            if (Boxes.sprite == BoxesSprite[1])
            {
                // Sprite 1 means BagM14Item2 changed the boxes, so this click yields BagM14Item4.
                // The delayed call puts sprite 0 back, so the next click after the button returns
                // yields BagM14Item1.
                win.GetItem(GameDataManager.GetItemInfo("BagM14Item4"), true);
                Boxes.Hide(false);

                CoroutineManager.Instance.DelayStart(() => 
                {
                    Boxes.sprite = BoxesSprite[0];
                });
            }
            else
            {
                // The box button is hidden in every branch and is shown again only by a delivery
                // callback while BoxNumber is still above 0.
                win.GetItem(GameDataManager.GetItemInfo("BagM14Item1"), true);
                Boxes.Hide(false);
            }

        }
        else
        {
            GameDataManager.SetOperation("GetBagM14Item1");
            win.GetItem(GameDataManager.GetItemInfo("BagM14Item1"), true);
            Boxes.Hide(false);
        }
    }

    /// <summary>
    /// 操作动画等
    /// </summary>
    public void Btn_Man()
    {
        // Resolves the selected item on the man. BagM14Item1 and BagM14Item4 start a delivery,
        // BagM14Item2 marks him, and BagM14Item3 fails at once; with nothing selected nothing
        // happens.
        Window_Bag win = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);
        // 包子道具
        if (win.IsSelect("BagM14Item1"))
        {
            win.DeleteItem("BagM14Item1");
            win.UnSelect();
            // Puts the man in the carrying pose and lets PanelMask catch pointer input while the
            // delivery plays. The 2.3 s callback clears raycastTarget again.
            ManLeg.SetActive(false);
            ManBoxLeg.SetActive(true);
            ManBox.SetActive(true);
            // “箱子”贴图切换成“包子”
            ManBox.GetComponent<Image>().sprite = BoxesSprite[0];
            PanelMask.raycastTarget = true;

            // Once "BlueManFail" has been set by a BagM14Item4 delivery, a BagM14Item1 delivery
            // wins the level instead of starting the robot's snatch.
            if (!GameDataManager.GetOperation("BlueManFail"))
            {
                // 蓝人喷蜘蛛丝的时候，失败
                if (GameDataManager.GetOperation("M14BlueManSprider"))
                {
                    // If BagM14Item2 was used on the robot earlier ("M14BlueManSprider"), this
                    // delivery ends in the "M14BlueSprider" failure.
                    ManBody.sprite = ManBodySprites[1];
                    DoFail("M14BlueSprider");
                }

                else
                {
                    // The snatch runs in steps. The run object tweens to x 69 in 0.5 s, then hands
                    // over to the back-run object, which takes the box (BlueManBox gets sprite 0)
                    // and runs to x 510 in 1 s. The chain ends 1.5 s after the click, before the
                    // 2.3 s restore below.
                    BlueMan.SetActive(false);
                    BlueManRun.SetActive(true);
                    ManBody.sprite = ManBodySprites[1];
                    ChatCover.raycastTarget = true;
                    Chat.DOFade(1, 1).SetEase(Ease.Linear);
                    ChatCover.DOFade(1, 1).SetEase(Ease.Linear);
                    // robot跑出去
                    BlueManRun.GetComponent<RectTransform>().DOAnchorPos(new Vector2(69, -89), 0.5f).OnComplete(() =>
                    {
                        SoundManager.Instance.PlayEffect(SoundName.effect_FastSound);
                        SoundManager.Instance.PlayEffect(SoundName.effect_ManSurprise);
                        BlueManRun.SetActive(false);
                        BlueManBackRun.SetActive(true);
                        ManBox.SetActive(false);
                        // Robot下半身为空盒子
                        BlueManBox.sprite = BoxesSprite[0];
                        // A duration of 0 snaps BlueManRun back to x 300 at once, so the next
                        // delivery replays the same path.
                        BlueManRun.GetComponent<RectTransform>().DOAnchorPos(new Vector2(300, -89), 0);
                        //robot 跑回来
                        BlueManBackRun.GetComponent<RectTransform>().DOAnchorPos(new Vector2(510, -89), 1).OnComplete(() =>
                        {
                            SoundManager.Instance.PlayEffect(SoundName.effect_FastSound);
                            BlueManBackRun.SetActive(false);
                            // Parks the back-run object at x -70, its starting point for the next
                            // snatch.
                            BlueManBackRun.GetComponent<RectTransform>().DOAnchorPos(new Vector2(-70, -89), 0);
                        });
                    });

                    // 2.3秒后执行，机器人回到原位，对话框和遮罩消失
                    CoroutineManager.Instance.DelayStart(2.3f, () =>
                    {
                        // At 2.3 s both tweens have ended. The dialog fades out, the man returns
                        // to idle, input is unblocked and one box is charged. Example: from 3, the
                        // first two deliveries leave 2 and 1 and show the box button again, and
                        // the third reaches 0 and fails.
                        Chat.DOFade(0, 1).SetEase(Ease.Linear);
                        ChatCover.DOFade(0, 1).SetEase(Ease.Linear).OnComplete(() =>
                        {
                            ChatCover.raycastTarget = false;
                        });
                        BlueMan.SetActive(true);
                        ManBox.SetActive(false);
                        ManBoxLeg.SetActive(false);
                        ManLeg.SetActive(true);
                        ManBody.sprite = ManBodySprites[0];
                        PanelMask.raycastTarget = false;
                        // 每操作一次，BoxNumber - 1
                        BoxNumber--;
                        // BoxNumber 为 0 则失败
                        if (BoxNumber <= 0)
                        {
                            // The failure reported depends on whether BagM14Item2 was used on the
                            // man ("M14ManSprider").
                            if (GameDataManager.GetOperation("M14ManSprider"))
                            {
                                // 失败的标志
                                DoFail("M14SpriderManNull");
                            }
                            else
                            {
                                // 失败的标志
                                DoFail("M14BoxesNull");
                            }
                        }
                        else
                        {
                            Boxes.Show(true);
                        }
                    });
                }

            }

            else
            {
                // Reached only when "BlueManFail" is set, so the level is won by delivering
                // BagM14Item1 after a BagM14Item4 delivery.
                Succ();
            }
        }

        // 墨镜道具
        else if (win.IsSelect("BagM14Item2"))
        {
            // BagM14Item2 on the man only records "M14ManSprider" and shows his mask. Its effect
            // is on which failure is reported when the boxes run out.
            win.DeleteItem("BagM14Item2");
            win.UnSelect();
            GameDataManager.SetOperation("M14ManSprider");
            // 男人遮罩出现
            ManMask.SetActive(true);
        }

        // 放大镜道具
        else if (win.IsSelect("BagM14Item3"))
        {
            // BagM14Item3 on the man fails immediately with "M14ManFight".
            win.DeleteItem("BagM14Item3");
            win.UnSelect();
            // 当前选择了放大镜道具，失败
            DoFail("M14ManFight");
        }

        // 绷带
        else if (win.IsSelect("BagM14Item4"))
        {
            // Follows the same snatch path as BagM14Item1, but the robot carries sprite 1. At the
            // end of the 1.5 s tween chain "BlueManFail" is set, so the next BagM14Item1 delivery
            // to the man reaches Succ.
            win.DeleteItem("BagM14Item4");
            GameDataManager.SetOperation("SetBagM14Item4");
            win.UnSelect();
            PanelMask.raycastTarget = true;
            ManLeg.SetActive(false);
            ManBoxLeg.SetActive(true);
            ManBox.SetActive(true);
            ManBox.GetComponent<Image>().sprite = BoxesSprite[1];
            ManBody.sprite = ManBodySprites[1];
            BlueMan.SetActive(false);
            BlueManRun.SetActive(true);
            // robot跑出去
            BlueManRun.GetComponent<RectTransform>().DOAnchorPos(new Vector2(69, -89), 0.5f).OnComplete(() =>
            {
                SoundManager.Instance.PlayEffect(SoundName.effect_FastSound);
                SoundManager.Instance.PlayEffect(SoundName.effect_ManSurprise);
                BlueManRun.SetActive(false);
                BlueManBackRun.SetActive(true);
                ManBox.SetActive(false);
                BlueManBox.sprite = BoxesSprite[1];
                //robot 跑回来
                BlueManBackRun.GetComponent<RectTransform>().DOAnchorPos(new Vector2(510, -89), 1).OnComplete(() =>
                {
                    SoundManager.Instance.PlayEffect(SoundName.effect_FastSound);
                    BlueManBackRun.SetActive(false);
                    ManBoxLeg.SetActive(false);
                    ManLeg.SetActive(true);
                    ManBody.sprite = ManBodySprites[0];
                    PanelMask.raycastTarget = false;
                    GameDataManager.SetOperation("BlueManFail");
                });
            });

            // Charges BoxNumber 2.3 s after the click, with the same 0 check and failure choice as
            // the BagM14Item1 path.
            CoroutineManager.Instance.DelayStart(2.3f, () =>
            {
                BoxNumber--;
                if (BoxNumber <= 0)
                {
                    if (GameDataManager.GetOperation("M14ManSprider"))
                    {
                        DoFail("M14SpriderManNull");
                    }
                    else
                    {
                        DoFail("M14BoxesNull");
                    }
                }
                else
                {
                    Boxes.Show(true);
                }
            });

            // Also at 2.3 s, both robot bubbles run 2 loops in Yoyo mode: 1 s fading toward the
            // target, then 1 s fading back.
            CoroutineManager.Instance.DelayStart(2.3f, () =>
            {
                SoundManager.Instance.PlayEffect(SoundName.effect_WomanAngry);

                BlueManFailChat[0].DOFade(2, 1).SetEase(Ease.Linear).SetLoops(2, LoopType.Yoyo);
                BlueManFailChat[1].DOFade(2, 1).SetEase(Ease.Linear).SetLoops(2, LoopType.Yoyo);
            });
        }
    }

    /// <summary>
    /// 操作动画等
    /// </summary>
    public void Btn_BlueMan()
    {
        // Resolves the selected item on the robot. Deliveries here send the robot off with the box
        // for 1 s and do not move the man; a click with no item selected only plays a sound.
        Window_Bag win = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);

        // 包子道具
        if (win.IsSelect("BagM14Item1"))
        {
            win.DeleteItem("BagM14Item1");
            win.UnSelect();
            // The robot is swapped for its run-out object, and after 1 s one box is charged.
            BlueMan.SetActive(false);
            BlueManRunOutSence.SetActive(true);
            SoundManager.Instance.PlayEffect(SoundName.effect_FastSound);

            // 延时1秒执行
            CoroutineManager.Instance.DelayStart(1f, () =>
            {
                // Example: with 1 box left, BoxNumber becomes 0 and the level fails. The robot is
                // then not shown again, and only the run-out object is hidden.
                BoxNumber -= 1;
                if (BoxNumber <= 0)
                {
                    if (GameDataManager.GetOperation("M14ManSprider"))
                    {
                        // 失败的标志
                        DoFail("M14SpriderManNull");
                    }
                    else
                    {
                        // 失败的标志
                        DoFail("M14BoxesNull");
                    }
                    BlueManRunOutSence.SetActive(false);
                }

                else
                {
                    Boxes.Show(true);
                    // While boxes remain, the robot returns and the box button is shown again.
                    BlueMan.SetActive(true);
                    BlueManRunOutSence.SetActive(false);
                }
            });
        }
        else if (win.IsSelect("BagM14Item2"))
        {
            win.DeleteItem("BagM14Item2");
            win.UnSelect();
            // Marks the robot, so a later BagM14Item1 delivery to the man fails with
            // "M14BlueSprider".
            GameDataManager.SetOperation("M14BlueManSprider");
            BlueManMask.SetActive(true);
        }
        else if (win.IsSelect("BagM14Item3"))
        {
            win.DeleteItem("BagM14Item3");
            win.UnSelect();
            DoFail("M14ManFight");
        }
        // 绷带
        else if (win.IsSelect("BagM14Item4"))
        {
            // BagM14Item4 on the robot charges one box after 1 s. In this branch running out
            // reports "M14BoxesNull" whether or not "M14ManSprider" is set.
            win.DeleteItem("BagM14Item4");
            win.UnSelect();
            BlueMan.SetActive(false);
            BlueManRunOutSence.SetActive(true);
            SoundManager.Instance.PlayEffect(SoundName.effect_FastSound);

            CoroutineManager.Instance.DelayStart(1f, () =>
            {
                BoxNumber--;
                if (BoxNumber <= 0)
                {
                    DoFail("M14BoxesNull");
                    BlueManRunOutSence.SetActive(false);
                }
                else
                {
                    Boxes.Show(true);
                    // While boxes remain, "BlueManFail" is set, so the next BagM14Item1 delivery
                    // to the man wins. The angry bubbles play 1 s later, 2 s after the click.
                    GameDataManager.SetOperation("BlueManFail");

                    BlueManRunOutSence.SetActive(false);
                    CoroutineManager.Instance.DelayStart(1f, () =>
                    {
                        SoundManager.Instance.PlayEffect(SoundName.effect_WomanAngry);

                        BlueManFailChat[0].DOFade(2, 1).SetEase(Ease.Linear).SetLoops(2, LoopType.Yoyo);
                        BlueManFailChat[1].DOFade(2, 1).SetEase(Ease.Linear).SetLoops(2, LoopType.Yoyo);

                    });
                }
            });

        }
        else
        {
            SoundManager.Instance.PlayEffect(SoundName.effect_Man);
        }
    }

    /// <summary>
    /// 失败
    /// </summary>
    public override void DoFail(string operationName)
    {
        // The base call and the input blocker run on every call. The IsFail guard lets only the
        // first failure play its animation and open a result window, so overlapping delayed
        // callbacks cannot open a second one.
        base.DoFail(operationName);
        UIRoot.Instance.m_LoadingBg.raycastTarget = true;
        if (IsFail) return;
        IsFail = true;
        // Completes any running dialog fades so they do not keep playing under the failure
        // sequence.
        Chat.DOComplete();
        ChatCover.DOComplete();
        // 没有包子了
        if (operationName == "M14BoxesNull")
        {
            // Out of boxes: the man switches to the sad pose, and 1.5 s later result 34 opens.
            SoundManager.Instance.PlayEffect(SoundName.effect_ManDisappoint);
            Man.SetActive(false);
            ManSad.SetActive(true);
            CoroutineManager.Instance.DelayStart(1.5f, () =>
            {
                Window_Result.Fail(34);
                // Each branch saves its own setting key only if it is not yet set. It also saves
                // one collect key, and IsAddCollect("CollectM24") runs only on the call that first
                // saves that key.
                if (!GameDataManager.GetSetttingData("CollectM14BoxesNull", false))
                {
                    GameDataManager.SaveSetting("CollectM14BoxesNull", "1");
                }

                if (!GameDataManager.GetCollectData("CollectM25Fail1", false))
                {
                    GameDataManager.SaveCollect("CollectM25Fail1", "1");
                    GameDataManager.IsAddCollect("CollectM24");
                }
            });

           
        }

        else if (operationName == "M14ManFight")
        {
            // The fight result opens after 3 s. The fight pose switches to the fallen pose at 2 s,
            // so that change is seen before the result window appears.
            CoroutineManager.Instance.DelayStart(3f, () =>
            {
                Window_Result.Fail(35);
                if (!GameDataManager.GetSetttingData("CollectM14ManFight", false))
                {
                    GameDataManager.SaveSetting("CollectM14ManFight", "1");
                }

                if (!GameDataManager.GetCollectData("CollectM25Fail2", false))
                {
                    GameDataManager.SaveCollect("CollectM25Fail2", "1");
                    GameDataManager.IsAddCollect("CollectM24");
                }
            });

            
                
            Man.SetActive(false);
            BlueMan.SetActive(false);
            ManFight.SetActive(true);
            SoundManager.Instance.PlayEffect(SoundName.effect_Attack);
            CoroutineManager.Instance.DelayStart(2f, () =>
            {
                   ManFight.SetActive(false);
                MenFallen.SetActive(true);
            });

          
        }

        else if (operationName == "M14SpriderManNull")
        {
            // Same sequence as "M14BoxesNull", but the sad mask is also shown and result 36 opens.
            SoundManager.Instance.PlayEffect(SoundName.effect_ManDisappoint);
            Man.SetActive(false);
            ManSad.SetActive(true);
            ManSadMask.SetActive(true);
            CoroutineManager.Instance.DelayStart(1.5f, () =>
            {

                Window_Result.Fail(36);
                if (!GameDataManager.GetSetttingData("CollectM14SpriderManNull", false))
                {
                    GameDataManager.SaveSetting("CollectM14SpriderManNull", "1");
                }

                if (!GameDataManager.GetCollectData("CollectM25Fail3", false))
                {
                    GameDataManager.SaveCollect("CollectM25Fail3", "1");
                    GameDataManager.IsAddCollect("CollectM24");
                }
            });


            
        }

        else if (operationName == "M14BlueSprider")
        {
            // The robot switches to its spider legs, and result 37 opens after 1.5 s.
            SoundManager.Instance.PlayEffect(SoundName.effect_ManSurprise);
            // 当前蓝人腿 不正常
            BlueManLeg.SetActive(false);
            // 切换成蜘蛛腿
            BlueManSpriderLeg.SetActive(true);
            CoroutineManager.Instance.DelayStart(1.5f, () =>
            {
                Window_Result.Fail(37);
                if (!GameDataManager.GetSetttingData("CollectM14BlueSprider", false))
                {
                    GameDataManager.SaveSetting("CollectM14BlueSprider", "1");
                }

                if (!GameDataManager.GetCollectData("CollectM25Fail4", false))
                {
                    GameDataManager.SaveCollect("CollectM25Fail4", "1");
                    GameDataManager.IsAddCollect("CollectM24");
                }
            });

        }
    }

    /// <summary>
    /// 成功
    /// </summary>
    public override void Succ()
    {
        // Blocks input and runs the man to x 460 over 2.5 s through the Cat component. The result
        // window opens only when that run completes.
        base.Succ();
        isSucc = true;
        UIRoot.Instance.m_LoadingBg.raycastTarget = true;
        SoundManager.Instance.PlayEffect(SoundName.effect_ManSucces);
        Man.SetActive(false);
        ManRun.SetActive(true);
        ManRun.GetComponent<Cat>().CatRun(new Vector2(460, -86), 2.5f, () =>
        {
            Window_Result.Succ();
        });
    }
}
