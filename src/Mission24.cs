/*
 * Runs a scene where the zombies must be driven off with BagM8Item1 before the man, also given
 * BagM8Item1, can walk away to success. Btn_Zombies and Btn_Man share state only through the
 * ZombiesLeave operation flag, so the order of the two taps decides the outcome: serving the man
 * first plays the M8Zombies fail, and BagM8Item2 on the zombies plays the stone-throw fail. Both
 * final outcomes and the zombie walk-off raise the m_LoadingBg input block, which only the intro
 * fade and the walk-off release when they finish.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class Mission24 : MissionBase
{
    public Cat Man;
    RectTransform ManRect;
    public Image ManImage;
    public GameObject ManThrow;
    public RectTransform ManThrowLeg;
    public RectTransform ManThrowBall;
    public Image Chat;
    public Image ChatCover;
    public Image ManAnim;

    public Sprite[] ManAnimSprites;
    public GameObject[] ManFailAnim;

    public GameObject Zombies;
    public Image ZombieAngry;
    public Image StoneBreak1;
    public Image StoneBreak2;
    public RectTransform BtnZombies;
    public RectTransform ZombiesShadow;

    public Image ZombiesBoss;
    /// <summary>
    /// Counts Btn_AddTips calls; from the second call on, each call records GetTwoItems.
    /// </summary>
    int GetNumber = 0;

    void Start()
    {
        ManRect = Man.GetComponent<RectTransform>();
        // Clicks on Man's pixels with alpha below 0.1 are ignored, so only the drawn figure
        // reacts.
        ManImage.alphaHitTestMinimumThreshold = 0.1f;
        UIRoot.Instance.m_LoadingBg.raycastTarget = true;
        // Sprite 1 is shown while the intro hint plays and is swapped to sprite 0 when input is
        // released.
        ManAnim.sprite = ManAnimSprites[1];
        ChatCover.DOFade(1, 1).SetLoops(2, LoopType.Yoyo);
        Chat.DOFade(1, 1).SetLoops(2, LoopType.Yoyo).OnComplete(() => 
        {
            UIRoot.Instance.m_LoadingBg.raycastTarget = false;
            ManAnim.sprite = ManAnimSprites[0];
        });
    }
    public void Btn_AddTips()
    {
        GetNumber++;
        if(GetNumber > 1)
        {
            GameDataManager.SetOperation("GetTwoItems");
        }
    }
    public void Btn_Boss()
    {
        SoundManager.Instance.PlayEffect(SoundName.effect_Man);
    }
    public void Btn_Zombies()
    {
        Window_Bag Bag = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);
        if (Bag.IsSelect("BagM8Item2"))
        {
            Bag.DeleteItem("BagM8Item2");
            DoFail("M8AttackZombies");
        }
        else if (Bag.IsSelect("BagM8Item1"))
        {
            Bag.DeleteItem("BagM8Item1");
            UIRoot.Instance.m_LoadingBg.raycastTarget = true;
            GameDataManager.SetOperation("ZombiesLeave");
            // The walk-off, the four half-second shadow pulses and the four half-second button
            // bobs all last two seconds; with an even Yoyo loop count the shadow and button end
            // back at their start values just as input is released.
            Zombies.GetComponent<RectTransform>().DOAnchorPos(new Vector2(460, -220), 2).SetEase(Ease.Linear);
            ZombiesShadow.DOScale(new Vector2(1.2f, 1.2f), 0.5f).SetEase(Ease.Linear).SetLoops(4,LoopType.Yoyo);
            BtnZombies.DOAnchorPos(new Vector2(0,100), 0.5f).SetEase(Ease.Linear).SetLoops(4,LoopType.Yoyo).OnComplete(() =>
            {
                UIRoot.Instance.m_LoadingBg.raycastTarget = false;
            });
        }
    }
    public void Btn_Man()
    {
        Chat.DOComplete();
        ChatCover.DOComplete();
        Window_Bag Bag = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);
        if (Bag.IsSelect("BagM8Item1"))
        {
            UIRoot.Instance.m_LoadingBg.raycastTarget = true;
            Bag.DeleteItem("BagM8Item1");
            // ZombiesLeave is only recorded by Btn_Zombies, so success needs BagM8Item1 used on
            // the zombies first and then selected again here.
            if (GameDataManager.GetOperation("ZombiesLeave"))
            {
                SoundManager.Instance.PlayEffect(SoundName.effect_ManSucces);
                // The run's own callback is empty; Succ is timed by a separate three-second delay
                // that matches the run length.
                Man.CatRun(new Vector2(500, -200), 3, () =>
                {
                });
                CoroutineManager.Instance.DelayStart(3, () =>
                {
                    Succ();
                });
            }
            else
            {
                DoFail("M8Zombies");
            }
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
        // The chain goes: the leg rotates to 16 degrees in 0.5 s, the ball flies to (204, 18) in
        // 0.3 s, the hit images flash for 0.3 s, then the fail picture holds 1.5 s before result
        // 28, about 2.6 s in all.
        if (operationName == "M8AttackZombies")
        {
            Man.SetActive(false);

            ManThrow.SetActive(true);
            
            ManThrowLeg.DOLocalRotate(new Vector3(0, 0, 16), 0.5f, RotateMode.FastBeyond360).SetEase(Ease.Linear).OnComplete(()=> {
                ManThrowBall.DOLocalMove(new Vector3(204,18), 0.3f).OnComplete(()=> {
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
                        CoroutineManager.Instance.DelayStart(1.5f, () =>
                        {
                            Window_Result.Fail(28);
                            // Flags are saved only when absent, so CollectM14 is added once for
                            // this fail no matter how often it repeats.
                            if (!GameDataManager.GetSetttingData("CollectM8Zombies"))
                            {
                                GameDataManager.SaveSetting("CollectM8Zombies", "1");
                            }
                            if (!GameDataManager.GetCollectData("CollectM15Fail1"))
                            {
                                GameDataManager.SaveCollect("CollectM15Fail1", "1");
                                GameDataManager.IsAddCollect("CollectM14");
                            }
                        });
                    });
                    
                });
            });

        }
        else if (operationName == "M8Zombies")
        {
            // This branch uses the second fail picture and its own CollectM15Fail2 flag; both fail
            // branches open result 28 and can each add CollectM14 once.
            Man.CatRun(new Vector2(30, -200), 0.5f, () =>
            {
                SoundManager.Instance.PlayEffect(SoundName.effect_ManCry);
                SoundManager.Instance.PlayEffect(SoundName.effect_ZombieAttack);
                Man.gameObject.SetActive(false);
                Zombies.SetActive(false);
                ManFailAnim[1].SetActive(true);
                CoroutineManager.Instance.DelayStart(1.5f, () =>
                {
                    Window_Result.Fail(28);
                    if (!GameDataManager.GetSetttingData("CollectM8NoVestment"))
                    {
                        GameDataManager.SaveSetting("CollectM8NoVestment", "1");
                    }
                    if (!GameDataManager.GetCollectData("CollectM15Fail2"))
                    {
                        GameDataManager.SaveCollect("CollectM15Fail2", "1");
                        GameDataManager.IsAddCollect("CollectM14");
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
