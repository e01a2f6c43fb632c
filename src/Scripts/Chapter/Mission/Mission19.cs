/*
 * Runs a puzzle where BagM10Item10 sends the Man character off, with an outcome set by two
 * operation flags. These are M3ChangeWeather and PutBagM3Item3, the latter set by giving
 * BagM3Item3. With the weather flag set he walks off to success; without it DoFail plays one of
 * two failure sequences. A LateUpdate timer repeats a sound until the weather flag is set or a
 * failure starts.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Mission19: MissionBase
{
	public Cat Man;
	public Cat ManUmbrella;

	public Image Chat;

	public Image ChatCover;

	public PlayFrameBySprites ManAnim;

	public GameObject FailUmbrella;

	public RectTransform FailUmbrellaRect;

	public GameObject FailNoUmbrella;

	public Image Umbrella;

	public Image Wind;

	/// <summary>
	/// Set at the start of DoFail; silences the timed sound.
	/// </summary>
	private bool IsFail;

    private void Start()
    {
		UIRoot.Instance.m_LoadingBg.raycastTarget = true;
		this.ChatCover.DOFade(1f, 1f).SetLoops(2, LoopType.Yoyo);
		this.Chat.DOFade(1f, 1f).SetLoops<Tweener>(2, LoopType.Yoyo).OnComplete<Tweener>(delegate ()
		{
			UIRoot.Instance.m_LoadingBg.raycastTarget = false;
		});
	}

	/// <summary>
	/// Seconds left until the next timed sound check.
	/// </summary>
	float WaitTime = 10;

    private void LateUpdate()
    {
		// Counts down; once below zero the sound plays if still allowed. The timer restarts at 10
		// whether or not it played, giving about one check every 10 s.
		if (WaitTime >= 0)
			WaitTime -= Time.deltaTime;
        if (WaitTime < 0 )
        {
            if (GameDataManager.GetOperation("M3ChangeWeather") == false && IsFail ==false)
                SoundManager.Instance.PlayEffect(SoundName.effect_light);
			WaitTime = 10;
        }
	}

    public void Btn_Man()
	{
		this.Chat.DOComplete(false);
		this.ChatCover.DOComplete(false);
		Window_Bag window = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);
		if (window.IsSelect("BagM10Item10"))
		{
			// Input stays blocked from here, since nothing in this class unblocks it again.
			UIRoot.Instance.m_LoadingBg.raycastTarget = true;
			window.DeleteItem("BagM10Item10");
			// Hides the placed umbrella image before any outcome plays.
			this.Umbrella.enabled = false;
            // Weather changed gives success, with ManUmbrella replacing Man if the umbrella was
            // given; weather unchanged gives the M3Umbrella or M3NoUmbrella failure by the same
            // flag.
            if (GameDataManager.GetOperation("M3ChangeWeather"))
            {
                if (GameDataManager.GetOperation("PutBagM3Item3"))
                {
                    this.ManUmbrella.gameObject.SetActive(true);
					this.Man.gameObject.SetActive(false);
					SoundManager.Instance.PlayEffect(SoundName.effect_ManSucces);
					this.ManUmbrella.CatRun(new UnityEngine.Vector2(460f, -65f), 3f, delegate
                    {
                        Succ();
                    });
                }
                else
                {
					SoundManager.Instance.PlayEffect(SoundName.effect_ManSucces);
					this.Man.CatRun(new UnityEngine.Vector2(460f, -65f), 3f, delegate
                    {
                        Succ();
                    });
                }
            }
            else
            {
                if (GameDataManager.GetOperation("PutBagM3Item3"))
                {
                    DoFail("M3Umbrella");
                }
                else
                {
                    DoFail("M3NoUmbrella");
                }
            }
		}
		else if (window.IsSelect("BagM3Item3"))
		{
			window.DeleteItem("BagM3Item3");
			// Btn_Man later checks this flag, not the image.
			GameDataManager.SetOperation("PutBagM3Item3");
			this.Umbrella.enabled = true;
		}
		else
		{
			this.ChatCover.DOFade(1f, 1f).SetLoops(2, LoopType.Yoyo);
			this.Chat.DOFade(1f, 1f).SetLoops(2, LoopType.Yoyo);
		}
	}

    public override void DoFail(string operationName)
    {
        base.DoFail(operationName);
		UIRoot.Instance.m_LoadingBg.raycastTarget = true;
		IsFail = true;
		// Umbrella failure: a 2 s run to x 140, then the wind moves to (115, 260) and back while
		// the umbrella tilts 45 degrees and back. Each yoyo pair takes 2 s, matching the 2 s delay
		// before result 7.
		if (operationName == "M3Umbrella")
		{
			this.ManUmbrella.gameObject.SetActive(true);
			this.Man.gameObject.SetActive(false);
			this.ManUmbrella.CatRun(new UnityEngine.Vector2(140f, -65f), 2f, delegate
			{
				this.ManUmbrella.gameObject.SetActive(false);
				SoundManager.Instance.PlayEffect(SoundName.effect_wind);
				this.Wind.Visiable();
				this.Wind.rectTransform.DOAnchorPos(new Vector2(115, 260), 1).SetLoops(2, LoopType.Yoyo);
				this.FailUmbrellaRect.DOLocalRotate(new UnityEngine.Vector3(0f, 0f, 45f), 1f).SetEase(Ease.Linear).SetLoops(2, LoopType.Yoyo);
				this.FailUmbrella.gameObject.SetActive(true);
				CoroutineManager.Instance.DelayStart(2f, delegate
				{
					Window_Result.Fail(7);
					// Each flag is saved once; IsAddCollect for CollectM5 runs only when the
					// matching CollectM6 flag is first recorded, so both failures feed the same
					// collection.
					if (!GameDataManager.GetSetttingData("CollectM3Umbrella", false))
					{
						GameDataManager.SaveSetting("CollectM3Umbrella", "1");
					}
					if (!GameDataManager.GetCollectData("CollectM6Fail1", false))
					{
						GameDataManager.SaveCollect("CollectM6Fail1", "1");
						GameDataManager.IsAddCollect("CollectM5");
					}
				});
			});
		}
		else if (operationName == "M3NoUmbrella")
		{
			// No-umbrella failure: a 2 s run to x 150, then the Man is hidden and result 6 follows
			// after 1 s.
			this.Man.CatRun(new UnityEngine.Vector2(150f, -65f), 2f, delegate
			{
				SoundManager.Instance.PlayEffect(SoundName.effect_ManDisappoint);
				this.Man.gameObject.SetActive(false);
				this.FailNoUmbrella.gameObject.SetActive(true);
				CoroutineManager.Instance.DelayStart(1f, delegate
				{
					Window_Result.Fail(6);
					if (!GameDataManager.GetSetttingData("CollectM3NoUmbrella", false))
					{
						GameDataManager.SaveSetting("CollectM3NoUmbrella", "1");
					}
					if (!GameDataManager.GetCollectData("CollectM6Fail2", false))
					{
						GameDataManager.SaveCollect("CollectM6Fail2", "1");
						GameDataManager.IsAddCollect("CollectM5");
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
