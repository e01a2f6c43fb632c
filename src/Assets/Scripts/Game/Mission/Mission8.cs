/*
 * Drives a scene with a man and a group of zombies. Each tap handler checks the selected bag item
 * through Window_Bag.IsSelect, and some of them record operations with
 * GameDataManager.SetOperation. Using BagM8Item4 on the zombies records UseBagM8Item4 and plays
 * the wedding pair's exit. Using BagM8Item5 on the man records UseBagM8Item5 and swaps the man for
 * his ManZombies form. Giving BagM8Item1 to that form succeeds. Giving BagM8Item1 to the plain
 * man, or any attack item to the zombies, leads to one of four failure routes in DoFail.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Mission8 : MissionBase
{
    public GameObject ManThrow;
    public RectTransform ManThrowLeg;
    public RectTransform ManThrowBall;
    public RectTransform ManZombies;
    public RectTransform BtnManZombies;
    public RectTransform ManZombiesShadow;
    public Cat Man;
    private RectTransform ManRect;
    public Image ManImage;
    public Image Chat;
    public Image ChatCover;
    public Image ManAnim;
    public Sprite[] ManAnimSprites;
    public GameObject[] ManFailAnim;
    public GameObject Zombies;
    public Image ZombieAngry;
    public Image StoneBreak1;
    public Image StoneBreak2;
    public Image ZombiesBoss;
    public GameObject GroomZombie;
    public GameObject BrideZombie;
    public Image SetBagM8Item2;
    public GameObject CustomerAngry;
    private void Start()
    {
        ManRect = Man.GetComponent<RectTransform>();
        // Taps on pixels of the man's image with alpha below 0.1 are ignored, so transparent areas
        // of the sprite do not trigger Btn_Man.
        ManImage.alphaHitTestMinimumThreshold = 0.1f;
        UIRoot.Instance.m_LoadingBg.raycastTarget = true;
        ManAnim.sprite = ManAnimSprites[1];
        // Both chat images fade together, but only Chat's completion unlocks input and restores
        // idle sprite 0, about 2 s later.
        ChatCover.DOFade(1, 1).SetLoops(2, LoopType.Yoyo);
        Chat.DOFade(1, 1).SetLoops(2, LoopType.Yoyo).OnComplete(()=> {
            UIRoot.Instance.m_LoadingBg.raycastTarget = false;
            ManAnim.sprite = ManAnimSprites[0];
        });
    }
    public void Btn_GlassBroken()
    {
        SoundManager.Instance.PlayEffect(SoundName.effect_GlassBroken);
    }
    public void Btn_Boss()
    {
        SoundManager.Instance.PlayEffect(SoundName.effect_Man);
    }
    /// <summary>
    /// Only the four listed items react; tapping the zombies with nothing or another item selected
    /// does nothing.
    /// </summary>
    public void Btn_Zombies()
    {
        Window_Bag bag = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);
        if (bag.IsSelect("BagM8Item4"))
        {
            UIRoot.Instance.m_LoadingBg.raycastTarget = true;
            bag.DeleteItem("BagM8Item4");
            Zombies.SetActive(false);
            BrideZombie.SetActive(true);
            // The SetBagM8Item2 image only accepts taps from this point.
            SetBagM8Item2.raycastTarget = true;
            GameDataManager.SetOperation("UseBagM8Item4");
            // The sequence runs as follows: the boss leaves in 0.5 s, the groom walks in for 1 s,
            // and then the bride (2 s) and groom (1.5 s) leave together. Input unlocks and both
            // are hidden when the groom's 1.5 s tween ends, so the bride is hidden before her 2 s
            // move finishes. Total time is about 3 s.
            ZombiesBoss.rectTransform.DOAnchorPos(new Vector2(-430, 21), 0.5f).OnComplete(() => {
                ZombiesBoss.InVisiable();
                GroomZombie.SetActive(true);
                GroomZombie.GetComponent<RectTransform>().DOAnchorPos(new Vector2(220, -200), 1f).OnComplete(()=> {
                    BrideZombie.GetComponent<RectTransform>().DOAnchorPos(new Vector2(430, -220), 2f);
                    GroomZombie.GetComponent<RectTransform>().DOAnchorPos(new Vector2(450, -200), 1.5f).OnComplete(() => {
                        UIRoot.Instance.m_LoadingBg.raycastTarget = false;
                        BrideZombie.SetActive(false);
                        GroomZombie.SetActive(false);
                    });
                });
            });
        }
        else if (bag.IsSelect("BagM8Item2"))
        {
            bag.DeleteItem("BagM8Item2");
            DoFail("M8AttackZombies");
        }
        else if (bag.IsSelect("BagM8Item3"))
        {
            bag.DeleteItem("BagM8Item3");
            DoFail("M8AttackZombies2");
        }
        else if (bag.IsSelect("BagM8Item6"))
        {
            bag.DeleteItem("BagM8Item6");
            DoFail("M8AttackZombies2");
        }
    }
    public void Btn_Man()
    {
        // Finishes any running chat fades so a new tap never overlaps an old one.
        Chat.DOComplete();
        ChatCover.DOComplete();
        Window_Bag bag = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);
        if (bag.IsSelect("BagM8Item1"))
        {
            UIRoot.Instance.m_LoadingBg.raycastTarget = true;
            bag.DeleteItem("BagM8Item1");
            // With UseBagM8Item4 recorded but not UseBagM8Item5, the result is NoVestment; without
            // UseBagM8Item4, the result is the zombie attack. When both flags are recorded, this
            // branch deletes the item and leaves input blocked. The BagM8Item5 branch deactivates
            // Man's GameObject, and the success tap goes through Btn_ManZombie.
            if (GameDataManager.GetOperation("UseBagM8Item4"))
            {
                if (!GameDataManager.GetOperation("UseBagM8Item5"))
                {
                    DoFail("M8NoVestment");
                }
            }
            else
            {
                DoFail("M8Zombies");
            }
        }
        else if (bag.IsSelect("BagM8Item5"))
        {
            // Nothing here checks UseBagM8Item4, so this change can happen before or after the
            // zombies are cleared.
            bag.DeleteItem("BagM8Item5");
            GameDataManager.SetOperation("UseBagM8Item5");
            Man.gameObject.SetActive(false);
            ManZombies.gameObject.SetActive(true);
        }
        else
        {
            ChatCover.DOFade(1, 1).SetLoops(2, LoopType.Yoyo);
            Chat.DOFade(1, 1).SetLoops(2, LoopType.Yoyo);
        }
    }
    public void Btn_ManZombie()
    {
        Chat.DOComplete();
        ChatCover.DOComplete();
        Window_Bag bag = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);
        // Success depends only on which item is selected here; no recorded operation is checked on
        // this path.
        if (bag.IsSelect("BagM8Item1"))
        {
            UIRoot.Instance.m_LoadingBg.raycastTarget = true;
            bag.DeleteItem("BagM8Item1");
            SoundManager.Instance.PlayEffect(SoundName.effect_ManSucces);
            ManZombies.DOAnchorPos(new Vector2(440, -180), 2f).SetEase(Ease.Linear);
            // A 0.5 s yoyo with 4 loops lasts 2 s, the same as the 2 s walk, so the button bobs up
            // twice while the shadow grows to 1.2× and shrinks back in step. Succ waits a further
            // 0.5 s, firing at 2.5 s.
            BtnManZombies.DOAnchorPos(new Vector2(0, 100), 0.5f).SetEase(Ease.Linear).SetLoops(4, LoopType.Yoyo);
            ManZombiesShadow.DOScale(new Vector2(1.2f, 1.2f), 0.5f).SetEase(Ease.Linear).SetLoops(4, LoopType.Yoyo);
            CoroutineManager.Instance.DelayStart(2.5f, () =>
            {
                Succ();
            });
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
        // Every failure route leaves input blocked until the result window takes over.
        UIRoot.Instance.m_LoadingBg.raycastTarget = true;
        if (operationName == "M8AttackZombies")
        {
            Man.SetActive(false);
            ManThrow.SetActive(true);
            // LocalAxisAdd adds 16° to the leg's current z rotation instead of setting an absolute
            // angle. The ball flies only after the 0.5 s kick, and the impact frame holds 0.3 s,
            // so the result opens about 2.6 s after the failure.
            ManThrowLeg.DOLocalRotate(new Vector3(0,0,16), 0.5f, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).OnComplete(()=>{
                ManThrowBall.DOLocalMove(new Vector3(204, 18), 0.3f).OnComplete(()=> {
                    ManThrowBall.GetComponent<Image>().InVisiable();
                    SoundManager.Instance.PlayEffect(SoundName.effect_StoneSmash);
                    ZombieAngry.Visiable();
                    StoneBreak1.Visiable();
                    StoneBreak2.Visiable();
                    CoroutineManager.Instance.DelayStart(0.3f, () => {
                        ZombieAngry.InVisiable();
                        StoneBreak1.InVisiable();
                        StoneBreak2.InVisiable();
                        SoundManager.Instance.PlayEffect(SoundName.effect_ManCry);
                        SoundManager.Instance.PlayEffect(SoundName.effect_ZombieAttack);
                        ManThrow.SetActive(false);
                        Zombies.SetActive(false);
                        ManFailAnim[0].SetActive(true);
                        CoroutineManager.Instance.DelayStart(1.5f, () => {
                            Window_Result.Fail(28);
                            if (!GameDataManager.GetSetttingData("CollectM8AttackZombies", false))
                            {
                                GameDataManager.SaveSetting("CollectM8AttackZombies", "1");
                            }
                            // CollectM19Fail1 is shared by both attack routes, so items 2, 3 and 6
                            // together save and count that entry only once.
                            if (!GameDataManager.GetCollectData("CollectM19Fail1", false))
                            {
                                GameDataManager.SaveCollect("CollectM19Fail1", "1");
                                GameDataManager.IsAddCollect("CollectM18");
                            }
                        });
                    });
                });
            });
        }
        else if(operationName == "M8AttackZombies2")
        {
            // This route skips the throw and shows the angry zombie at once. It uses the same 0.3
            // s and 1.5 s tail as the throw route, so the result opens at about 1.8 s.
            SoundManager.Instance.PlayEffect(SoundName.effect_Impact);
            ZombieAngry.Visiable();
            CoroutineManager.Instance.DelayStart(0.3f, () => {
                Man.SetActive(false);
                ZombieAngry.InVisiable();
                StoneBreak1.InVisiable();
                StoneBreak2.InVisiable();
                SoundManager.Instance.PlayEffect(SoundName.effect_ManCry);
                SoundManager.Instance.PlayEffect(SoundName.effect_ZombieAttack);
                ManThrow.SetActive(false);
                Zombies.SetActive(false);
                ManFailAnim[0].SetActive(true);
                CoroutineManager.Instance.DelayStart(1.5f, () => {
                    Window_Result.Fail(28);
                    if (!GameDataManager.GetSetttingData("CollectM8AttackZombies", false))
                    {
                        GameDataManager.SaveSetting("CollectM8AttackZombies", "1");
                    }
                    if (!GameDataManager.GetCollectData("CollectM19Fail1", false))
                    {
                        GameDataManager.SaveCollect("CollectM19Fail1", "1");
                        GameDataManager.IsAddCollect("CollectM18");
                    }
                });
            });
        }
        else if (operationName == "M8Zombies")
        {
            // The man walks into the zombies in 0.5 s. The failure frames and sounds start only
            // when that walk completes.
            Man.CatRun(new Vector2(30,-200), 0.5f, () =>
            {
                SoundManager.Instance.PlayEffect(SoundName.effect_ManCry);
                SoundManager.Instance.PlayEffect(SoundName.effect_ZombieAttack);
                Man.gameObject.SetActive(false);
                Zombies.SetActive(false);
                ManFailAnim[1].SetActive(true);
                CoroutineManager.Instance.DelayStart(1.5f, () => {
                    Window_Result.Fail(28);
                    if (!GameDataManager.GetSetttingData("CollectM8Zombies", false))
                    {
                        GameDataManager.SaveSetting("CollectM8Zombies", "1");
                    }
                    if (!GameDataManager.GetCollectData("CollectM19Fail2", false))
                    {
                        GameDataManager.SaveCollect("CollectM19Fail2", "1");
                        GameDataManager.IsAddCollect("CollectM18");
                    }
                });
            });
        }
        else if (operationName == "M8NoVestment")
        {
            // The 3 s walk ends at the customer. Closing the bag here stops further item use
            // during the 2 s before the result.
            Man.CatRun(new Vector2(460, -200), 3f, () =>
            {
                Window_Bag bag = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);
                bag.Close();
                SoundManager.Instance.PlayEffect(SoundName.effect_ManCry);
                SoundManager.Instance.PlayEffect(SoundName.effect_ZombieAttack);
                CustomerAngry.SetActive(true);
                CoroutineManager.Instance.DelayStart(2f, () => {
                    // All four failure routes pass 28 to Window_Result.Fail but save different
                    // collection keys.
                    Window_Result.Fail(28);
                    if (!GameDataManager.GetSetttingData("CollectM8NoVestment", false))
                    {
                        GameDataManager.SaveSetting("CollectM8NoVestment", "1");
                    }
                    if (!GameDataManager.GetCollectData("CollectM19Fail3", false))
                    {
                        GameDataManager.SaveCollect("CollectM19Fail3", "1");
                        GameDataManager.IsAddCollect("CollectM18");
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
