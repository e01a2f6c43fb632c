/*
 * Runs a level in which bag items are used on scene buttons to set flags and build a pancake state
 * before the man is given food. Btn_Chicken and Btn_Ground set UseBagM4Item1 and UseBagM4Item2.
 * Btn_Pancakes keeps a PropID state from 4 to 7 that combines BagM4Item1 and BagM4Item3 and hands
 * out the matching food item. Btn_Man takes that food and, with the SetGroundItem and
 * UseBagM4Item2 flags, picks Succ or a DoFail branch. CustomerItemIndex carries which wrong food
 * was given from Btn_Man to the M4WrongFood branch.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Mission4 : MissionBase
{

    public Cat Man;

    public GameObject BtnPancakes;

    public Image BtnPancake;

    /// <summary>
    /// Indexed by state: 0 for PropID 5, 1 for 6, 2 for 7 and 3 for 4, the last used only when
    /// BagM4Item4 is put back.
    /// </summary>
    public Sprite[] PancakeSprites;

    public Image Chat;

    public Image ChatContent;

    public GameObject ManFire;

    public Image ManAnim;

    /// <summary>
    /// Index 1 is shown during the intro and index 0 after it, so at least two entries are needed.
    /// </summary>
    public Sprite[] ManAnimSprites;

    public GameObject M4Trip1;

    public GameObject M4Trip2;

    public int GetItemIndex;

    public Image Ice;

    public Image BtnChicken;

    public GameObject GetBagM4Item2;

    public Image Hen;

    public Image HenFire;

    public Image[] GroundItems;

    public GameObject BossFire;

    public GameObject CustomerAngry;

    public GameObject[] CustomerAngryItem;

    /// <summary>
    /// Pancake state: 4 is the start, 5 after BagM4Item1, 6 after BagM4Item3, and 7 after both in
    /// either order. Each value n is handed out as the bag item BagM4Item4 to BagM4Item7 with the
    /// same number.
    /// </summary>
    private int PropID = 4;

    /// <summary>
    /// Stays -1 until Btn_Man sets 0, 1 or 2 for BagM4Item4, 5 or 6, right before
    /// DoFail("M4WrongFood") uses it to index CustomerAngryItem.
    /// </summary>
    private int CustomerItemIndex = -1;

    /// <summary>
    /// True while the pancake sits on its button and false after it is taken into the bag; the
    /// value switches which half of Btn_Pancakes runs.
    /// </summary>
    bool IsHasItem = true;


    void Start()
    {
        // Input is blocked during the 2 s intro fade; the ChatContent completion callback unblocks
        // it and switches the man to sprite 0.
        UIRoot.Instance.m_LoadingBg.raycastTarget = true;
        ManAnim.sprite = ManAnimSprites[1];
        Chat.DOFade(1, 1f).SetLoops(2, LoopType.Yoyo);
        ChatContent.DOFade(1, 1f).SetLoops(2, LoopType.Yoyo).OnComplete(() =>
        {
            UIRoot.Instance.m_LoadingBg.raycastTarget = false;
            ManAnim.sprite = ManAnimSprites[0];
        });
    }

    public override void Btn_Boss()
    {
        var bag = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);
        // Using BagM4Item1 on the boss uses up the item and fails the level at once; any other
        // click only plays a sound.
        if (bag.IsSelect("BagM4Item1"))
        {
            bag.DeleteItem("BagM4Item1");
            DoFail("M4BossFire");
        }
        else
        {
            SoundManager.Instance.PlayEffect(SoundName.effect_Man);
        }

    }


    public void Btn_Chicken()
    {
        var bag = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);
        if (bag.IsSelect("BagM4Item1"))
        {
            bag.DeleteItem("BagM4Item1");
            // Records the use, then replaces the chicken button with the GetBagM4Item2 pickup
            // object.
            GameDataManager.SetOperation("UseBagM4Item1");
            BtnChicken.InVisiable();
            GetBagM4Item2.SetActive(true);
            SoundManager.Instance.PlayEffect(SoundName.effect_ChickenHurt);
        }
        else
        {
            SoundManager.Instance.PlayEffect(SoundName.effect_Chicken);
        }

    }


    public void Btn_Pancakes()
    {
        var bag = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);
        // While the pancake is present, selected items modify it or no selection takes it. While
        // it is absent, only a pancake item put back is accepted.
        if (IsHasItem)
        {
            if (bag.IsSelect("BagM4Item1"))
            {
                // Example: BagM4Item1 at PropID 4 gives 5, and a later BagM4Item3 at 5 gives 7. At
                // 5 or 7 this branch leaves PropID unchanged, but the item is still deleted below.
                if (PropID == 4)
                {
                    PropID = 5;
                    BtnPancake.sprite = PancakeSprites[0];
                }
                else if (PropID == 6)
                {
                    PropID = 7;
                    BtnPancake.sprite = PancakeSprites[2];
                }
                bag.DeleteItem("BagM4Item1");

            }
            else if (bag.IsSelect("BagM4Item3"))
            {
                if (PropID == 4)
                {
                    PropID = 6;
                    BtnPancake.sprite = PancakeSprites[1];
                }
                else if (PropID == 5)
                {
                    PropID = 7;
                    BtnPancake.sprite = PancakeSprites[2];
                }
                bag.DeleteItem("BagM4Item3");

            }
            else
            {
                // With nothing selected, the pancake goes into the bag as the item that matches
                // PropID and the button hides. Only PropID 7 also records GetBagM4Item7.
                if (PropID == 4)
                {
                    bag.GetItem(GameDataManager.GetItemInfo("BagM4Item4"));
                    IsHasItem = false;
                }
                else if (PropID == 5)
                {
                    bag.GetItem(GameDataManager.GetItemInfo("BagM4Item5"));
                    IsHasItem = false;
                }
                else if (PropID == 6)
                {
                    bag.GetItem(GameDataManager.GetItemInfo("BagM4Item6"));
                    IsHasItem = false;
                }
                else if (PropID == 7)
                {
                    bag.GetItem(GameDataManager.GetItemInfo("BagM4Item7"));
                    // Guarded so the flag is set only once.
                    if (!GameDataManager.GetOperation("GetBagM4Item7"))
                    {
                        GameDataManager.SetOperation("GetBagM4Item7");
                    }
                    IsHasItem = false;
                }
                BtnPancake.Hide();
            }
        }
        else
        {

            // Putting a pancake item back restores its PropID and sprite, so it can be modified or
            // taken again.
            if (bag.IsSelect("BagM4Item4"))
            {
                bag.DeleteItem("BagM4Item4");
                PropID = 4;
                BtnPancake.sprite = PancakeSprites[3];
                IsHasItem = true;
                BtnPancake.Show();
            }
            else if (bag.IsSelect("BagM4Item5"))
            {
                bag.DeleteItem("BagM4Item5");
                PropID = 5;
                BtnPancake.sprite = PancakeSprites[0];
                IsHasItem = true;
                BtnPancake.Show();
            }
            else if (bag.IsSelect("BagM4Item6"))
            {
                bag.DeleteItem("BagM4Item6");
                PropID = 6;
                BtnPancake.sprite = PancakeSprites[1];
                IsHasItem = true;
                BtnPancake.Show();
            }
            else if (bag.IsSelect("BagM4Item7"))
            {
                bag.DeleteItem("BagM4Item7");
                PropID = 7;
                BtnPancake.sprite = PancakeSprites[2];
                IsHasItem = true;
                BtnPancake.Show();
            }
        }
    }


    public void Btn_Ground()
    {
        var bag = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);
        if (bag.IsSelect("BagM4Item2"))
        {
            SoundManager.Instance.PlayEffect(SoundName.effect_ChickenHurt);
            bag.DeleteItem("BagM4Item2");
            GameDataManager.SetOperation("UseBagM4Item2");
            // Hen and HenFire fade in and out over 1 s; Ice hides only when the HenFire fade
            // completes, while the flag above is set at once.
            Hen.DOFade(1, 0.5f).SetLoops(2, LoopType.Yoyo);
            HenFire.DOFade(1, 0.5f).SetLoops(2, LoopType.Yoyo).OnComplete(() =>
            {
                Ice.Hide();
            });
        }
    }
    public void Btn_Man()
    {
        var bag = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);
        // Only BagM4Item7 can succeed, and it needs UseBagM4Item2 set and SetGroundItem unset. Any
        // food given while SetGroundItem is set, or before UseBagM4Item2 is set, ends in M4Slip.
        if (bag.IsSelect("BagM4Item7"))
        {
            UIRoot.Instance.m_LoadingBg.raycastTarget = true;
            bag.DeleteItem("BagM4Item7");
            if (GameDataManager.GetOperation("SetGroundItem"))
            {
                DoFail("M4Slip");
            }
            else
            {
                if (GameDataManager.GetOperation("UseBagM4Item2"))
                {
                    SoundManager.Instance.PlayEffect(SoundName.effect_ManSucces);
                    Man.CatRun(new Vector2(460, -86), 2.5f, () =>
                    {
                        Succ();
                    });
                }
                else
                {
                    DoFail("M4Slip");
                }
            }
        }
        else if (bag.IsSelect("BagM4Item4"))
        {
            UIRoot.Instance.m_LoadingBg.raycastTarget = true;
            bag.DeleteItem("BagM4Item4");
            if (GameDataManager.GetOperation("SetGroundItem"))
            {
                DoFail("M4Slip");
            }
            else
            {
                if (GameDataManager.GetOperation("UseBagM4Item2"))
                {
                    // 0 selects the first CustomerAngryItem entry in the M4WrongFood branch;
                    // BagM4Item5 and BagM4Item6 use 1 and 2.
                    CustomerItemIndex = 0;
                    DoFail("M4WrongFood");
                }
                else
                {
                    DoFail("M4Slip");
                }
            }


        }
        else if (bag.IsSelect("BagM4Item5"))
        {
            UIRoot.Instance.m_LoadingBg.raycastTarget = true;
            bag.DeleteItem("BagM4Item5");
            if (GameDataManager.GetOperation("SetGroundItem"))
            {
                DoFail("M4Slip");
            }
            else
            {
                if (GameDataManager.GetOperation("UseBagM4Item2"))
                {
                    CustomerItemIndex = 1;
                    DoFail("M4WrongFood");
                }
                else
                {
                    DoFail("M4Slip");
                }
            }


        }
        else if (bag.IsSelect("BagM4Item6"))
        {
            UIRoot.Instance.m_LoadingBg.raycastTarget = true;
            bag.DeleteItem("BagM4Item6");
            if (GameDataManager.GetOperation("SetGroundItem"))
            {
                DoFail("M4Slip");
            }
            else
            {
                if (GameDataManager.GetOperation("UseBagM4Item2"))
                {
                    CustomerItemIndex = 2;
                    DoFail("M4WrongFood");
                }
                else
                {
                    DoFail("M4Slip");
                }
            }


        }
        else if (bag.IsSelect("BagM4Item1"))
        {

            UIRoot.Instance.m_LoadingBg.raycastTarget = true;
            bag.DeleteItem("BagM4Item1");
            DoFail("M4ManFire");
        }
        else
        {
            // No food is selected, so the running speech fades are finished and replayed.
            Chat.DOComplete();
            ChatContent.DOComplete();
            Chat.DOFade(1, 1f).SetLoops(2, LoopType.Yoyo);
            ChatContent.DOFade(1, 1f).SetLoops(2, LoopType.Yoyo);
        }
    }


    public override void DoFail(string operationName)
    {
        base.DoFail(operationName);
        UIRoot.Instance.m_LoadingBg.raycastTarget = true;
        // Each branch ends in Window_Result.Fail with its own number and writes a setting flag.
        // Only on the first occurrence does it also write a collection flag and call
        // IsAddCollect("CollectM12").
        if (operationName == "M4Slip")
        {

            // Timeline: a 1.5 s run, then Trip1 for 0.2 s, then Trip2 for 1.2 s, so the result
            // appears about 2.9 s after the call.
            Man.CatRun(new Vector2(40, -86), 1.5f, () =>
            {
                SoundManager.Instance.PlayEffect(SoundName.effect_ManTrip);
                SoundManager.Instance.PlayEffect(SoundName.effect_ManCry);
                Man.gameObject.SetActive(false);
                M4Trip1.SetActive(true);
                CoroutineManager.Instance.DelayStart(0.2f, () =>
                {
                    M4Trip1.SetActive(false);
                    M4Trip2.SetActive(true);
                    CoroutineManager.Instance.DelayStart(1.2f, () =>
                    {
                        Window_Result.Fail(13);
                        if (!GameDataManager.GetSetttingData("CollectM4Slip"))
                        {
                            GameDataManager.SaveSetting("CollectM4Slip", "1");
                        }
                        if (!GameDataManager.GetCollectData("CollectM13Fail1"))
                        {
                            GameDataManager.SaveCollect("CollectM13Fail1", "1");
                            GameDataManager.IsAddCollect("CollectM12");
                        }
                    });
                });
            });
        }
        else if (operationName == "M4WrongFood")
        {
            // Runs the full 3 s to the same exit point success uses before the wrong-food outcome
            // is shown.
            Man.CatRun(new Vector2(460, -86), 3f, () =>
            {
                var bag = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);
                // The bag window is closed before the angry customer appears.
                bag.Close();
                SoundManager.Instance.PlayEffect(SoundName.effect_WomanAngry);
                CustomerAngry.SetActive(true);
                // CustomerItemIndex must be 0 to 2 here; Btn_Man sets it right before every
                // M4WrongFood call.
                CustomerAngryItem[CustomerItemIndex].SetActive(true);
                CoroutineManager.Instance.DelayStart(2, () =>
                {
                    Window_Result.Fail(10);
                    if (!GameDataManager.GetSetttingData("CollectM4WrongFood"))
                    {
                        GameDataManager.SaveSetting("CollectM4WrongFood", "1");
                    }
                    if (!GameDataManager.GetCollectData("CollectM13Fail2"))
                    {
                        GameDataManager.SaveCollect("CollectM13Fail2", "1");
                        GameDataManager.IsAddCollect("CollectM12");
                    }
                });
            });
        }
        else if (operationName == "M4ManFire")
        {
            // There is no run here: the man is swapped for the fire image at once and the result
            // follows after 1 s.
            Man.gameObject.SetActive(false);
            ManFire.SetActive(true);
            SoundManager.Instance.PlayEffect(SoundName.effect_ManCry);
            CoroutineManager.Instance.DelayStart(1, () =>
            {
                Window_Result.Fail(15);
                if (!GameDataManager.GetSetttingData("CollectM4ManFire"))
                {
                    GameDataManager.SaveSetting("CollectM4ManFire", "1");
                }
                if (!GameDataManager.GetCollectData("CollectM13Fail3"))
                {
                    GameDataManager.SaveCollect("CollectM13Fail3", "1");
                    GameDataManager.IsAddCollect("CollectM12");
                }
            });


        }
        else if (operationName == "M4BossFire")
        {
            SoundManager.Instance.PlayEffect(SoundName.effect_ManCry);
            // Reached from Btn_Boss; the man is left as he is.
            BossFire.SetActive(true);
            CoroutineManager.Instance.DelayStart(1, () =>
            {
                Window_Result.Fail(14);
                if (!GameDataManager.GetSetttingData("CollectM4BossFire"))
                {
                    GameDataManager.SaveSetting("CollectM4BossFire", "1");
                }
                if (!GameDataManager.GetCollectData("CollectM13Fail4"))
                {
                    GameDataManager.SaveCollect("CollectM13Fail4", "1");
                    GameDataManager.IsAddCollect("CollectM12");
                }
            });
        }
    }

    public override void Succ()
    {
        // base.Succ runs before the result window opens.
        base.Succ();
        Window_Result.Succ();
    }
}
