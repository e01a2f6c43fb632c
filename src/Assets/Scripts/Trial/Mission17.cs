/*
 * Runs a mission in which the man is given BagM1Item2, and the outcome depends on earlier steps
 * with BagM1Item1. If that item was never picked up, he trips. If it was picked up but not placed,
 * he drops. If it was placed through Btn_PutItem, he runs off and the mission succeeds. Start
 * plays the chat hint once while blocking input, and the hint replays whenever the man is clicked
 * without the right item.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Mission17 : MissionBase
{
    public Cat Man;
    public Image Chat;
    public Image ChatCover;
    public Sprite[] ManAnimSprites;

    //物品
    public Image BagM1Item1;
    //放东西
    public Image BtnPutItem;
    /// <summary>
    /// Only PutItem[0] is used here; it shows the placed item.
    /// </summary>
    public Image[] PutItem;

    //失败物品组
    public GameObject M1Trip1;
    public GameObject M1Trip2;
    public GameObject M1Drop;

    /// <summary>
    /// Set to 1 by Btn_PutItem. Btn_Man reacts only to the values 0 and 1.
    /// </summary>
    private int ItemID;
    // 0 为放错物品

    void Start()
    {
        // Each Yoyo fade runs 1 s in and 1 s back. Input is unlocked when Chat's 2 s tween
        // completes.
        UIRoot.Instance.m_LoadingBg.raycastTarget = true;
        ChatCover.DOFade(1, 1).SetLoops(2, LoopType.Yoyo);
        Chat.DOFade(1, 1).SetLoops(2, LoopType.Yoyo).OnComplete(delegate ()
        {
            UIRoot.Instance.m_LoadingBg.raycastTarget = false;
        });
    }

    public void Btn_PutItem()
    {
        Window_Bag Bag = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);
        if (Bag.IsSelect("BagM1Item1"))
        {
            // A disabled Image stops both drawing and raycasts, so the slot can't be used twice.
            BtnPutItem.enabled = false;
            PutItem[0].Visiable();
            ItemID = 1;
            Bag.DeleteItem("BagM1Item1");
            GameDataManager.SetOperation("SetBagM1Item1");
        }
    }

    public void Btn_Man()
    {
        // Ends any hint fade still playing, so a new fade doesn't stack on a running one.
        Chat.DOComplete();
        ChatCover.DOComplete();
        Window_Bag Bag = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);
        if (Bag.IsSelect("BagM1Item2"))
        {
            // Input stays locked whichever way the mission ends, so the man can't be clicked
            // again.
            UIRoot.Instance.m_LoadingBg.raycastTarget = true;
            Bag.DeleteItem("BagM1Item2");
            // Checks whether the item was ever picked up, not whether it is still held; placing it
            // is tracked separately by ItemID.
            if (GameDataManager.GetOperation("GetBagM1Item1"))
            {
                if (ItemID == 0)
                {
                    DoFail("M1Drop");
                }
                else if (ItemID == 1)
                {
                    SoundManager.Instance.PlayEffect(SoundName.effect_ManSucces);
                    Man.CatRun(new Vector2(460, -86), 3, delegate ()
                    {
                        Succ();
                    });
                }
            }
            else
            {
                DoFail("M1Trip");
            }
        }
        else
        {
            // Without the right item selected, the click just replays the hint.
            ChatCover.DOFade(1, 1).SetLoops(2, LoopType.Yoyo);
            Chat.DOFade(1, 1).SetLoops(2, LoopType.Yoyo);
        }
    }

    /// <summary>
    /// Unlike Mission15, there is no repeat guard here; the input lock set by Btn_Man is what
    /// prevents a second call.
    /// </summary>
    public override void DoFail(string operationName)
    {
        base.DoFail(operationName);
        UIRoot.Instance.m_LoadingBg.raycastTarget = true;
        if (operationName == "M1Trip")
        {
            // The man walks to (-108, -86) in 0.5 s. The first trip frame shows for 0.2 s, then
            // the second, and the result opens 1 s later, about 1.7 s in all.
            Man.CatRun(new Vector2(-108, -86), 0.5f, delegate ()
            {
                SoundManager.Instance.PlayEffect(SoundName.effect_ManCry);
                SoundManager.Instance.PlayEffect(SoundName.effect_fall);
                Man.gameObject.SetActive(false);
                BagM1Item1.enabled = false;
                M1Trip1.gameObject.SetActive(true);

                CoroutineManager.Instance.DelayStart(0.2f, delegate ()
                {
                    M1Trip1.gameObject.SetActive(false);
                    M1Trip2.gameObject.SetActive(true);
                    CoroutineManager.Instance.DelayStart(1f, delegate ()
                    {
                        Window_Result.Fail(0);
                        if (!GameDataManager.GetSetttingData("CollectM0Trip", false))
                        {
                            GameDataManager.SaveSetting("CollectM0Trip", "1");
                        }
                        if (!GameDataManager.GetCollectData("CollectM5Fail1", false))
                        {
                            GameDataManager.SaveCollect("CollectM5Fail1", "1");
                            GameDataManager.IsAddCollect("CollectM4");
                        }
                    });
                });
            });
        }
        else if (operationName == "M1Drop")
        {
            // A shorter 0.75 s walk to (-32, -86), then the drop frame; the result opens 1 s
            // later.
            Man.CatRun(new Vector2(-32, -86), 0.75f, delegate ()
            {
                SoundManager.Instance.PlayEffect(SoundName.effect_ManDrop);
                Man.gameObject.SetActive(false);
                BagM1Item1.enabled = false;
                M1Drop.gameObject.SetActive(true);

                CoroutineManager.Instance.DelayStart(1f, delegate ()
                {
                    Window_Result.Fail(1);

                    if (!GameDataManager.GetSetttingData("CollectM0Drop", false))
                    {
                        GameDataManager.SaveSetting("CollectM0Drop", "1");
                    }
                    if (!GameDataManager.GetCollectData("CollectM5Fail2", false))
                    {
                        GameDataManager.SaveCollect("CollectM5Fail2", "1");
                        GameDataManager.IsAddCollect("CollectM4");
                    }
                });
            });
        }
    }

    public override void Succ()
    {
        base.Succ();
        Window_Result.Succ();
    }
}
