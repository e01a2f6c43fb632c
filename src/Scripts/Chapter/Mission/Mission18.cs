/*
 * Runs a puzzle in which bag items are used on the Man character. Two helmet items can be put on,
 * swapped and taken off, tracked by HelmetIndex, and BagM2Item2 starts the ride. The ride succeeds
 * only with HelmetIndex 2; otherwise DoFail plays the crash sequence and records collection flags.
 * Taps are blocked through the loading background's raycastTarget while the intro and outcome
 * animations play.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Mission18: MissionBase
{
	public Cat Man;
	public Image[] ManHelmet;

	public Image Chat;

	public Image ChatContent;

	public GameObject Fail1;

	public Image[] SceneHelmet;

	/// <summary>
	/// Which helmet is worn: 0 none, 1 the one from BagM2Item4, 2 the one from BagM2Item5. It
	/// indexes ManHelmet directly and SceneHelmet as HelmetIndex - 1.
	/// </summary>
	private int HelmetIndex = 0;
	public Image Fail2Expression1;
	public Image Fail2Expression2;
	public RectTransform[] Wheel;

    private void Start()
    {
		// Taps stay blocked until the hint finishes: two 1 s yoyo loops fade in, then out, so
		// input returns after about 2 s.
		UIRoot.Instance.m_LoadingBg.raycastTarget = true;
		this.Chat.DOFade(1f, 1f).SetLoops(2, LoopType.Yoyo);
		this.ChatContent.DOFade(1f, 1f).SetLoops<Tweener>(2, LoopType.Yoyo).OnComplete<Tweener>(delegate ()
		{
			UIRoot.Instance.m_LoadingBg.raycastTarget = false;
		});
	}


	public void Btn_GiveItem()
	{
		// Completing any running hint fade jumps it to its end state; for the intro fade this also
		// fires its OnComplete and unblocks input.
		this.Chat.DOComplete(false);
		this.ChatContent.DOComplete(false);
		Window_Bag window = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);
		if (window.IsSelect("BagM2Item2"))
		{
			window.DeleteItem("BagM2Item2");
			// Input stays blocked through the ride, since nothing later in this class sets it back
			// to false.
			UIRoot.Instance.m_LoadingBg.raycastTarget = true;
			if (HelmetIndex == 2)
			{
				SoundManager.Instance.PlayEffect(SoundName.effect_Motor);
				// Each wheel turns another -15 degrees every 0.1 s, forever, until paused.
				this.Wheel[0].DOLocalRotate(new UnityEngine.Vector3(0f, 0f, -15f), 0.1f).SetLoops(-1,LoopType.Incremental);
				this.Wheel[1].DOLocalRotate(new UnityEngine.Vector3(0f, 0f, -15f), 0.1f).SetLoops(-1,LoopType.Incremental);
				// Target y is -80 + -6 = -86; the 2.5 s linear run ends in Succ.
				this.Man.CatRun(new UnityEngine.Vector2(460f, -80f + (-6f)), 2.5f, delegate
				{
					this.Succ();
				});
			}
			else
			{
				this.DoFail("M2NoHelmet");
			}
		}
		else if (window.IsSelect("BagM2Item4"))
		{
			// When swapping helmets, the worn one goes back to the bag before this one is
			// consumed.
			if(HelmetIndex == 2)
				window.GetItem(GameDataManager.GetItemInfo("BagM2Item5"),true);
			window.DeleteItem("BagM2Item4");
			// All helmet images are hidden first, so only the new state's images remain.
			for (int i = 0; i < ManHelmet.Length; i++)
			{
				ManHelmet[i].InVisiable();
			}
			for (int i = 0; i < SceneHelmet.Length; i++)
			{
				SceneHelmet[i].InVisiable();
			}
			HelmetIndex = 1;
			this.ManHelmet[1].Visiable();
			this.SceneHelmet[0].Visiable();
		}
		else if (window.IsSelect("BagM2Item5"))
		{
			if (HelmetIndex == 1)
				window.GetItem(GameDataManager.GetItemInfo("BagM2Item4"),true);
			GameDataManager.SetOperation("SetBagM2Item5");
			window.DeleteItem("BagM2Item5");
			for (int i = 0; i < ManHelmet.Length; i++)
			{
				ManHelmet[i].InVisiable();
			}
			for (int i = 0; i < SceneHelmet.Length; i++)
			{
				SceneHelmet[i].InVisiable();
			}
			HelmetIndex = 2;
			this.ManHelmet[2].Visiable();
			this.SceneHelmet[1].Visiable();
		}
		else if (HelmetIndex != 0)
        {
			// Reached with no item selected while a helmet is worn: the helmet goes back to the
			// bag, and ManHelmet[0] shows with no scene helmet.
			if (HelmetIndex == 1)
				window.GetItem(GameDataManager.GetItemInfo("BagM2Item4"),true);
			else if (HelmetIndex == 2)
				window.GetItem(GameDataManager.GetItemInfo("BagM2Item5"), true);
			for (int i = 0; i < ManHelmet.Length; i++)
			{
				ManHelmet[i].InVisiable();
			}
			for (int i = 0; i < SceneHelmet.Length; i++)
			{
				SceneHelmet[i].InVisiable();
			}
			HelmetIndex = 0;
			this.ManHelmet[0].Visiable();
		}
		else
        {
			// No item and no helmet, so the 2 s hint fade replays.
			this.Chat.DOFade(1f, 1f).SetLoops(2, LoopType.Yoyo);
			this.ChatContent.DOFade(1f, 1f).SetLoops(2, LoopType.Yoyo);
		}
	}

	/// <summary>
	/// Same item handling as Btn_GiveItem, except that a tap with nothing selected never removes a
	/// worn helmet; it only replays the hint.
	/// </summary>
	public void Btn_Man()
	{
		this.Chat.DOComplete(false);
		this.ChatContent.DOComplete(false);
		Window_Bag window = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);
		if (window.IsSelect("BagM2Item2"))
		{
			window.DeleteItem("BagM2Item2");
			UIRoot.Instance.m_LoadingBg.raycastTarget = true;
			if (HelmetIndex == 2)
			{
				SoundManager.Instance.PlayEffect(SoundName.effect_Motor);
				this.Wheel[0].DOLocalRotate(new UnityEngine.Vector3(0f, 0f, -15f), 0.1f).SetLoops(-1, LoopType.Incremental);
				this.Wheel[1].DOLocalRotate(new UnityEngine.Vector3(0f, 0f, -15f), 0.1f).SetLoops(-1, LoopType.Incremental);
				this.Man.CatRun(new UnityEngine.Vector2(460f, -80f + (-6f)), 2.5f, delegate
				{
					this.Succ();
				});
			}
			else
			{
				this.DoFail("M2NoHelmet");
			}
		}
		else if (window.IsSelect("BagM2Item4"))
		{
			if (HelmetIndex == 2)
				window.GetItem(GameDataManager.GetItemInfo("BagM2Item5"), true);
			window.DeleteItem("BagM2Item4");
			for (int i = 0; i < ManHelmet.Length; i++)
			{
				ManHelmet[i].InVisiable();
			}
			for (int i = 0; i < SceneHelmet.Length; i++)
			{
				SceneHelmet[i].InVisiable();
			}
			HelmetIndex = 1;
			this.ManHelmet[1].Visiable();
			this.SceneHelmet[0].Visiable();
		}
		else if (window.IsSelect("BagM2Item5"))
		{
			if (HelmetIndex == 1)
				window.GetItem(GameDataManager.GetItemInfo("BagM2Item4"), true);
			GameDataManager.SetOperation("SetBagM2Item5");
			window.DeleteItem("BagM2Item5");
			for (int i = 0; i < ManHelmet.Length; i++)
			{
				ManHelmet[i].InVisiable();
			}
			for (int i = 0; i < SceneHelmet.Length; i++)
			{
				SceneHelmet[i].InVisiable();
			}
			HelmetIndex = 2;
			this.ManHelmet[2].Visiable();
			this.SceneHelmet[1].Visiable();
		}
		else
		{
			this.Chat.DOFade(1f, 1f).SetLoops(2, LoopType.Yoyo);
			this.ChatContent.DOFade(1f, 1f).SetLoops(2, LoopType.Yoyo);
		}
	}

    public override void DoFail(string operationName)
    {
        base.DoFail(operationName);
		UIRoot.Instance.m_LoadingBg.raycastTarget = true;
		// Only M2NoHelmet has a sequence: a 1 s run to (50, -86), then the crash visuals, and
		// result 5 after a further 1 s.
		if (operationName == "M2NoHelmet")
		{
			SoundManager.Instance.PlayEffect(SoundName.effect_Motor);
			this.Wheel[0].DOLocalRotate(new UnityEngine.Vector3(0f, 0f, -15f), 0.1f).SetLoops(-1, LoopType.Incremental);
			this.Wheel[1].DOLocalRotate(new UnityEngine.Vector3(0f, 0f, -15f), 0.1f).SetLoops(-1, LoopType.Incremental);
			this.Man.CatRun(new UnityEngine.Vector2(50f, -80f+(-6f)), 1f, delegate
			{
				SoundManager.Instance.PlayEffect(SoundName.effect_bigmom);
				this.Wheel[0].DOPause();
				this.Wheel[1].DOPause();
				this.Fail1.SetActive(true);
				this.Fail2Expression1.Visiable();
				this.Fail2Expression2.Visiable();
				CoroutineManager.Instance.DelayStart(1f, delegate
				{
					Window_Result.Fail(5);
					// Each flag is saved once; IsAddCollect runs only the first time
					// CollectM2Fail1 is recorded.
					if (!GameDataManager.GetSetttingData("CollectM2NoHelmet", false))
					{
						GameDataManager.SaveSetting("CollectM2NoHelmet", "1");
					}
					if (!GameDataManager.GetCollectData("CollectM2Fail1", false))
					{
						GameDataManager.SaveCollect("CollectM2Fail1", "1");
						GameDataManager.IsAddCollect("CollectM1");
					}
				});
			});
		}
	}

    /// <summary>
    /// Base bookkeeping runs before the success window opens.
    /// </summary>
    public override void Succ()
    {
        base.Succ();
		Window_Result.Succ();
	}
}
