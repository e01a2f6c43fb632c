/*
 * Runs one puzzle scene where the player picks a bag item and taps the man or the durian, and each
 * tap checks which item is selected through Window_Bag.IsSelect. Some taps record operations with
 * GameDataManager.SetOperation, and later taps read them back, so the order of moves decides the
 * outcome. Both failure routes go through DoFail, which blocks input, plays a staged sprite
 * sequence on timers and then opens the result window. Success comes only from giving BagM7Item1
 * to the man, and no recorded operation is checked on that path.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class Mission7:MissionBase{
    public Cat Man;
    public Image Chat;
    public Image ManAnim;
    public Sprite[] ManAnimSprites;
    public GameObject[] ManFailAnim;
    public Image Durian;
    public Image DurianCut;
    public Image DurianSmelly;
    public Image DurianItem;
    public Image[] ManScarf;
    /// <summary>
    /// Blocks taps with the loading overlay while the opening line fades in and out, then hands
    /// control to the player.
    /// </summary>
    private void Start()
    {
        UIRoot.Instance.m_LoadingBg.raycastTarget = true;
        ManAnim.sprite = ManAnimSprites[1];
        // Fade to 1 over 1 s with two yoyo loops means 1 s in and 1 s back out, so input unlocks
        // and the idle sprite returns after about 2 s.
        Chat.DOFade(1,1).SetLoops(2,LoopType.Yoyo).OnComplete(()=> {
            UIRoot.Instance.m_LoadingBg.raycastTarget = false;
            ManAnim.sprite = ManAnimSprites[0];
        });
    }
    public void Btn_Boss()
    {
        SoundManager.Instance.PlayEffect(SoundName.effect_Man);
    }
    /// <summary>
    /// Tapping the durian with BagM7Item4 selected opens it. Tapping it with any other selection,
    /// or none, hands out BagM7Item2 and hides the whole durian.
    /// </summary>
    public void Btn_Durian()
    {
        Window_Bag bag = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);
        if (bag.IsSelect("BagM7Item4"))
        {
            bag.DeleteItem("BagM7Item4");
            Durian.enabled = false;
            DurianCut.Visiable();
            DurianSmelly.Visiable();
            DurianItem.Visiable();
            // The opened piece only becomes tappable after this point.
            DurianItem.raycastTarget = true;
            GameDataManager.SetOperation("UseBagM7Item4");
            // BagM7Item3 must already have been used on the man, which records UseBagM7Item3,
            // before the durian is opened; otherwise the scene fails straight away.
            if (!GameDataManager.GetOperation("UseBagM7Item3"))
            {
                DoFail("M7Smelly");
            }
        }
        else
        {
            bag.GetItem(GameDataManager.GetItemInfo("BagM7Item2"), true);
            Durian.enabled = false;
        }
    }
    public void Btn_Man()
    {
        Window_Bag bag = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);
        // Items are tested in order, so if more than one check could match, BagM7Item1 wins.
        if (bag.IsSelect("BagM7Item1"))
        {
            SoundManager.Instance.PlayEffect(SoundName.effect_ManSucces);
            // Input stays blocked for the 2.5 s run, and Succ fires from the run's completion
            // callback.
            UIRoot.Instance.m_LoadingBg.raycastTarget = true;
            bag.DeleteItem("BagM7Item1");
            Man.CatRun(new Vector2(460, -86), 2.5f, () =>
            {
                Succ();
            });
        }
        else if (bag.IsSelect("BagM7Item2"))
        {
            bag.DeleteItem("BagM7Item2");
            DoFail("M7NoCut");
        }
        else if (bag.IsSelect("BagM7Item3"))
        {
            bag.DeleteItem("BagM7Item3");
            // This records the flag that Btn_Durian later checks, so the scarf must come before
            // opening the durian.
            GameDataManager.SetOperation("UseBagM7Item3");
            for (int i = 0; i < ManScarf.Length; i++)
            {
                ManScarf[i].Visiable();
            }
        }
        else
        {
            // DOComplete finishes any running chat fade first, so repeated taps restart the 2 s
            // fade instead of stacking tweens.
            Chat.DOComplete();
            Chat.DOFade(1, 1).SetLoops(2, LoopType.Yoyo);
        }
    }
    public override void DoFail(string operationName)
    {
        base.DoFail(operationName);
        // Input is blocked here and is never unlocked again in this class; the result window comes
        // next.
        UIRoot.Instance.m_LoadingBg.raycastTarget = true;
        if (operationName == "M7Smelly")
        {
            SoundManager.Instance.PlayEffect(SoundName.effect_ManCry);
            Man.gameObject.SetActive(false);
            ManFailAnim[0].gameObject.SetActive(true);
            // The delays are nested: frame 0 shows for 0.5 s and frame 1 for 1 s, so the result
            // opens about 1.5 s after the failure.
            CoroutineManager.Instance.DelayStart(0.5f, () => {
                ManFailAnim[0].gameObject.SetActive(false);
                ManFailAnim[1].gameObject.SetActive(true);
                CoroutineManager.Instance.DelayStart(1f, () => {
                    Window_Result.Fail(26);
                    if (!GameDataManager.GetSetttingData("CollectM7Smelly", false))
                    {
                        GameDataManager.SaveSetting("CollectM7Smelly", "1");
                    }
                    // Both checks save a key only the first time. IsAddCollect for CollectM17 is
                    // called only when this failure entry is first saved, so repeated failures do
                    // not repeat it.
                    if (!GameDataManager.GetCollectData("CollectM18Fail1", false))
                    {
                        GameDataManager.SaveCollect("CollectM18Fail1", "1");
                        GameDataManager.IsAddCollect("CollectM17");
                    }
                });
            });
        }
        else if (operationName == "M7NoCut")
        {
            Man.gameObject.SetActive(false);
            ManFailAnim[2].gameObject.SetActive(true);
            // These timers all start from the same moment, not one after another. Frames 2→3→4→5
            // therefore swap at 0.3, 0.6 and 0.9 s, and the result opens at 2 s.
            CoroutineManager.Instance.DelayStart(0.3f, () => {
                ManFailAnim[2].gameObject.SetActive(false);
                ManFailAnim[3].gameObject.SetActive(true);
            });
            CoroutineManager.Instance.DelayStart(0.6f, () => {
                SoundManager.Instance.PlayEffect(SoundName.effect_Impact);
                ManFailAnim[3].gameObject.SetActive(false);
                ManFailAnim[4].gameObject.SetActive(true);
            });
            CoroutineManager.Instance.DelayStart(0.9f, () => {
                SoundManager.Instance.PlayEffect(SoundName.effect_ManCry);
                ManFailAnim[4].gameObject.SetActive(false);
                ManFailAnim[5].gameObject.SetActive(true);
            });
            CoroutineManager.Instance.DelayStart(2f, () => {
                Window_Result.Fail(27);
                if (!GameDataManager.GetSetttingData("CollectM7NoCut", false))
                {
                    GameDataManager.SaveSetting("CollectM7NoCut", "1");
                }
                if (!GameDataManager.GetCollectData("CollectM18Fail2", false))
                {
                    GameDataManager.SaveCollect("CollectM18Fail2", "1");
                    GameDataManager.IsAddCollect("CollectM17");
                }
            });
        }
    }
    public override void Succ()
    {
        base.Succ();
        Window_Result.Succ();
    }
}
