/*
 * Runs a scene where the man must be given BagM3Item3 first, which records PutBagM3Item3 and shows
 * the umbrella, and then BagM10Item10, which swaps in the umbrella-holding man and runs him to
 * success. BagM10Item10 given without that earlier step plays the no-umbrella fail instead. Input
 * is blocked through m_LoadingBg during the intro hint, and again from either final step on.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class Mission23 : MissionBase
{
    public Cat Man;
    public Cat ManUmbrella;
    public Image Chat;
    public Image ChatCover;
    public PlayFrameBySprites ManAnim;
    public GameObject FailNoUmbrella;
    public Image Umbrella;
    public Image Wind;
    float WaitTime = 10;
    void Start()
    {
        UIRoot.Instance.m_LoadingBg.raycastTarget = true;
        // Two Yoyo loops fade each image to alpha 1 in one second and back in another, so the
        // intro input block lasts about two seconds.
        ChatCover.DOFade(1, 1).SetLoops(2, LoopType.Yoyo);
        Chat.DOFade(1, 1).SetLoops(2, LoopType.Yoyo).OnComplete(() => {
            UIRoot.Instance.m_LoadingBg.raycastTarget = false;
        });
    }

    void LateUpdate()
    {
        // The timer is decremented only while it is not negative, so once it drops below zero the
        // light sound plays if the man is shown, and the timer restarts at 10 either way.
        if (WaitTime >= 0)
        {
            WaitTime -= Time.deltaTime;
        }
        if (WaitTime < 0)
        {
            if (Man.gameObject.activeInHierarchy)
            {
                SoundManager.Instance.PlayEffect(SoundName.effect_light);
            }
            WaitTime = 10;
        }
    }
    public void Btn_Man()
    {
        // Any running hint fade is jumped to its end before the tap is handled.
        Chat.DOComplete();
        ChatCover.DOComplete();
        Window_Bag Bag = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);
        if (Bag.IsSelect("BagM10Item10"))
        {
            UIRoot.Instance.m_LoadingBg.raycastTarget = true;
            Bag.DeleteItem("BagM10Item10");
            Umbrella.enabled = false;
            if (GameDataManager.GetOperation("PutBagM3Item3"))
            {
                SoundManager.Instance.PlayEffect(SoundName.effect_ManSucces);
                Man.SetActive(false);
                ManUmbrella.SetActive(true);
                ManUmbrella.CatRun(new Vector2(460, -65), 3, () =>
                {
                    Succ();
                });
            }
            else
            {
                DoFail("M3NoUmbrella");
            }
        }
        else if (Bag.IsSelect("BagM3Item3"))
        {
            Bag.DeleteItem("BagM3Item3");
            GameDataManager.SetOperation("PutBagM3Item3");
            Umbrella.enabled = true;
        }
        else
        {
            ChatCover.DOFade(1, 1).SetLoops(2, LoopType.Yoyo);
            Chat.DOFade(1, 1).SetLoops(2, LoopType.Yoyo);
        }
    }

    public override void DoFail(string operationName)
    {
        base.DoFail(operationName);
        UIRoot.Instance.m_LoadingBg.raycastTarget = true;
        if (operationName == "M3NoUmbrella")
        {
            // The man walks to (150, -65) over two seconds, then the fail picture shows and the
            // result opens one second later; input stays blocked throughout.
            Man.CatRun(new Vector2(150, -65), 2, () =>
             {
                 SoundManager.Instance.PlayEffect(SoundName.effect_ManDisappoint);
                 Man.gameObject.SetActive(false);
                 FailNoUmbrella.gameObject.SetActive(true);
                 CoroutineManager.Instance.DelayStart(1, () =>
                 {
                     Window_Result.Fail(6);
                     // Flags are saved only when absent, so CollectM2 is added once however often
                     // this fail repeats.
                     if (!GameDataManager.GetSetttingData("CollectM3NoUmbrella"))
                     {
                         GameDataManager.SaveSetting("CollectM3NoUmbrella", "1");
                     }
                     if (!GameDataManager.GetCollectData("CollectM3Fail1"))
                     {
                         GameDataManager.SaveCollect("CollectM3Fail1", "1");
                         GameDataManager.IsAddCollect("CollectM2");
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
