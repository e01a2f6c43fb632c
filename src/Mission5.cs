/*
 * Runs a timed crossing scene driven by bag items. Start plays a chat bubble while input is
 * blocked through the loading background's raycastTarget. Btn_Man reacts to the selected item:
 * BagM5Item1 starts the run, BagM5Item2 swaps in umbrella sprites and slows draining, and
 * BagM5Item3 refills water. While running, LateUpdate drains WaterBar and fails the level when it
 * empties. The run's arrival callback calls Succ. isFail is shared by both paths, so only one
 * outcome fires.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class Mission5 : MissionBase
{
    public Cat Man;
    public PlayFrameBySprites ManSprites;
    public Image ManTiredShadow;
    public RectTransform M5BG;

    public Image Sun;
    public Image Umbrella;
    public Image ShadowImage;

    public Image Chat;
    public Image ChatContent;

    public Image ManAnim;
    public Image[] ManAnimItem;
    public Sprite[] ManAnimSprites;
    public GameObject ManFailUmbrella;
    public GameObject ManFailNoUmbrella;
    public Image FailUmbrella;
    public Image FailShadow;
    /// <summary>
    /// Set only when BagM5Item1 starts the run; until then LateUpdate does nothing.
    /// </summary>
    bool IsRun;
    /// <summary>
    /// Set on both failure and success, so the drain check and the arrival callback cannot both end
    /// the level.
    /// </summary>
    bool isFail;

    public Image WaterImage;
    public GameObject WaterCount;
    float WaterML = 100;
    /// <summary>
    /// Ranges from 0 to 10; the fill image shows WaterBar / 10.
    /// </summary>
    float WaterBar = 10;
    float WaterNowTargetValue = 1f;
    private float speed = 0.5f;
    /// <summary>
    /// Units drained per second: a full bar lasts about 5.6 s at 1.8, or about 7.7 s at 1.3 after
    /// the umbrella.
    /// </summary>
    float WaterSpeed = 1.8f;
    /// <summary>
    /// Countdown between tired sounds, reset to 2 each time it passes zero.
    /// </summary>
    float PlayTime = 2f;
    int WaterNumber;
    // Use this for initialization
    void Start()
    {
        // Input stays blocked until the intro bubble finishes fading in and out.
        UIRoot.Instance.m_LoadingBg.raycastTarget = true;
        ManAnim.sprite = ManAnimSprites[1];
        Chat.DOFade(1, 1).SetLoops(2, LoopType.Yoyo); //嘟囔什么事要雨伞？什么事要水？什么事要饱食？恐怖。
        // Two yoyo loops fade in over 1 s and back out over 1 s. Only this tween's completion
        // unblocks input and restores the idle sprite.
        ChatContent.DOFade(1, 1).SetLoops(2, LoopType.Yoyo).OnComplete(() =>
        {
            UIRoot.Instance.m_LoadingBg.raycastTarget = false;
            ManAnim.sprite = ManAnimSprites[0];
        });
    }

    // Update is called once per frame
    void LateUpdate()
    {
        if(IsRun)
        {
            if(!isFail)
            {
                WaterBar -= Time.deltaTime * WaterSpeed;
                WaterNowTargetValue = WaterBar / 10;
                // A lerp factor of 0.5 moves the bar halfway to the target each frame, smoothing
                // the drop.
                WaterImage.fillAmount = Mathf.Lerp(WaterImage.fillAmount, WaterNowTargetValue, speed);
                if (WaterBar < 0.1f)
                {
                    isFail = true;
                    WaterBar = 0;
                    Man.RunStop();
                    // The failure type depends on whether the umbrella item was already used.
                    if (GameDataManager.GetOperation("UseBagM5Item2"))
                    {
                        DoFail("M5NoWater");
                    }
                    else
                    {
                        DoFail("M5NoUmbrella");
                    }
                    // Returning here skips the tired sound on the frame of failure.
                    return;
                }
            }

            if (!isFail)
            {
                if (PlayTime > 0)
                {
                    PlayTime -= Time.deltaTime;
                }
                if (PlayTime < 0)
                {
                    SoundManager.Instance.PlayEffect(SoundName.effect_ManTired);
                    PlayTime = 2;
                }

             }
        }
    }

    public void Btn_Boss()
    {
        SoundManager.Instance.PlayEffect(SoundName.effect_Man);
    }

    public void Btn_Man()
    {
        // Jumps any running bubble fade to its end before the new input is handled.
        Chat.DOComplete();
        ChatContent.DOComplete();
        Window_Bag win_Bag = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);
        // Items are handled in two phases: before the run starts and after it has started.
        if (!GameDataManager.GetOperation("UseBagM5Item1"))
        {
            if (win_Bag.IsSelect("BagM5Item1"))
            {
                SoundManager.Instance.PlayEffect(SoundName.effect_ManSucces);
                SoundManager.Instance.PlayEffect(SoundName.effect_ManTired);
                win_Bag.DeleteItem("BagM5Item1");
                win_Bag.UnSelect();
                GameDataManager.SetOperation("UseBagM5Item1");
                // After a delay of 3, the sun dims to 0.3 alpha and back once.
                CoroutineManager.Instance.DelayStart(3, () =>
                {
                    Sun.DOFade(0.3f, 1).SetLoops(2, LoopType.Yoyo).SetEase(Ease.Linear);
                });
                M5BG.DOAnchorPos(new Vector2(-160, 0), 10);
                Extension.Visiable(ManTiredShadow);
                IsRun = true;
                WaterCount.SetActive(true);
                // The callback runs on arrival and counts as success only if the water has not
                // already run out.
                Man.CatRun(new Vector2(500, -86), 12, () =>
                {
                    if (!isFail)
                    {
                        Man.RunStop();
                        isFail = true;
                        Succ();
                    }
                });

            }
            else if (win_Bag.IsSelect("BagM5Item3"))
            {
                // Before the run, WaterBar is still 10, so drinking only uses up the item.
                win_Bag.DeleteItem("BagM5Item3");
                win_Bag.UnSelect();
                SoundManager.Instance.PlayEffect(SoundName.effect_DrinkWater);
            }
            else
            {
                // No usable item is selected, so the bubble is replayed.
                Chat.DOFade(1, 1).SetLoops(2, LoopType.Yoyo); //嘟囔什么事要雨伞？
                ChatContent.DOFade(1, 1).SetLoops(2, LoopType.Yoyo);
            }
        }
        else if (GameDataManager.GetOperation("UseBagM5Item1"))
        {
            
            if (win_Bag.IsSelect("BagM5Item2"))
            {
                win_Bag.DeleteItem("BagM5Item2");
                win_Bag.UnSelect();
                GameDataManager.SetOperation("UseBagM5Item2");
                Extension.Visiable(Umbrella);
                Extension.Visiable(ShadowImage);
                // Replaces the four run frames with sprites 2–5, so the running figure shows the
                // umbrella.
                ManSprites.m_SpriteList[0] = ManAnimSprites[2];
                ManSprites.m_SpriteList[1] = ManAnimSprites[3];
                ManSprites.m_SpriteList[2] = ManAnimSprites[4];
                ManSprites.m_SpriteList[3] = ManAnimSprites[5];
                Extension.InVisiable(ManTiredShadow);
                WaterSpeed = 1.3f;
            }
            else if (win_Bag.IsSelect("BagM5Item3"))
            {
                // Adds 3 and clamps to 10; for example, 8.5 becomes 11.5, then 10.
                WaterBar += 3;
                win_Bag.DeleteItem("BagM5Item3");
                SoundManager.Instance.PlayEffect(SoundName.effect_DrinkWater);
                win_Bag.UnSelect();
                if (WaterBar > 10)
                {
                    WaterBar = 10;
                }
            }

        }
    }
    public void Btn_AddWater()
    {
        // The third tap and every later tap set GetBagM5Item3.
        ++WaterNumber;
        if(WaterNumber>2)
        {
            GameDataManager.SetOperation("GetBagM5Item3");
        }
    }
    public override void DoFail(string operationName)
    {
        base.DoFail(operationName);
        // Input stays blocked from failure until the result window appears.
        UIRoot.Instance.m_LoadingBg.raycastTarget = true;
        Extension.InVisiable(ManTiredShadow);
        if (operationName == "M5NoWater")
        {
            SoundManager.Instance.PlayEffect(SoundName.effect_fall);
            // Hides the running figure and its parts so that only the failure pose shows.
            ManAnim.enabled = false;
            ManAnimItem[0].enabled = false;
            ManAnimItem[1].enabled = false;
            ManFailUmbrella.SetActive(true);
            Extension.Visiable(FailUmbrella);
            Extension.Visiable(FailShadow);
            // After a delay of 1, shows result 18 and records the collect flags. IsAddCollect is
            // called only the first time CollectM16Fail1 is saved.
            CoroutineManager.Instance.DelayStart(1, () =>
            {
                Window_Result.Fail(18);
                if (!GameDataManager.GetSetttingData("CollectM5NoWater", false))
                {
                    GameDataManager.SaveSetting("CollectM5NoWater", "1");
                }
                if (!GameDataManager.GetCollectData("CollectM16Fail1", false))
                {
                    GameDataManager.SaveCollect("CollectM16Fail1", "1");
                    GameDataManager.IsAddCollect("CollectM15");
                }
                
            });
        }
        else if (operationName == "M5NoUmbrella")
        {
            SoundManager.Instance.PlayEffect(SoundName.effect_fall);
            ManAnim.enabled = false;
            ManAnimItem[0].enabled = false;
            ManAnimItem[1].enabled = false;
            ManFailNoUmbrella.SetActive(true);
            CoroutineManager.Instance.DelayStart(1, () =>
            {
                // Same flow as the water failure, but with result 19 and the second set of flags.
                Window_Result.Fail(19);
                if (!GameDataManager.GetSetttingData("CollectM5NoUmbrella", false))
                {
                    GameDataManager.SaveSetting("CollectM5NoUmbrella", "1");
                }
                if (!GameDataManager.GetCollectData("CollectM16Fail2", false))
                {
                    GameDataManager.SaveCollect("CollectM16Fail2", "1");
                    GameDataManager.IsAddCollect("CollectM15");
                }
            });

            
        }

    }
    /// <summary>
    /// Runs the base success handling before showing the success result window.
    /// </summary>
    public override void Succ()
    {
        base.Succ();
        Window_Result.Succ();
    }

}
