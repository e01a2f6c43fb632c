/*
 * A mission scene in which bag items change what the character wears, and BagM2Item2 then starts
 * either a success run or one of three failure animations. HelmetIndex holds the worn state: 0 for
 * nothing, 1 to 3 for the states set by BagM2Item1, BagM2Item4 and BagM2Item5. Each swap puts the
 * item for the previous state back in the bag. Btn_GiveItem and Btn_Man branch almost the same
 * way, while Btn_Watermelon runs a separate prop whose state decides which item it hands out.
 * Input is blocked through m_LoadingBg.raycastTarget; Start lifts the block after its intro fade,
 * and the success and failure paths leave it on.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Mission2 : MissionBase
{
    
    /// <summary>
    /// Moved with CatRun on success and on every failure; the two impact failures also deactivate
    /// its GameObject.
    /// </summary>
    public Cat Man;
    public Image ManAnim;
    /// <summary>
    /// Index 1 is shown during the intro, 0 once the intro ends, and 2 on the no-helmet failure.
    /// </summary>
    public Sprite[] ManAnimSprites;
    /// <summary>
    /// Indexed directly by HelmetIndex, so it needs at least four entries; entry 0 is shown after
    /// the fallback branch of Btn_GiveItem removes the worn item.
    /// </summary>
    public Image[] ManHelmet;
    public Image Chat;
    public Image ChatContent;
    public RectTransform Car;
    public GameObject Fail1;
    public GameObject Fail2;
    public GameObject Fail3;
    /// <summary>
    /// Not indexed by HelmetIndex: entries 0, 1 and 2 are shown for HelmetIndex 2, 1 and 3. Only
    /// the fallback branch of Btn_GiveItem leaves all of them hidden.
    /// </summary>
    public Image[] SceneHelmet;
    public Image Fail2Expression1;
    public Image Fail2Expression2;
    /// <summary>
    /// Two wheels, each spun by -15 degrees every 0.1 s in an endless incremental loop; only the
    /// failure callbacks pause them.
    /// </summary>
    public RectTransform[] Wheel;
    public Image Watermelon;
    /// <summary>
    /// Entry 1 marks the watermelon after BagM2Item3 has been used on it; Btn_Watermelon compares
    /// sprite references against it.
    /// </summary>
    public Sprite[] WatermelonSprites;
    /// <summary>
    /// Starts at 2, the same state BagM2Item4 sets, so giving BagM2Item2 with no changes leads to
    /// the M2YellowHelmet failure.
    /// </summary>
    private int HelmetIndex = 2;
    /// <summary>
    /// Cleared when the plain watermelon is taken as BagM2Item5 and set again when that item is put
    /// back.
    /// </summary>
    private bool IsHasWatermelon = true;

    private void Start()
    {
        // Blocks clicks while the intro hint plays.
        UIRoot.Instance.m_LoadingBg.raycastTarget = true;
        ManAnim.sprite = ManAnimSprites[1];

        // A yoyo with 2 loops fades to alpha 1 over 1 s and back over another 1 s, so the hint is
        // hidden again after 2 s.
        Chat.DOFade(1,1).SetLoops(2,LoopType.Yoyo);
        // Only this tween's completion restores input and the idle sprite; both fades last equally
        // long, so the chat bubble has finished too.
        ChatContent.DOFade(1,1).SetLoops(2,LoopType.Yoyo).OnComplete(()=> 
        {
            UIRoot.Instance.m_LoadingBg.raycastTarget = false;
            ManAnim.sprite = ManAnimSprites[0];
        });
    }

    /// <summary>
    /// Has three outcomes: use BagM2Item3 on the watermelon, put BagM2Item5 back, or, with nothing
    /// fitting selected, take something from the watermelon.
    /// </summary>
    public void Btn_Watermelon()
    {
        Window_Bag window_Bag = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);

        // Only works while the watermelon is present. The sprite swap is the only mark of this
        // state that the else branch reads later.
        if (window_Bag.IsSelect("BagM2Item3") && IsHasWatermelon)
        {
            window_Bag.DeleteItem("BagM2Item3");
            window_Bag.UnSelect();
            Watermelon.sprite = WatermelonSprites[1];
            GameDataManager.SetOperation("SetBagM2Item3");
        }
        else if (window_Bag.IsSelect("BagM2Item5") && !IsHasWatermelon)
        {
            window_Bag.DeleteItem("BagM2Item5");
            window_Bag.UnSelect();
            Watermelon.Show();
            IsHasWatermelon = true;
        }
        else
        {
            // Clicking an absent watermelon with no fitting item does nothing.
            if (!IsHasWatermelon) return;
            // After BagM2Item3, taking gives BagM2Item1 and hides it with Hide(false), but
            // IsHasWatermelon stays true.
            if (Watermelon.sprite == WatermelonSprites[1])
            {
                window_Bag.GetItem(GameDataManager.GetItemInfo("BagM2Item1"),true);
                GameDataManager.SetOperation("GetBagM2Item1");
                Watermelon.Hide(false);
            }
            else
            {
                // A plain take gives BagM2Item5 and marks the watermelon absent, which enables the
                // put-back branch above.
                window_Bag.GetItem(GameDataManager.GetItemInfo("BagM2Item5"),true);
                Watermelon.Hide();
                IsHasWatermelon = false;
            }
        }

    }

    public void Btn_GiveItem()
    {
        // Completes any running hint fades first, so a new hint starts from the end state instead
        // of overlapping the old one.
        Chat.DOComplete();
        ChatContent.DOComplete();

        Window_Bag window_Bag = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);
        // BagM2Item2 is used up whatever the outcome. The input block set next is never lifted
        // here, because Succ or DoFail ends the mission.
        if (window_Bag.IsSelect("BagM2Item2"))
        {
            window_Bag.DeleteItem("BagM2Item2");

            UIRoot.Instance.m_LoadingBg.raycastTarget = true;

            // HelmetIndex alone picks the outcome: 1 succeeds, while 0, 2 and 3 map to the three
            // DoFail names.
            if (HelmetIndex == 0)
            {
                DoFail("M2NoHelmet");
            }
            else if (HelmetIndex == 1)
            {
                // Success: the car grows to 0.9 and moves to (120,-13) in 1 s, then brakes to
                // scale 0.8 at (125,0) in 0.3 s. The character runs to (460,-86) over 2.5 s, and
                // that run's callback calls Succ.
                SoundManager.Instance.PlayEffect(SoundName.effect_Motor);
                Car.GetComponent<Image>().Visiable();
                Car.DOScale(new Vector3(0.9f, 0.9f, 0.9f), 1).SetEase(Ease.Linear);
                Car.DOAnchorPos(new Vector3(120, -13), 1).SetEase(Ease.Linear).OnComplete(() =>
                    {
                        SoundManager.Instance.PlayEffect(SoundName.effect_CarBrake);
                        Car.DOScale(new Vector3(0.8f, 0.8f, 0.8f), 0.3f).SetEase(Ease.Linear);
                        Car.DOAnchorPos(new Vector3(125, 0), 0.3f).SetEase(Ease.Linear);
                    });
                Wheel[0].DOLocalRotate(new Vector3(0, 0, -15), 0.1f).SetLoops(-1, LoopType.Incremental);
                Wheel[1].DOLocalRotate(new Vector3(0, 0, -15), 0.1f).SetLoops(-1, LoopType.Incremental);
                Man.CatRun(new Vector2(460, -86), 2.5f, () => { Succ(); });
            }
            else if (HelmetIndex == 2)
            {
                DoFail("M2YellowHelmet");
            }
            else if (HelmetIndex == 3)
            {
                DoFail("M2GreenHelmet");
            }
        }
        else if (window_Bag.IsSelect("BagM2Item4"))
        {
            // Returns the item for the previous state: BagM2Item1 from state 1 and BagM2Item5 from
            // state 3. States 0 and 2 return nothing, and the SetBagM2Item4 operation is recorded
            // only when swapping from state 1.
            if (HelmetIndex == 1)
            {
                window_Bag.GetItem(GameDataManager.GetItemInfo("BagM2Item1"), true);
                GameDataManager.SetOperation("SetBagM2Item4");
            }
            else if (HelmetIndex == 3)
            {
                window_Bag.GetItem(GameDataManager.GetItemInfo("BagM2Item5"), true);
            }

            window_Bag.DeleteItem("BagM2Item4");

            // Each branch hides every entry before showing one, so exactly one ManHelmet and at
            // most one SceneHelmet stay visible.
            for (int i = 0; i < ManHelmet.Length; i++)
            {
                ManHelmet[i].InVisiable();
            }

            for (int i = 0; i < SceneHelmet.Length; i++)
            {
                SceneHelmet[i].InVisiable();
            }

            HelmetIndex = 2;
            ManHelmet[HelmetIndex].Visiable();
            SceneHelmet[0].Visiable();

        }
        else if (window_Bag.IsSelect("BagM2Item1"))
        {
            // Same swap rule as above: state 2 returns BagM2Item4 and state 3 returns BagM2Item5.
            if (HelmetIndex == 2)
            {
                window_Bag.GetItem(GameDataManager.GetItemInfo("BagM2Item4"), true);
            }
            else if (HelmetIndex == 3)
            {
                window_Bag.GetItem(GameDataManager.GetItemInfo("BagM2Item5"), true);
            }

            // The operation is recorded only once; Btn_Man records it without this check.
            if (!GameDataManager.GetOperation("SetBagM2Item1"))
            {
                GameDataManager.SetOperation("SetBagM2Item1");
            }

            window_Bag.DeleteItem("BagM2Item1");

            for (int i = 0; i < ManHelmet.Length; i++)
            {
                ManHelmet[i].InVisiable();
            }

            for (int i = 0; i < SceneHelmet.Length; i++)
            {
                SceneHelmet[i].InVisiable();
            }

            HelmetIndex = 1;
            ManHelmet[HelmetIndex].Visiable();
            SceneHelmet[1].Visiable();
        }
        else if (window_Bag.IsSelect("BagM2Item5"))
        {
            // State 0 returns nothing; 2 and 1 return their items, and state 3 falls through with
            // no return.
            if (HelmetIndex == 0) {}
            else if (HelmetIndex == 2)
            {
                window_Bag.GetItem(GameDataManager.GetItemInfo("BagM2Item4"), true);
            }
            else if (HelmetIndex == 1)
            {
                window_Bag.GetItem(GameDataManager.GetItemInfo("BagM2Item1"), true);
            }

            window_Bag.DeleteItem("BagM2Item5");

            for (int i = 0; i < ManHelmet.Length; i++)
            {
                ManHelmet[i].InVisiable();
            }

            for (int i = 0; i < SceneHelmet.Length; i++)
            {
                SceneHelmet[i].InVisiable();
            }

            HelmetIndex = 3;
            ManHelmet[HelmetIndex].Visiable();
            SceneHelmet[2].Visiable();
        }
        else if(window_Bag.IsSelect("BagM2Item3") && HelmetIndex == 3)
        {
            window_Bag.DeleteItem("BagM2Item3");
            window_Bag.UnSelect();

            GameDataManager.SetOperation("GetBagM2Item1");

            if (!GameDataManager.GetOperation("SetBagM2Item1"))
            {
                GameDataManager.SetOperation("SetBagM2Item1");
            }

            for (int i = 0; i < ManHelmet.Length; i++)
            {
                ManHelmet[i].InVisiable();
            }

            for (int i = 0; i < SceneHelmet.Length; i++)
            {
                SceneHelmet[i].InVisiable();
            }

            HelmetIndex = 1;
            ManHelmet[HelmetIndex].Visiable();
            SceneHelmet[1].Visiable();
        }
        else
        {
            // With nothing fitting selected, a worn item is taken off and put back in the bag,
            // leaving state 0 and showing ManHelmet[0] with every SceneHelmet hidden.
            if (HelmetIndex != 0)
            {
                if (HelmetIndex == 1)
                {
                    window_Bag.GetItem(GameDataManager.GetItemInfo("BagM2Item1"), true);
                }
                else if(HelmetIndex == 2)
                {
                    window_Bag.GetItem(GameDataManager.GetItemInfo("BagM2Item4"), true);
                }
                else if(HelmetIndex == 3)
                {
                    window_Bag.GetItem(GameDataManager.GetItemInfo("BagM2Item5"), true);
                }

                for (int i = 0; i < ManHelmet.Length; i++)
                {
                    ManHelmet[i].InVisiable();
                }

                for (int i = 0; i < SceneHelmet.Length; i++)
                {
                    SceneHelmet[i].InVisiable();
                }

                HelmetIndex = 0;
                ManHelmet[HelmetIndex].Visiable();
            }
            else
            {
                // Already in state 0, so the chat hint replays instead.
                Chat.DOFade(1, 1).SetLoops(2, LoopType.Yoyo);
                ChatContent.DOFade(1, 1).SetLoops(2, LoopType.Yoyo);
            }
        }
    }

    /// <summary>
    /// Mirrors Btn_GiveItem with four differences: the success car brakes to (150,25), the
    /// BagM2Item1 operation is recorded without a check, there is no BagM2Item3 branch, and the
    /// fallback only replays the hint and never removes the worn item.
    /// </summary>
    public void Btn_Man()
    {
        Chat.DOComplete();
        ChatContent.DOComplete();

        Window_Bag window_Bag = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);
        if (window_Bag.IsSelect("BagM2Item2"))
        {
            window_Bag.DeleteItem("BagM2Item2");

            UIRoot.Instance.m_LoadingBg.raycastTarget = true;

            if (HelmetIndex == 0)
            {
                DoFail("M2NoHelmet");
            }
            else if (HelmetIndex == 1)
            {
                SoundManager.Instance.PlayEffect(SoundName.effect_Motor);
                Car.GetComponent<Image>().Visiable();
                Car.DOScale(new Vector3(0.9f, 0.9f, 0.9f), 1).SetEase(Ease.Linear);
                Car.DOAnchorPos(new Vector3(120, -13), 1).SetEase(Ease.Linear).OnComplete(() =>
                {
                    SoundManager.Instance.PlayEffect(SoundName.effect_CarBrake);
                    Car.DOScale(new Vector3(0.8f, 0.8f, 0.8f), 0.3f).SetEase(Ease.Linear);
                    // The only difference from the success animation in Btn_GiveItem is this end
                    // position.
                    Car.DOAnchorPos(new Vector3(150, 25), 0.3f).SetEase(Ease.Linear);
                });
                Wheel[0].DOLocalRotate(new Vector3(0, 0, -15), 0.1f).SetLoops(-1, LoopType.Incremental);
                Wheel[1].DOLocalRotate(new Vector3(0, 0, -15), 0.1f).SetLoops(-1, LoopType.Incremental);
                Man.CatRun(new Vector2(460, -86), 2.5f, () => { Succ(); });
            }
            else if (HelmetIndex == 2)
            {
                DoFail("M2YellowHelmet");
            }
            else if (HelmetIndex == 3)
            {
                DoFail("M2GreenHelmet");
            }
        }
        else if (window_Bag.IsSelect("BagM2Item4"))
        {
            if (HelmetIndex == 1)
            {
                window_Bag.GetItem(GameDataManager.GetItemInfo("BagM2Item1"),true);
                GameDataManager.SetOperation("SetBagM2Item4");
            }
            else if (HelmetIndex == 3)
            {
                window_Bag.GetItem(GameDataManager.GetItemInfo("BagM2Item5"),true);
            }

            window_Bag.DeleteItem("BagM2Item4");

            for (int i = 0; i < ManHelmet.Length; i++)
            {
                ManHelmet[i].InVisiable();
            }

            for (int i = 0; i < SceneHelmet.Length; i++)
            {
                SceneHelmet[i].InVisiable();
            }

            HelmetIndex = 2;
            ManHelmet[HelmetIndex].Visiable();
            SceneHelmet[0].Visiable();

        }
        else if (window_Bag.IsSelect("BagM2Item1"))
        {
            if (HelmetIndex == 2)
            {
                window_Bag.GetItem(GameDataManager.GetItemInfo("BagM2Item4"),true);
            }
            else if (HelmetIndex == 3)
            {
                window_Bag.GetItem(GameDataManager.GetItemInfo("BagM2Item5"),true);
            }

            // Unlike Btn_GiveItem, this writes the operation every time.
            GameDataManager.SetOperation("SetBagM2Item1");

            window_Bag.DeleteItem("BagM2Item1");

            for (int i = 0; i < ManHelmet.Length; i++)
            {
                ManHelmet[i].InVisiable();
            }

            for (int i = 0; i < SceneHelmet.Length; i++)
            {
                SceneHelmet[i].InVisiable();
            }

            HelmetIndex = 1;
            ManHelmet[HelmetIndex].Visiable();
            SceneHelmet[1].Visiable();

        }
        else if (window_Bag.IsSelect("BagM2Item5"))
        {
            if (HelmetIndex == 0) {}
            else if (HelmetIndex == 2)
            {
                window_Bag.GetItem(GameDataManager.GetItemInfo("BagM2Item4"), true);
            }
            else if (HelmetIndex == 1)
            {
                window_Bag.GetItem(GameDataManager.GetItemInfo("BagM2Item1"), true);
            }

            window_Bag.DeleteItem("BagM2Item5");

            for (int i = 0; i < ManHelmet.Length; i++)
            {
                ManHelmet[i].InVisiable();
            }

            for (int i = 0; i < SceneHelmet.Length; i++)
            {
                SceneHelmet[i].InVisiable();
            }

            HelmetIndex = 3;
            ManHelmet[HelmetIndex].Visiable();
            SceneHelmet[2].Visiable();

        }
        else
        {
            // Clicking the character with nothing fitting selected never changes HelmetIndex.
            Chat.DOFade(1, 1).SetLoops(2, LoopType.Yoyo);
            ChatContent.DOFade(1, 1).SetLoops(2, LoopType.Yoyo);
        }
    }

    /// <summary>
    /// Calls the base first and blocks input for any name, so an unknown operationName leaves input
    /// blocked with no animation. Each known name spins the wheels and runs the character to
    /// (50,-86) in 1 s; the arrival callback shows a failure object, and 1 s later the result
    /// window opens.
    /// </summary>
    public override void DoFail(string operationName)
    {
        base.DoFail(operationName);
        UIRoot.Instance.m_LoadingBg.raycastTarget = true;
        // Here the car image is never made visible; only the wheels spin and Fail2 appears with
        // both expressions.
        if (operationName == "M2NoHelmet")
        {
            SoundManager.Instance.PlayEffect(SoundName.effect_Motor);
            Wheel[0].DOLocalRotate(new Vector3(0, 0, -15), 0.1f).SetLoops(-1, LoopType.Incremental);
            Wheel[1].DOLocalRotate(new Vector3(0, 0, -15), 0.1f).SetLoops(-1, LoopType.Incremental);
            Man.CatRun(new Vector2(50, -86), 1, () =>
            {
                SoundManager.Instance.PlayEffect(SoundName.effect_bigmom);
                Wheel[0].DOPause();
                Wheel[1].DOPause();
                Fail2.SetActive(true);
                ManAnim.sprite = ManAnimSprites[2];
                Fail2Expression1.Visiable();
                Fail2Expression2.Visiable();
                CoroutineManager.Instance.DelayStart(1, () =>  
                {
                    // Result code 5 here, 3 for M2YellowHelmet and 4 for M2GreenHelmet.
                    Window_Result.Fail(5);
                    // Each flag is written only if missing. IsAddCollect("CollectM6") runs only on
                    // the first save of this failure's collect entry, and all three failures share
                    // it.
                    if(!GameDataManager.GetSetttingData("CollectM1NoHelmet",false))
                            GameDataManager.SaveSetting("CollectM1NoHelmet","1");
                    if (!GameDataManager.GetCollectData("CollectM7Fail1",false))
                    {
                        GameDataManager.SaveCollect("CollectM7Fail1","1");
                        GameDataManager.IsAddCollect("CollectM6");
                    }
                });
            });
        }
        else if (operationName == "M2YellowHelmet")
        {
            // The impact failures drive the car at full scale to (120,-13) and play the impact
            // sound on arrival, while the character's own 1 s run is under way.
            Car.GetComponent<Image>().Visiable();
            Car.DOScale(new Vector3(1, 1, 1), 1).SetEase(Ease.Linear);
            Car.DOAnchorPos(new Vector3(120, -13), 1).SetEase(Ease.Linear).OnComplete(() =>
            {
                SoundManager.Instance.PlayEffect(SoundName.effect_Impact);
            });
            SoundManager.Instance.PlayEffect(SoundName.effect_Motor);
            Wheel[0].DOLocalRotate(new Vector3(0, 0, -15), 0.1f).SetLoops(-1, LoopType.Incremental);
            Wheel[1].DOLocalRotate(new Vector3(0, 0, -15), 0.1f).SetLoops(-1, LoopType.Incremental);
            Man.CatRun(new Vector2(50, -86), 1, () =>
            {
                SoundManager.Instance.PlayEffect(SoundName.effect_ManCry);
                Wheel[0].DOPause();
                Wheel[1].DOPause();
                // Hides the running character so Fail1 can take its place.
                Man.gameObject.SetActive(false);
                Fail1.SetActive(true);
                CoroutineManager.Instance.DelayStart(1,()=>
                {
                    Window_Result.Fail(3);
                    if(!GameDataManager.GetSetttingData("CollectM1YellowHelmet",false))
                        GameDataManager.SaveSetting("CollectM1YellowHelmet","1");
                    if (!GameDataManager.GetCollectData("CollectM7Fail2",false))
                    {
                        GameDataManager.SaveCollect("CollectM7Fail2","1");
                        GameDataManager.IsAddCollect("CollectM6");
                    }
                });
            });
        }
        else if (operationName == "M2GreenHelmet")
        {
            Car.GetComponent<Image>().Visiable();
            Car.DOScale(new Vector3(1, 1, 1), 1).SetEase(Ease.Linear);
            Car.DOAnchorPos(new Vector3(120, -13), 1).SetEase(Ease.Linear).OnComplete(() =>
            {
                SoundManager.Instance.PlayEffect(SoundName.effect_Impact);
            });
            SoundManager.Instance.PlayEffect(SoundName.effect_Motor);
            Wheel[0].DOLocalRotate(new Vector3(0, 0, -15), 0.1f).SetLoops(-1, LoopType.Incremental);
            Wheel[1].DOLocalRotate(new Vector3(0, 0, -15), 0.1f).SetLoops(-1, LoopType.Incremental);
            Man.CatRun(new Vector2(50, -86), 1, () =>
            {
                SoundManager.Instance.PlayEffect(SoundName.effect_ManCry);
                Wheel[0].DOPause();
                Wheel[1].DOPause();
                Man.gameObject.SetActive(false);
                Fail3.SetActive(true);
                CoroutineManager.Instance.DelayStart(1,()=>
                {
                    Window_Result.Fail(4);
                    if(!GameDataManager.GetSetttingData("CollectM1GreenHelmet",false))
                        GameDataManager.SaveSetting("CollectM1GreenHelmet","1");
                    if (!GameDataManager.GetCollectData("CollectM7Fail3",false))
                    {
                        GameDataManager.SaveCollect("CollectM7Fail3","1");
                        GameDataManager.IsAddCollect("CollectM6");
                    }
                });
            });
        }
    }

    /// <summary>
    /// The result window opens right after the base class handles success; input stays blocked
    /// since the success branch set raycastTarget.
    /// </summary>
    public override void Succ()
    {
        base.Succ();
        Window_Result.Succ();
    }
}
