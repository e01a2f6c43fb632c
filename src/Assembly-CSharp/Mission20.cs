/*
 * Runs one mission scene through UI button callbacks. Btn_Man takes whichever listed bag item is
 * selected and records it. After the third handover it calls Succ only if items 6, 7 and 10 were
 * among them, and otherwise DoFail. Btn_AddBagLoad keeps a separate load count that swaps which
 * PlasticBag image shows, and on the fifth call it builds the fail picture from the first three
 * recorded item numbers and fails. Both outcomes block input through the shared loading
 * background, play a short scene, then open the result window and save unlock flags once.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Mission20 : MissionBase
{
    /// <summary>
    /// ManStand and ManWalk are swapped when the man leaves, so only one pose shows while Man runs.
    /// </summary>
    public GameObject ManStand;
    public GameObject ManWalk;
    public Cat Man;
    public Image ManAnim;
    public Sprite[] ManAnimSprites;
    public Image[] Chat;
    /// <summary>
    /// Number of Btn_AddBagLoad calls: counts 1 to 4 pick the PlasticBag image, and 5 or more
    /// triggers the overweight failure.
    /// </summary>
    private int BagLoad;
    public Image[] PlasticBag;
    public Image[] FailImages;
    public Sprite[] FailItemSprites;
    public GameObject CustomerAngry;
    public GameObject[] CustomerItem;
    /// <summary>
    /// Count of items handed over in Btn_Man, which is also the next free slot in m_SetKey; there
    /// are three slots.
    /// </summary>
    private int SetNumber;
    /// <summary>
    /// Item numbers from the first three Btn_AddBagLoad calls, used later as indexes into
    /// FailItemSprites.
    /// </summary>
    private int[] ItemIndex = new int[3];
    private int[] m_Key = new int[] { 1, 2, 3 };
    private int[] m_SetKey = new int[3];
    private int GetItem;
    /// <summary>
    /// Flags for the three required items 6, 7 and 10, in that order; they also choose which
    /// CustomerItem objects show on the wrong-item failure.
    /// </summary>
    private bool[] IsSet = new bool[3];

    void Start()
    {
        // Blocks clicks during the intro. The 2-second release below matches the chat fade, which
        // runs 1 second up and 1 second back down.
        UIRoot.Instance.m_LoadingBg.raycastTarget = true;
        ManAnim.alphaHitTestMinimumThreshold = 0.1f;
        for (int i = 0; i < Chat.Length; i++)
        {
            Chat[i].DOFade(1, 1).SetLoops(2, LoopType.Yoyo);
        }
        CoroutineManager.Instance.DelayStart(2, () =>
        {
            UIRoot.Instance.m_LoadingBg.raycastTarget = false;
        });
    }

    public void GetAllItem()
    {
        // The flag is set on the third call and again on every later call, because the counter is
        // never reset.
        GetItem++;
        if (GetItem > 2)
        {
            GameDataManager.SetOperation("M4GetAllItem");
        }
    }

    public void Btn_Man()
    {
        for (int i = 0; i < Chat.Length; i++)
        {
            // Snaps any running chat fade to its end, so a new fade does not stack on an old one.
            Chat[i].DOComplete();
        }
        Window_Bag mWindow_Bag = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);
        // Checks items in order from 1 to 13 and takes only the first one selected, deleting it
        // from the bag and writing its number into the next m_SetKey slot.
        if (mWindow_Bag.IsSelect("BagM10Item1"))
        {
            mWindow_Bag.DeleteItem("BagM10Item1");
            m_SetKey[SetNumber++] = 1;
        }
        else if (mWindow_Bag.IsSelect("BagM10Item2"))
        {
            mWindow_Bag.DeleteItem("BagM10Item2");
            m_SetKey[SetNumber++] = 2;
        }
        else if (mWindow_Bag.IsSelect("BagM10Item3"))
        {
            mWindow_Bag.DeleteItem("BagM10Item3");
            m_SetKey[SetNumber++] = 3;
        }
        else if (mWindow_Bag.IsSelect("BagM10Item4"))
        {
            mWindow_Bag.DeleteItem("BagM10Item4");
            m_SetKey[SetNumber++] = 4;
        }
        else if (mWindow_Bag.IsSelect("BagM10Item5"))
        {
            mWindow_Bag.DeleteItem("BagM10Item5");
            m_SetKey[SetNumber++] = 5;
        }
        else if (mWindow_Bag.IsSelect("BagM10Item6"))
        {
            mWindow_Bag.DeleteItem("BagM10Item6");
            m_SetKey[SetNumber++] = 6;
            // Items 6, 7 and 10 are the only ones that set an IsSet flag.
            IsSet[0] = true;
        }
        else if (mWindow_Bag.IsSelect("BagM10Item7"))
        {
            mWindow_Bag.DeleteItem("BagM10Item7");
            m_SetKey[SetNumber++] = 7;
            IsSet[1] = true;
        }
        else if (mWindow_Bag.IsSelect("BagM10Item8"))
        {
            mWindow_Bag.DeleteItem("BagM10Item8");
            m_SetKey[SetNumber++] = 8;
        }
        else if (mWindow_Bag.IsSelect("BagM10Item9"))
        {
            mWindow_Bag.DeleteItem("BagM10Item9");
            m_SetKey[SetNumber++] = 9;
        }
        else if (mWindow_Bag.IsSelect("BagM10Item10"))
        {
            mWindow_Bag.DeleteItem("BagM10Item10");
            m_SetKey[SetNumber++] = 10;
            IsSet[2] = true;
        }
        else if (mWindow_Bag.IsSelect("BagM10Item11"))
        {
            mWindow_Bag.DeleteItem("BagM10Item11");
            m_SetKey[SetNumber++] = 11;
        }
        else if (mWindow_Bag.IsSelect("BagM10Item12"))
        {
            mWindow_Bag.DeleteItem("BagM10Item12");
            m_SetKey[SetNumber++] = 12;
        }
        else if (mWindow_Bag.IsSelect("BagM10Item13"))
        {
            mWindow_Bag.DeleteItem("BagM10Item13");
            m_SetKey[SetNumber++] = 13;
        }
        else
        {
            // With no listed item selected, the man's chat replays instead of taking an item, and
            // SetNumber stays the same.
            for (int i = 0; i < Chat.Length; i++)
            {
                Chat[i].DOFade(1, 1).SetLoops(2, LoopType.Yoyo).SetEase(Ease.Linear);
            }
        }
        // The decision is made once three items are in. Example: handing over 6, 2 and then 7
        // leaves IsSet as true, true, false, so the mission fails with M10WrongItem.
        if (SetNumber > 2)
        {
            if (IsSet[0] && IsSet[1] && IsSet[2])
            {
                Succ();
            }
            else
            {
                DoFail("M10WrongItem");
            }
        }
    }

    public void Btn_AddBagLoad(int ItemNumber)
    {
        // Each of the first four loads hides every PlasticBag image and shows only the one for the
        // current count, so the bag looks fuller step by step.
        BagLoad++;
        if (BagLoad == 1)
        {
            for (int j = 0; j < PlasticBag.Length; j++)
            {
                PlasticBag[j].InVisiable();
            }
            PlasticBag[0].Visiable();
            // Only the first three item numbers are kept; the fourth load changes the picture but
            // records nothing.
            ItemIndex[0] = ItemNumber;
        }
        else if (BagLoad == 2)
        {
            for (int j = 0; j < PlasticBag.Length; j++)
            {
                PlasticBag[j].InVisiable();
            }
            PlasticBag[1].Visiable();
            ItemIndex[1] = ItemNumber;
        }
        else if (BagLoad == 3)
        {
            for (int j = 0; j < PlasticBag.Length; j++)
            {
                PlasticBag[j].InVisiable();
            }
            PlasticBag[2].Visiable();
            ItemIndex[2] = ItemNumber;
        }
        else if (BagLoad == 4)
        {
            for (int j = 0; j < PlasticBag.Length; j++)
            {
                PlasticBag[j].InVisiable();
            }
            PlasticBag[3].Visiable();
        }
        else if (BagLoad > 4)
        {
            // On the fifth load, FailImages slots 3 to 5 show the three recorded items, so
            // FailItemSprites needs an entry for every item number passed in.
            FailImages[3].sprite = FailItemSprites[ItemIndex[0]];
            FailImages[4].sprite = FailItemSprites[ItemIndex[1]];
            FailImages[5].sprite = FailItemSprites[ItemIndex[2]];
            for (int i = 0; i < 3; i++)
            {
                // Each rotation tween has zero duration, so it applies at once. Item numbers 4, 5,
                // 9, 10, 11 and any other unlisted number leave the image's rotation as it was.
                switch (ItemIndex[i])
                {
                    case 0:
                        FailImages[i + 3].GetComponent<RectTransform>().DOLocalRotate(Vector3.zero, 0);
                        break;
                    case 1:
                        FailImages[i + 3].GetComponent<RectTransform>().DOLocalRotate(new Vector3(0, 0, -90), 0);
                        break;
                    case 2:
                        FailImages[i + 3].GetComponent<RectTransform>().DOLocalRotate(new Vector3(0, 0, -30), 0);
                        break;
                    case 3:
                        FailImages[i + 3].GetComponent<RectTransform>().DOLocalRotate(new Vector3(0, 0, -30), 0);
                        break;
                    case 4:

                        break;
                    case 5:

                        break;
                    case 6:
                        FailImages[i + 3].GetComponent<RectTransform>().DOLocalRotate(new Vector3(0, 0, 0), 0);
                        break;
                    case 7:
                        FailImages[i + 3].GetComponent<RectTransform>().DOLocalRotate(new Vector3(0, 0, -90), 0);
                        break;
                    case 8:
                        FailImages[i + 3].GetComponent<RectTransform>().DOLocalRotate(new Vector3(0, 0, -90), 0);
                        break;
                    case 9:

                        break;
                    case 10:

                        break;
                    case 11:

                        break;
                    case 12:
                        FailImages[i + 3].GetComponent<RectTransform>().DOLocalRotate(new Vector3(0, 0, -90), 0);
                        break;
                    default:
                        break;
                }
            }
            DoFail("M10OverWeight");
        }
    }

    public override void DoFail(string operationName)
    {
        // After the base handling, input is blocked for the rest of the scene, so no further
        // buttons fire while the failure plays.
        base.DoFail(operationName);
        UIRoot.Instance.m_LoadingBg.raycastTarget = true;
        if (operationName == "M10WrongItem")
        {
            ManStand.SetActive(false);
            ManWalk.SetActive(true);
            // The man walks to (460, -118) with duration 3 before the angry customer appears; Succ
            // uses the same walk.
            Man.CatRun(new Vector2(460, -118), 3, () =>
            {
                Window_Bag mWindow_Bag = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);
                mWindow_Bag.Close();
                SoundManager.Instance.PlayEffect(SoundName.effect_WomanAngry);
                CustomerAngry.SetActive(true);
                // Shows the customer item for each required item that was never handed over. For
                // example, only CustomerItem[2] shows when 6 and 7 were given but 10 was not.
                if (!IsSet[0])
                {
                    CustomerItem[0].SetActive(true);
                }
                if (!IsSet[1])
                {
                    CustomerItem[1].SetActive(true);
                }
                if (!IsSet[2])
                {
                    CustomerItem[2].SetActive(true);
                }
                // After 2 seconds the result window opens with failure 10. The setting flag is
                // written only if unset, and the collect flag is written and IsAddCollect called
                // only the first time this failure occurs.
                CoroutineManager.Instance.DelayStart(2, () =>
                {
                    Window_Result.Fail(10);
                    if (GameDataManager.GetSetttingData("CollectM10WrongItem", false) == false)
                    {
                        GameDataManager.SaveSetting("CollectM10WrongItem", "1");
                    }
                    if (GameDataManager.GetCollectData("CollectM4Fail1", false) == false)
                    {
                        GameDataManager.SaveCollect("CollectM4Fail1", "1");
                        GameDataManager.IsAddCollect("CollectM3");
                    }
                });
            });
        }
        else if (operationName == "M10OverWeight")
        {
            ManStand.SetActive(false);
            for (int i = 0; i < PlasticBag.Length; i++)
            {
                PlasticBag[i].InVisiable();
            }
            for (int i = 0; i < FailImages.Length; i++)
            {
                // SetNativeSize resizes each image to its current sprite, which matters for slots
                // 3 to 5, whose sprites were just swapped in Btn_AddBagLoad.
                FailImages[i].SetNativeSize();
                FailImages[i].Visiable();
            }
            SoundManager.Instance.PlayEffect(SoundName.effect_ManSurprise);
            // The result window opens 3 seconds later with failure 9, using the same once-only
            // flag pattern as the wrong-item branch.
            CoroutineManager.Instance.DelayStart(3, () =>
            {
                Window_Result.Fail(9);
                if (GameDataManager.GetSetttingData("CollectM10OverWeight", false) == false)
                {
                    GameDataManager.SaveSetting("CollectM10OverWeight", "1");
                }
                if (GameDataManager.GetCollectData("CollectM4Fail2", false) == false)
                {
                    GameDataManager.SaveCollect("CollectM4Fail2", "1");
                    GameDataManager.IsAddCollect("CollectM3");
                }
            });
        }
    }

    public override void Succ()
    {
        base.Succ();
        ManStand.SetActive(false);
        // Swaps the poses, walks the man to the same point as the wrong-item failure, and opens
        // the success result when the walk ends.
        ManWalk.SetActive(true);
        Man.CatRun(new Vector2(460, -118), 3, () =>
        {
            Window_Result.Succ();
        });
    }
}
