/*
 * Runs one level scene: an intro speech fade, a repeating timed sound, and a man button whose
 * outcome depends on the selected bag item and on operation flags in GameDataManager. Btn_Man uses
 * up BagM3Item1 or BagM3Item3 to set the flags PutBagM3Item1 and PutBagM3Item3. Dropping
 * BagM3Item4 reads those flags plus M3ChangeWeather to pick Succ or one of three DoFail branches.
 * Each DoFail branch animates the man, waits, shows the result window with a fail number and
 * records one-time setting and collection flags. IsFail is shared by DoFail and LateUpdate so the
 * timed sound stops once the level is lost.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Mission3 : MissionBase
{

    public Cat Man;

    /// <summary>
    /// Figure shown in place of Man when PutBagM3Item3 is set; the two are swapped with SetActive
    /// before the run starts.
    /// </summary>
    public Cat ManUmbrella;

    public Image Chat;

    public Image ChatCover;

    public PlayFrameBySprites ManAnim;

    public GameObject FailMelt;

    public GameObject FailUmbrella;

    public RectTransform FailUmbrellaRect;

    public GameObject FailNoUmbrella;

    public Image Umbrella;

    public Image IceBox;

    public Sprite IceBox1;

    public Sprite IceBox2;

    public Image IceShovel;

    public Image Wind;

    /// <summary>
    /// Set by DoFail and never cleared in this class; LateUpdate checks it to silence the timed
    /// sound after a loss.
    /// </summary>
    private bool IsFail = false;

    /// <summary>
    /// Seconds left until the next timed sound; it counts down from 10 and goes back to 10 each
    /// time it fires.
    /// </summary>
    private float WaitTime = 10;


    void Start()
    {
        // Turns on raycasts on the loading background for the intro; the Chat fade's OnComplete
        // turns them off again, so input is held for the 2 s of the yoyo.
        UIRoot.Instance.m_LoadingBg.raycastTarget = true;
        if (ChatCover != null)
        {
            // Two yoyo loops fade to full alpha over 1 s and back to the starting alpha over 1 s,
            // 2 s in total.
            ChatCover.DOFade(1, 1f).SetLoops(2, LoopType.Yoyo);
        }
        Chat.DOFade(1, 1f).SetLoops(2, LoopType.Yoyo).OnComplete(() =>
        {
            UIRoot.Instance.m_LoadingBg.raycastTarget = false;
        });

    }


    void LateUpdate()
    {
        // Example: at 60 fps WaitTime drops by about 0.0167 per frame and goes below 0 after
        // roughly 10 s. The second check then fires in that same frame and resets it to 10.
        if (WaitTime >= 0)
        {
            WaitTime -= Time.deltaTime;
        }
        if (WaitTime < 0)
        {
            // The sound is skipped once M3ChangeWeather is set or the level has failed, but the
            // timer still keeps resetting.
            if (!GameDataManager.GetOperation("M3ChangeWeather") && !IsFail)
            {
                SoundManager.Instance.PlayEffect(SoundName.effect_light);
            }
            WaitTime = 10;
        }
    }

    public void Btn_Man()
    {
        // Jumps any running speech fades to their end state, so the fade replayed below doesn't
        // overlap an unfinished one.
        Chat.DOComplete();
        ChatCover.DOComplete();
        var bag = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);
        // BagM3Item4 is checked first because it ends the level; the other two items only prepare
        // flags for it.
        if (bag.IsSelect("BagM3Item4"))
        {
            // Input stays blocked from here on; neither Succ nor DoFail turns the raycast target
            // off again.
            UIRoot.Instance.m_LoadingBg.raycastTarget = true;
            bag.DeleteItem("BagM3Item4");
            IceBox.enabled = false;
            Umbrella.enabled = false;
            // Outcomes: M3ChangeWeather and PutBagM3Item1 set gives success, using the umbrella
            // figure if PutBagM3Item3 is also set. M3ChangeWeather without PutBagM3Item1 gives
            // M3IceMelt. No M3ChangeWeather but PutBagM3Item3 gives M3Umbrella. Neither flag gives
            // M3NoUmbrella.
            if (GameDataManager.GetOperation("M3ChangeWeather"))
            {
                if (GameDataManager.GetOperation("PutBagM3Item1"))
                {
                    if (GameDataManager.GetOperation("PutBagM3Item3"))
                    {
                        SoundManager.Instance.PlayEffect(SoundName.effect_ManSucces);
                        Man.SetActive(false);
                        ManUmbrella.SetActive(true);
                        // Runs to (460, -65) over 2.5 s and calls Succ only when the run
                        // completes.
                        ManUmbrella.CatRun(new Vector2(460, -65), 2.5f, () =>
                        {
                            Succ();
                        });
                    }
                    else
                    {
                        SoundManager.Instance.PlayEffect(SoundName.effect_ManSucces);
                        Man.CatRun(new Vector2(460, -65), 2.5f, () =>
                        {
                            Succ();
                        });
                    }

                }
                else
                {
                    DoFail("M3IceMelt");
                }
            }
            else if (GameDataManager.GetOperation("PutBagM3Item3"))
            {
                DoFail("M3Umbrella");

            }
            else
            {
                DoFail("M3NoUmbrella");
            }
        }
        else if (bag.IsSelect("BagM3Item1"))
        {
            bag.DeleteItem("BagM3Item1");
            // Recorded so a later BagM3Item4 drop can pass the PutBagM3Item1 check.
            GameDataManager.SetOperation("PutBagM3Item1");
            // IceBox2 shows during the 1 s shovel fade in and out; the completion callback then
            // restores IceBox1.
            IceBox.sprite = IceBox2;
            IceShovel.DOFade(1, 0.5f).SetLoops(2, LoopType.Yoyo).OnComplete(() =>
            {
                IceBox.sprite = IceBox1;
            });

        }
        else if (bag.IsSelect("BagM3Item3"))
        {
            bag.DeleteItem("BagM3Item3");
            // The flag set here is read later both by success and by the M3IceMelt branch to
            // choose the umbrella figure.
            GameDataManager.SetOperation("PutBagM3Item3");
            Umbrella.enabled = true;
        }
        else
        {
            // No relevant item is selected, so the speech fade is replayed.
            if (ChatCover != null)
            {
                ChatCover.DOFade(1, 1f).SetLoops(2, LoopType.Yoyo);
            }
            Chat.DOFade(1, 1f).SetLoops(2, LoopType.Yoyo);
        }

    }


    public override void DoFail(string operationName)
    {
        base.DoFail(operationName);
        UIRoot.Instance.m_LoadingBg.raycastTarget = true;
        IsFail = true;
        // Each branch runs a figure to a stop point and swaps it for a fail image. After a delay
        // it calls Window_Result.Fail with a branch number and sets that branch's setting and
        // collect flags if they are not already set.
        if (operationName == "M3IceMelt")
        {
            if (GameDataManager.GetOperation("PutBagM3Item3"))
            {
                Man.SetActive(false);
                ManUmbrella.SetActive(true);
                ManUmbrella.CatRun(new Vector2(100, -65), 1.7f, () =>
                {
                    SoundManager.Instance.PlayEffect(SoundName.effect_ManSurprise);
                    ManUmbrella.gameObject.SetActive(false);
                    FailMelt.SetActive(true);
                    CoroutineManager.Instance.DelayStart(1, () =>
                    {
                        Window_Result.Fail(8);
                        if (!GameDataManager.GetSetttingData("CollectM3IceMelt"))
                        {
                            GameDataManager.SaveSetting("CollectM3IceMelt", "1");
                        }
                        // IsAddCollect runs only on the first save of CollectM8Fail1, so repeated
                        // losses don't add CollectM7 again.
                        if (!GameDataManager.GetCollectData("CollectM8Fail1"))
                        {
                            GameDataManager.SaveCollect("CollectM8Fail1", "1");
                            GameDataManager.IsAddCollect("CollectM7");
                        }
                    });
                });
            }
            else
            {
                Man.CatRun(new Vector2(100, -65), 1.7f, () =>
                {
                    SoundManager.Instance.PlayEffect(SoundName.effect_ManSurprise);
                    Man.gameObject.SetActive(false);
                    FailMelt.SetActive(true);
                    CoroutineManager.Instance.DelayStart(1, () =>
                    {
                        Window_Result.Fail(8);
                        if (!GameDataManager.GetSetttingData("CollectM3IceMelt"))
                        {
                            GameDataManager.SaveSetting("CollectM3IceMelt", "1");
                        }
                        if (!GameDataManager.GetCollectData("CollectM8Fail1"))
                        {
                            GameDataManager.SaveCollect("CollectM8Fail1", "1");
                            GameDataManager.IsAddCollect("CollectM7");
                        }
                    });
                });
            }

        }
        else if (operationName == "M3Umbrella")
        {
            Man.SetActive(false);
            ManUmbrella.SetActive(true);
            ManUmbrella.CatRun(new Vector2(140, -65), 2f, () =>
            {
                ManUmbrella.gameObject.SetActive(false);
                Wind.Visiable();
                SoundManager.Instance.PlayEffect(SoundName.effect_wind);
                // Wind moves to (115, 260) and back while the umbrella tilts to 45 degrees and
                // back, at 1 s per direction. The 2 s DelayStart below waits for both to return
                // before the result shows.
                Wind.rectTransform.DOAnchorPos(new Vector2(115, 260), 1).SetLoops(2, LoopType.Yoyo);
                FailUmbrellaRect.DOLocalRotate(new Vector3(0, 0, 45), 1).SetEase(Ease.Linear).SetLoops(2, LoopType.Yoyo);
                FailUmbrella.gameObject.SetActive(true);
                CoroutineManager.Instance.DelayStart(2, () =>
                {
                    Window_Result.Fail(7);
                    if (!GameDataManager.GetSetttingData("CollectM3Umbrella"))
                    {
                        GameDataManager.SaveSetting("CollectM3Umbrella", "1");
                    }
                    if (!GameDataManager.GetCollectData("CollectM8Fail2"))
                    {
                        GameDataManager.SaveCollect("CollectM8Fail2", "1");
                        GameDataManager.IsAddCollect("CollectM7");
                    }
                });
            });
        }
        else if (operationName == "M3NoUmbrella")
        {
            Man.CatRun(new Vector2(150, -65), 2f, () =>
            {
                SoundManager.Instance.PlayEffect(SoundName.effect_ManDisappoint);
                Man.gameObject.SetActive(false);
                FailNoUmbrella.SetActive(true);
                CoroutineManager.Instance.DelayStart(1, () =>
                {
                    Window_Result.Fail(6);
                    if (!GameDataManager.GetSetttingData("CollectM3NoUmbrella"))
                    {
                        GameDataManager.SaveSetting("CollectM3NoUmbrella", "1");
                    }
                    if (!GameDataManager.GetCollectData("CollectM8Fail3"))
                    {
                        GameDataManager.SaveCollect("CollectM8Fail3", "1");
                        GameDataManager.IsAddCollect("CollectM7");
                    }
                });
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
