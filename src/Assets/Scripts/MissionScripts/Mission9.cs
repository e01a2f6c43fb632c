/*
 * Runs a puzzle level in which a character climbs a stairwell floor by floor or rides an elevator,
 * with floor 12 as the goal. Index holds the current floor and drives both the scroll offset of
 * the two content transforms and the per-floor setup in JudgeFloor. TiredNumber counts stair
 * climbs only, so too many climbs end the level, while elevator rides change Index without adding
 * to it. The elevator works only after the panel is opened with one bag item and rewired with
 * another; otherwise DoFail plays a fall sequence. Progress flags are stored through
 * GameDataManager operations, and a BlackMask fade hides each floor change.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

// 楼梯 黑暗面
public class Mission9 : MissionBase
{
	/// <summary>
	/// Shaken by the elevator fall sequences in DoFail before the fail result is shown.
	/// </summary>
	public RectTransform Panel;
	public Cat Man;
	public PlayFrameBySprites ManPlay;
	public Image ManAnim;
	public Sprite[] ManAnimSprites;
	public GameObject[] ManFailAnim;
	public GameObject ManTired;

	public Image ManInElevator;
	public Image BlackMask;
	public Image BtnUpFloor;
	public Image DoorLeft;
	public Image DoorRight;

	/// <summary>
	/// Both entries are always moved together to the same Y offset, except that the fall animation
	/// in DoFail moves only the second one.
	/// </summary>
	public RectTransform[] m_ContentTrans;
	/// <summary>
	/// Vertical distance between floors: floor n sits at m_ItemSpace * (n - 1), so with the default
	/// 60, floor 4 is at Y = 180.
	/// </summary>
	public float m_ItemSpace = 60;
	public Image FireDoor;
	public Image GetBagM9Item2;
	public Image GetBagM9Item3;
	public Image GetBagM9Item1;
	public PopBase PopElevator;
	public Image RedLine;
	public Image BlueLine;
	public Image BadBlueLine;
	public RectTransform ElevatorPanel;
	public Image ElevatorPanelMask;
	public Image GreenNumber;
	public Image RedNumber;
	/// <summary>
	/// Number of stair climbs made in Btn_UpFloor; JudgeFloor swaps the man's sprite once it passes
	/// 1 and fails the level once it passes 3.
	/// </summary>
	private int TiredNumber = 0;
	public Image Chat;
	public Text ChatContent;
	/// <summary>
	/// Current floor, starting at 1; the stairs add one per climb and the elevator sets it to the
	/// chosen number.
	/// </summary>
	private int Index = 1;
	public Text[] ElevatorNumber;

	private void Start()
	{
		// With Index at 1 this places both transforms at Y = 0, the ground floor.
		m_ContentTrans[0].DOAnchorPosY(m_ItemSpace * (Index - 1), 0.1f);
		m_ContentTrans[1].DOAnchorPosY(m_ItemSpace * (Index - 1), 0.1f);

		// Blocks input through the loading background until the opening chat bubble has faded in
		// and back out.
		UIRoot.Instance.m_LoadingBg.raycastTarget = true;
		// Clicks on the man's image register only where its pixel alpha reaches 0.1, so
		// transparent parts of the sprite don't catch taps.
		ManAnim.alphaHitTestMinimumThreshold = 0.1f;
		// Two yoyo loops fade the bubble in over one second and back out over the next, so the
		// Text's completion callback fires after about two seconds.
		Chat.DOFade(1f, 1f).SetLoops(2, LoopType.Yoyo);
		ChatContent.DOFade(1f, 1f).SetLoops(2, LoopType.Yoyo).OnComplete(() =>
		{
			UIRoot.Instance.m_LoadingBg.raycastTarget = false;
		});
	}

	public void Btn_OpenDoor()
	{
		// Records the door-open operation once; later presses leave the stored flag as it is.
		if (GameDataManager.GetOperation("M9OpenDoor") == false)
		{
			GameDataManager.SetOperation("M9OpenDoor");
		}
	}

	public void Btn_Man()
	{
		// Finishes any fade still running so the replayed bubble starts from a known state.
		Chat.DOComplete();
		ChatContent.DOComplete();
		Chat.DOFade(1f, 1f).SetLoops(2, LoopType.Yoyo);
		ChatContent.DOFade(1f, 1f).SetLoops(2, LoopType.Yoyo).OnComplete(() =>
		{
			UIRoot.Instance.m_LoadingBg.raycastTarget = false;
		});
	}

	public void Btn_UpFloor()
	{
		// The mask takes raycasts for the whole fade-out and fade-in, so no button can be pressed
		// while the floor changes.
		BlackMask.raycastTarget = true;
		BlackMask.DOFade(1f, 0.5f).SetEase(Ease.Linear).OnComplete(() =>
		{
			// These changes run only while the screen is fully black, hiding the jump. Example: on
			// the third climb TiredNumber becomes 3 and Index goes from 3 to 4, moving the content
			// to Y = 180.
			TiredNumber++;
			Index++;
			m_ContentTrans[0].DOAnchorPosY(m_ItemSpace * (Index - 1), 0.1f);
			m_ContentTrans[1].DOAnchorPosY(m_ItemSpace * (Index - 1), 0.1f);
			JudgeFloor();
			// If the man arrived by elevator, he is put back at the stairs position and the
			// elevator sprite is hidden, since climbing means he left it.
			if (ManInElevator.gameObject.activeInHierarchy)
			{
				Man.GetComponent<RectTransform>().DOAnchorPos(new Vector2(-200, -80), 0f);
				ManAnim.SetActive(true);
				ManInElevator.SetActive(false);
			}
			BlackMask.DOFade(0f, 0.5f).SetEase(Ease.Linear).OnComplete(() =>
			{
				BlackMask.raycastTarget = false;
			});
		});
	}

	public void Btn_FireDoor()
	{
		// Marks the fire door on the current floor as opened and hides it; JudgeFloor reads these
		// flags on each arrival. Opening it on floor 12 also wins the level.
		switch (Index)
		{
			case 1:
				GameDataManager.SetOperation("FireDoorOpen1");
				FireDoor.enabled = false;
				break;
			case 2:
				GameDataManager.SetOperation("FireDoorOpen2");
				FireDoor.enabled = false;
				break;
			case 3:
				GameDataManager.SetOperation("FireDoorOpen3");
				FireDoor.enabled = false;
				break;
			case 4:
				GameDataManager.SetOperation("FireDoorOpen4");
				FireDoor.enabled = false;
				break;
			case 5:
				GameDataManager.SetOperation("FireDoorOpen5");
				FireDoor.enabled = false;
				break;
			case 6:
				GameDataManager.SetOperation("FireDoorOpen6");
				FireDoor.enabled = false;
				break;
			case 7:
				GameDataManager.SetOperation("FireDoorOpen7");
				FireDoor.enabled = false;
				break;
			case 8:
				GameDataManager.SetOperation("FireDoorOpen8");
				FireDoor.enabled = false;
				break;
			case 9:
				GameDataManager.SetOperation("FireDoorOpen9");
				FireDoor.enabled = false;
				break;
			case 10:
				GameDataManager.SetOperation("FireDoorOpen10");
				FireDoor.enabled = false;
				break;
			case 11:
				GameDataManager.SetOperation("FireDoorOpen11");
				FireDoor.enabled = false;
				break;
			case 12:
				GameDataManager.SetOperation("FireDoorOpen12");
				FireDoor.enabled = false;
				Succ();
				break;
		}
	}

	/// <summary>
	/// Sets up the scene for the floor in Index after every move. The tired check runs first, so a
	/// fourth climb fails the level before any floor setup. Example: climbs one to three give
	/// TiredNumber 1, 2 and 3, and the sprite changes from the second; the fourth climb calls
	/// DoFail("M9Tired") and returns.
	/// </summary>
	public void JudgeFloor()
	{
		if (TiredNumber > 1)
		{
			ManAnim.sprite = ManAnimSprites[5];
		}

		if (TiredNumber > 3)
		{
			DoFail("M9Tired");
			return;
		}

		// For each floor, the fire door shows unless its stored open flag is set. Floor 2 shows
		// the second and third items and floor 3 shows the first; every other floor hides all
		// three.
		switch (Index)
		{
			case 1:
				if (GameDataManager.GetOperation("FireDoorOpen1"))
				{
					FireDoor.enabled = false;
				}
				else
				{
					FireDoor.enabled = true;
				}

				GetBagM9Item1.enabled = false;
				GetBagM9Item2.enabled = false;
				GetBagM9Item3.enabled = false;
				break;
			case 2:
				if (GameDataManager.GetOperation("FireDoorOpen2"))
				{
					FireDoor.enabled = false;
				}
				else
				{
					FireDoor.enabled = true;
				}

				GetBagM9Item1.enabled = false;
				GetBagM9Item2.enabled = true;
				GetBagM9Item3.enabled = true;
				break;
			case 3:
				if (GameDataManager.GetOperation("FireDoorOpen3"))
				{
					FireDoor.enabled = false;
				}
				else
				{
					FireDoor.enabled = true;
				}

				GetBagM9Item1.enabled = true;
				GetBagM9Item2.enabled = false;
				GetBagM9Item3.enabled = false;
				break;
			case 4:
				if (GameDataManager.GetOperation("FireDoorOpen4"))
				{
					FireDoor.enabled = false;
				}
				else
				{
					FireDoor.enabled = true;
				}

				GetBagM9Item1.enabled = false;
				GetBagM9Item2.enabled = false;
				GetBagM9Item3.enabled = false;
				break;
			case 5:
				if (GameDataManager.GetOperation("FireDoorOpen5"))
				{
					FireDoor.enabled = false;
				}
				else
				{
					FireDoor.enabled = true;
				}

				GetBagM9Item1.enabled = false;
				GetBagM9Item2.enabled = false;
				GetBagM9Item3.enabled = false;
				break;
			case 6:
				if (GameDataManager.GetOperation("FireDoorOpen6"))
				{
					FireDoor.enabled = false;
				}
				else
				{
					FireDoor.enabled = true;
				}

				GetBagM9Item1.enabled = false;
				GetBagM9Item2.enabled = false;
				GetBagM9Item3.enabled = false;
				break;
			case 7:
				if (GameDataManager.GetOperation("FireDoorOpen7"))
				{
					FireDoor.enabled = false;
				}
				else
				{
					FireDoor.enabled = true;
				}

				GetBagM9Item1.enabled = false;
				GetBagM9Item2.enabled = false;
				GetBagM9Item3.enabled = false;
				break;
			case 8:
				if (GameDataManager.GetOperation("FireDoorOpen8"))
				{
					FireDoor.enabled = false;
				}
				else
				{
					FireDoor.enabled = true;
				}

				GetBagM9Item1.enabled = false;
				GetBagM9Item2.enabled = false;
				GetBagM9Item3.enabled = false;
				break;
			case 9:
				if (GameDataManager.GetOperation("FireDoorOpen9"))
				{
					FireDoor.enabled = false;
				}
				else
				{
					FireDoor.enabled = true;
				}

				GetBagM9Item1.enabled = false;
				GetBagM9Item2.enabled = false;
				GetBagM9Item3.enabled = false;
				break;
			case 10:
				if (GameDataManager.GetOperation("FireDoorOpen10"))
				{
					FireDoor.enabled = false;
				}
				else
				{
					FireDoor.enabled = true;
				}

				GetBagM9Item1.enabled = false;
				GetBagM9Item2.enabled = false;
				GetBagM9Item3.enabled = false;
				break;
			case 11:
				if (GameDataManager.GetOperation("FireDoorOpen11"))
				{
					FireDoor.enabled = false;
				}
				else
				{
					FireDoor.enabled = true;
				}

				GetBagM9Item1.enabled = false;
				GetBagM9Item2.enabled = false;
				GetBagM9Item3.enabled = false;
				break;
			// Reaching floor 12 by stairs or elevator wins the level here, without needing the
			// fire door.
			case 12:
				if (GameDataManager.GetOperation("FireDoorOpen12"))
				{
					FireDoor.enabled = false;
				}
				else
				{
					FireDoor.enabled = true;
				}

				GetBagM9Item1.enabled = false;
				GetBagM9Item2.enabled = false;
				GetBagM9Item3.enabled = false;
				Succ();
				break;
		}
	}

	/// <summary>
	/// Handles a press on the elevator panel. The checks are ordered: holding the first bag item
	/// opens the panel; otherwise a panel rewired with item 2 rides to Number, a panel rewired with
	/// item 3 fails with M9WrongLine, and an untouched panel fails with M9BadElevator.
	/// </summary>
	public void Btn_ElevatorButton(int Number)
	{
		Window_Bag window_Bag = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);
		if (window_Bag.IsSelect("BagM9Item1"))
		{
			window_Bag.DeleteItem("BagM9Item1");
			window_Bag.UnSelect();
			ElevatorPanel.DOComplete();
			// Rotates the panel 70 degrees open; DOComplete first ends any rotation in progress so
			// the tweens don't fight.
			ElevatorPanel.DOLocalRotate(new Vector3(0, 0, 70), 0.5f);
			GameDataManager.SetOperation("M9PanelOpen");
		}
		else if (GameDataManager.GetOperation("SetBagM9Item2"))
		{
			PopElevator.Btn_Close();
			// Index is set before the fade, and the fade callbacks read it later to scroll and
			// call JudgeFloor. TiredNumber is not changed, so elevator rides never tire the man.
			Index = Number;
			BlackMask.raycastTarget = true;
			// If the man is already in the elevator he rides at once; otherwise he first runs to
			// the elevator position (200, -80) over one second.
			if (ManInElevator.gameObject.activeInHierarchy)
			{
				ManTired.SetActive(false);
				ManAnim.SetActive(false);
				ManInElevator.SetActive(true);
				BlackMask.DOFade(1f, 0.5f).SetEase(Ease.Linear).OnComplete(() =>
				{
					m_ContentTrans[0].DOAnchorPosY(m_ItemSpace * (Index - 1), 0.1f);
					m_ContentTrans[1].DOAnchorPosY(m_ItemSpace * (Index - 1), 0.1f);
					JudgeFloor();
					BlackMask.DOFade(0f, 0.5f).SetEase(Ease.Linear).OnComplete(() =>
					{
						BlackMask.raycastTarget = false;
					});
				});
			}
			else
			{
				Man.CatRun(new Vector2(200, -80), 1f, (() =>
				{
					ManTired.SetActive(false);
					ManAnim.SetActive(false);
					ManInElevator.SetActive(true);
					BlackMask.DOFade(1f, 0.5f).SetEase(Ease.Linear).OnComplete(() =>
					{
						m_ContentTrans[0].DOAnchorPosY(m_ItemSpace * (Index - 1), 0.1f);
						m_ContentTrans[1].DOAnchorPosY(m_ItemSpace * (Index - 1), 0.1f);
						JudgeFloor();
						BlackMask.DOFade(0f, 0.5f).SetEase(Ease.Linear).OnComplete(() =>
						{
							BlackMask.raycastTarget = false;
						});
					});
				}));
			}
		}
		else if (GameDataManager.GetOperation("SetBagM9Item3"))
		{
			DoFail("M9WrongLine");
			PopElevator.Btn_Close();
		}
		else
		{
			DoFail("M9BadElevator");
			PopElevator.Btn_Close();
		}
	}

	/// <summary>
	/// Rewires the opened panel with the selected bag item and rotates it shut. Item 2 turns the
	/// numbers green and sets the flag that lets Btn_ElevatorButton move between floors; item 3
	/// shows the red wiring and sets the flag that leads to the M9WrongLine failure.
	/// </summary>
	public void Btn_SetItem()
	{
		Window_Bag window_Bag = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);
		if (window_Bag.IsSelect("BagM9Item2"))
		{
			for (int i = 0; i < ElevatorNumber.Length; i++)
			{
				ElevatorNumber[i].color = Color.green;
			}

			BadBlueLine.enabled = false;
			BlueLine.enabled = true;
			RedNumber.enabled = false;
			GreenNumber.enabled = true;
			window_Bag.DeleteItem("BagM9Item2");
			ElevatorPanel.DOLocalRotate(new Vector3(0, 0, 0), 0.5f);
			GameDataManager.SetOperation("SetBagM9Item2");
			GameDataManager.SetOperation("M9PanelClose");
		}
		else if (window_Bag.IsSelect("BagM9Item3"))
		{
			BadBlueLine.enabled = false;
			RedLine.enabled = true;
			RedNumber.enabled = true;
			GreenNumber.enabled = false;
			window_Bag.DeleteItem("BagM9Item3");
			ElevatorPanel.DOLocalRotate(new Vector3(0, 0, 0), 0.5f);
			GameDataManager.SetOperation("SetBagM9Item3");
		}
	}

	/// <summary>
	/// With the first item selected, rotates the panel back to closed and then stops its mask from
	/// taking raycasts; the item is not removed from the bag.
	/// </summary>
	public void Btn_TakeUp()
	{
		Window_Bag window_Bag = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);
		if (window_Bag.IsSelect("BagM9Item1"))
		{
			ElevatorPanel.DOComplete();
			ElevatorPanel.DOLocalRotate(new Vector3(0, 0, 0), 0.5f).OnComplete((() =>
			{
				ElevatorPanelMask.raycastTarget = false;
			}));
		}
	}

	/// <summary>
	/// Calls the base class first, then blocks input so nothing can be pressed during the failure
	/// animation; the later steps are chained through delays and tween callbacks.
	/// </summary>
	public override void DoFail(string operationName)
	{
		base.DoFail(operationName);
		UIRoot.Instance.m_LoadingBg.raycastTarget = true;
		// Stair failure: after one second the man's sprites are hidden and the first fail
		// animation is shown, and one second later the result window opens and the collection
		// flags are saved.
		if (operationName == "M9Tired")
		{
			CoroutineManager.Instance.DelayStart(1f, () =>
			{
				SoundManager.Instance.PlayEffect(SoundName.effect_ManStairsTired);
				ManAnim.gameObject.SetActive(false);
				ManTired.SetActive(false);
				ManFailAnim[0].SetActive(true);
				CoroutineManager.Instance.DelayStart(1f, () =>
				{
					Window_Result.Fail(29);
					// Each flag is saved only if it is not set yet, so IsAddCollect runs only the
					// first time this failure happens.
					if (!GameDataManager.GetSetttingData("CollectM9Tired", false))
					{
						GameDataManager.SaveSetting("CollectM9Tired", "1");
					}

					if (!GameDataManager.GetCollectData("CollectM21Fail1", false))
					{
						GameDataManager.SaveCollect("CollectM21Fail1", "1");
						GameDataManager.IsAddCollect("CollectM20");
					}
				});
			});
		}
		else if (operationName == "M9BadElevator")
		{
			// Elevator failure: the man runs into the elevator, the doors close, and the car drops
			// floor by floor back to the ground before the screen shakes and goes black.
			Man.CatRun(new Vector2(200, -80), 1f, (() =>
			{
				ManTired.SetActive(false);
				ManAnim.SetActive(false);
				ManInElevator.SetActive(true);
				CoroutineManager.Instance.DelayStart(0.5f, () =>
				{
					DoorLeft.enabled = true;
					DoorRight.enabled = true;
					// On the ground floor there is nowhere to fall, so the car first rises one
					// floor in 0.5 seconds. Index becomes 2, the loop adds two 0.2-second steps,
					// and the impact sound is timed at (2 - 1) * 0.2 = 0.2 seconds.
					if (Index == 1)
					{
						Index++;
						m_ContentTrans[1].DOAnchorPosY(m_ItemSpace * (Index - 1), 0.5f).OnComplete(() =>
						{
							Sequence fall = DOTween.Sequence();
							for (int i = Index; i > 0; i--)
							{
								fall.Append(m_ContentTrans[1].DOAnchorPosY(m_ItemSpace * (i - 1), 0.2f).SetEase(Ease.Linear));
							}

							CoroutineManager.Instance.DelayStart((Index - 1) * 0.2f, () =>
							{
								SoundManager.Instance.PlayEffect(SoundName.effect_Impact);
								SoundManager.Instance.PlayEffect(SoundName.effect_ManDrop);
								Panel.DOShakePosition(1.5f, new Vector2(30, 30)).SetEase(Ease.Linear).OnComplete(() =>
								{
									BlackMask.DOFade(1f, 1f).SetEase(Ease.Linear).OnComplete(() =>
									{
										Window_Result.Fail(30);
										if (!GameDataManager.GetSetttingData("CollectM9BadElevator", false))
										{
											GameDataManager.SaveSetting("CollectM9BadElevator", "1");
										}

										if (!GameDataManager.GetCollectData("CollectM21Fail2", false))
										{
											GameDataManager.SaveCollect("CollectM21Fail2", "1");
											GameDataManager.IsAddCollect("CollectM20");
										}
									});
								});
							});
						});
					}
					else
					{
						// The first step targets the car's current position, so it acts as a
						// 0.2-second pause. Example: from floor 5 there are five steps to Y = 240,
						// 180, 120, 60 and 0, and the impact comes after 5 * 0.2 = 1 second, as
						// the sequence ends.
						Sequence fall = DOTween.Sequence();
						for (int i = Index; i > 0; i--)
						{
							fall.Append(m_ContentTrans[1].DOAnchorPosY(m_ItemSpace * (i - 1), 0.2f).SetEase(Ease.Linear));
						}

						CoroutineManager.Instance.DelayStart(Index * 0.2f, () =>
						{
							SoundManager.Instance.PlayEffect(SoundName.effect_Impact);
							SoundManager.Instance.PlayEffect(SoundName.effect_ManDrop);
							Panel.DOShakePosition(1.5f, new Vector2(30, 30)).SetEase(Ease.Linear).OnComplete(() =>
							{
								BlackMask.DOFade(1f, 1f).SetEase(Ease.Linear).OnComplete(() =>
								{
									Window_Result.Fail(30);
									if (!GameDataManager.GetSetttingData("CollectM9BadElevator", false))
									{
										GameDataManager.SaveSetting("CollectM9BadElevator", "1");
									}

									if (!GameDataManager.GetCollectData("CollectM21Fail2", false))
									{
										GameDataManager.SaveCollect("CollectM21Fail2", "1");
										GameDataManager.IsAddCollect("CollectM20");
									}
								});
							});
						});
					}
				});
			}));
		}
		else if (operationName == "M9WrongLine")
		{
			// Same fall as M9BadElevator but with a stronger shake of (80, 50); it ends with the
			// same result window and collection flags.
			Man.CatRun(new Vector2(200, -80), 1f, (() =>
			{
				ManTired.SetActive(false);
				ManAnim.SetActive(false);
				ManInElevator.SetActive(true);
				CoroutineManager.Instance.DelayStart(0.5f, () =>
				{
					DoorLeft.enabled = true;
					DoorRight.enabled = true;
					if (Index == 1)
					{
						Index++;
						m_ContentTrans[1].DOAnchorPosY(m_ItemSpace * (Index - 1), 0.5f).OnComplete(() =>
						{
							Sequence fall = DOTween.Sequence();
							for (int i = Index; i > 0; i--)
							{
								fall.Append(m_ContentTrans[1].DOAnchorPosY(m_ItemSpace * (i - 1), 0.2f).SetEase(Ease.Linear));
							}

							CoroutineManager.Instance.DelayStart((Index - 1) * 0.2f, () =>
							{
								SoundManager.Instance.PlayEffect(SoundName.effect_Impact);
								SoundManager.Instance.PlayEffect(SoundName.effect_ManDrop);
								Panel.DOShakePosition(1.5f, new Vector2(80, 50)).SetEase(Ease.Linear).OnComplete(() =>
								{
									BlackMask.DOFade(1f, 1f).SetEase(Ease.Linear).OnComplete(() =>
									{
										Window_Result.Fail(30);
										if (!GameDataManager.GetSetttingData("CollectM9BadElevator", false))
										{
											GameDataManager.SaveSetting("CollectM9BadElevator", "1");
										}

										if (!GameDataManager.GetCollectData("CollectM21Fail2", false))
										{
											GameDataManager.SaveCollect("CollectM21Fail2", "1");
											GameDataManager.IsAddCollect("CollectM20");
										}
									});
								});
							});
						});
					}
					else
					{
						Sequence fall = DOTween.Sequence();
						for (int i = Index; i > 0; i--)
						{
							fall.Append(m_ContentTrans[1].DOAnchorPosY(m_ItemSpace * (i - 1), 0.2f));
						}

						CoroutineManager.Instance.DelayStart(Index * 0.2f, () =>
						{
							SoundManager.Instance.PlayEffect(SoundName.effect_Impact);
							SoundManager.Instance.PlayEffect(SoundName.effect_ManDrop);
							Panel.DOShakePosition(1.5f, new Vector2(80, 50)).SetEase(Ease.Linear).OnComplete(() =>
							{
								BlackMask.DOFade(1f, 1f).SetEase(Ease.Linear).OnComplete(() =>
								{
									Window_Result.Fail(30);
									if (!GameDataManager.GetSetttingData("CollectM9BadElevator", false))
									{
										GameDataManager.SaveSetting("CollectM9BadElevator", "1");
									}

									if (!GameDataManager.GetCollectData("CollectM21Fail2", false))
									{
										GameDataManager.SaveCollect("CollectM21Fail2", "1");
										GameDataManager.IsAddCollect("CollectM20");
									}
								});
							});
						});
					}
				});
			}));
		}
	}


	/// <summary>
	/// Reached from floor 12 in JudgeFloor or from the floor-12 fire door; input stays blocked and
	/// the success window opens after 1.5 seconds.
	/// </summary>
	public override void Succ()
	{
		base.Succ();
		UIRoot.Instance.m_LoadingBg.raycastTarget = true;
		CoroutineManager.Instance.DelayStart(1.5f, () =>
		{
			Window_Result.Succ();
		});
	}
}
