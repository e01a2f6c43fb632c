/*
 * Runs a timed scene in which the player picks bag items and clicks scene objects, ending in
 * either success or one of six named failures. Start blocks input while three chat images fade in
 * and out, then turns two pointers for 30 seconds; if they finish, the scene fails with M6TimeOut.
 * The click handlers ask Window_Bag which item is selected, consume it, and either start the
 * spider-man sequence or call DoFail with an operation name. DoFail freezes the timer and wheels,
 * plays the matching animation, then opens Window_Result with a fail code and saves collection
 * flags. isSucc makes DoFail stop right after its base call once success has begun.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class Mission6 : MissionBase {

	//任务无法完成时Panel
	public RectTransform MissionPanel;
	//点击人暂时隐藏
	public GameObject Man;
	//动画播放器
	public Animator Panel;

	/// <summary>
	/// Counts clicks on the man made with no usable item selected; Btn_Man fails with M6Honk on the
	/// third such click and on every click after it.
	/// </summary>
	private int FailIndex = 0;
	//动画
	public GameObject[] FailAnim;

	public Image CarLight;

	//点击玩家图片效果
	public Image[] FailPic;

	//点击盆栽
	public GameObject Plant1;
	public GameObject Plant2;

	//汽车尾气
	public Image[] CarExhaust;

	//使用氮气可能出现的情况
	public M6AnimControl M6AnimIndex;

	//蜘蛛人动画
	public GameObject[] SpiderMan;
	//蜘蛛人图片
	public Image[] SpiderManImage;
	//人掉落
	public RectTransform[] SpiderManDrop;
	//蜘蛛网
	public RectTransform[] SpiderFly;
	//汽车车轮
	public RectTransform[] CarWheels;

	/// <summary>
	/// These three images fade in and back out together, both at start and on each empty click of
	/// the man.
	/// </summary>
	public Image Chat;
	public Image Chat1;
	public Image Chat2;

	/// <summary>
	/// Both pointers turn once over 30 seconds, and Pointer2's completion is the time limit, so
	/// pausing the pointers also stops the timeout.
	/// </summary>
	public RectTransform Pointer1;
	public RectTransform Pointer2;

	public RectTransform Car1;
	public RectTransform Car2;

	//使用氮气的GameObject
	public Image[] BagItemNitrogen;

	/// <summary>
	/// Set to catch raycasts once the man has been found.
	/// </summary>
	public Image AllBtnMask;

	//目标位置
	public RectTransform TargerPos;

	//使用蜘蛛网成功
	private bool isSucc = false;
	//点击的车辆 1为身后车辆 2为眼前车辆
	private int WhichCar = 0;
	//点击的盆栽
	private int plant = 0;

	void Start() {
		// Blocks input while the intro plays. With two Yoyo loops each fade goes from 1 s up to
		// full alpha and 1 s back, so OnComplete fires after about 2 s and unblocks input.
		UIRoot.Instance.m_LoadingBg.raycastTarget = true;
		Chat1.DOFade(1, 1f).SetLoops(2, LoopType.Yoyo);
		Chat2.DOFade(1, 1f).SetLoops(2, LoopType.Yoyo);
		Chat.DOFade(1, 1f).SetLoops(2, LoopType.Yoyo).OnComplete(() => {
			UIRoot.Instance.m_LoadingBg.raycastTarget = false;

			// FastBeyond360 with -360 gives a full clockwise turn; without it the target would
			// equal the start and nothing would turn. Linear ease keeps the timer steady.
			Pointer1.DORotate(new Vector3(0, 0, -360), 30, RotateMode.FastBeyond360).SetEase(Ease.Linear);
			Pointer2.DORotate(new Vector3(0, 0, -360), 30, RotateMode.FastBeyond360).SetEase(Ease.Linear).OnComplete(() => {
				DoFail("M6TimeOut");
			});

		});

		//播放车轮旋转
		for (int i = 0; i < CarWheels.Length; i++) {
			// Each Incremental loop adds another -3 degrees every 0.1 s, so the wheels spin
			// forever at 30 degrees a second until Btn_Man or DoFail pauses them.
			CarWheels[i].DOLocalRotate(new Vector3(0, 0, -3), 0.1f, RotateMode.Fast).SetLoops(-1, LoopType.Incremental);
		}
	}

	//点击身后和眼前的两辆车(车辆CarIndex 1表示身后的车 2表示眼前的车)
	public void Btn_Car(int CarIndex) {
		// Both branches act only when BagM6Item3 is selected, and a click with any other item does
		// nothing. WhichCar is set before DoFail because DoFail reads it to pick the car that
		// drives away.
		Window_Bag windowBag = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);

		if (CarIndex == 1) {
			if (windowBag.IsSelect("BagM6Item3")) {
				WhichCar = CarIndex;
				CarExhaust[0].Visiable();
				windowBag.DeleteItem("BagM6Item3");
				//0号失败(速度限制)
				DoFail("M6CarSpeedLimit");
			}
		} else if (CarIndex == 2) {
			if (windowBag.IsSelect("BagM6Item3")) {
				WhichCar = CarIndex;
				CarExhaust[1].Visiable();
				windowBag.DeleteItem("BagM6Item3");
				//0号失败(速度限制)
				DoFail("M6CarSpeedLimit");
			}
		}

	}

	//点击蜘蛛人
	public void Btn_SpriderMan() {
		Window_Bag windowBag = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);
		// The click does nothing unless BagM6Item3 is selected.
		if (windowBag.IsSelect("BagM6Item3")) {
			isSucc = true;
			UIRoot.Instance.m_LoadingBg.raycastTarget = true;
			windowBag.DeleteItem("BagM6Item3");
			// Pausing the rotation keeps its OnComplete from running, so the fall animation and
			// the M6SpriderManDrop failure never start.
			for (int i = 0; i < SpiderMan.Length; i++) {
				SpiderMan[i].GetComponent<RectTransform>().DOPause();
				SpiderMan[i].GetComponent<Image>().InVisiable();
				SpiderManImage[i].enabled = false;
			}
			// Only the spider man that Btn_Man activated passes this check, so one web flies to
			// TargerPos's world position over 1 s.
			for (int i = 0; i < SpiderMan.Length; i++) {
				if (SpiderMan[i].activeInHierarchy) {
					//发射蜘蛛网效果音效
					SoundManager.Instance.PlayEffect(SoundName.effect_FlyFire);
					SpiderFly[i].gameObject.SetActive(true);
					//播放发射蜘蛛网动画
					SpiderFly[i].DOMove(TargerPos.position, 1);
				}
			}
			// Succ runs 2 s later, after the 1 s web flight has ended; the loading background
			// stays blocking until then.
			CoroutineManager.Instance.DelayStart(2, () => {
				Succ();
			});
		}
	}

	//点击人
	public void Btn_Man() {
		Window_Bag windowBag = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);
		// The outcome depends on the selected item: BagM6Item2 finds the man and starts a spider
		// man, BagM6Item3 causes the battery failure, and anything else counts as a honk.
		if (windowBag.IsSelect("BagM6Item2")) {
			//播放放大镜找人声音
			SoundManager.Instance.PlayEffect(SoundName.effect_ManSucces);
			windowBag.DeleteItem("BagM6Item2");
			// Records that this item has been used, then freezes the timer and wheels and turns
			// off the nitrogen items and plants as click targets.
			GameDataManager.SetOperation("SetBagM6Item2");
			Panel.StartPlayback();
			Man.gameObject.SetActive(false);
			Pointer1.DOPause();
			Pointer2.DOPause();
			BagItemNitrogen[0].raycastTarget = false;
			BagItemNitrogen[1].raycastTarget = false;
			AllBtnMask.raycastTarget = true;
			Plant1.GetComponent<Image>().raycastTarget = false;
			Plant2.GetComponent<Image>().raycastTarget = false;

			//暂停车轮旋转动画
			for (int i = 0; i < CarWheels.Length; i++) {
				CarWheels[i].DOPause();
			}
			// SpiderManIndex 1 to 4 selects SpiderMan[index - 1], and the four branches differ
			// only in that index. Any other value shows nobody. The 5 s turn to 50 degrees is the
			// window for Btn_SpriderMan; if it completes, the man falls and the scene fails.
			if (M6AnimIndex.SpiderManIndex == 1) {
				SpiderMan[0].SetActive(true);
				//播放出人动画
				SpiderMan[0].GetComponent<RectTransform>().DORotate(new Vector3(0, 0, 50), 5, RotateMode.Fast).SetEase(Ease.Linear).OnComplete(() => {
					//播放人掉落动画
					SpiderMan[0].GetComponent<RectTransform>().DOPause();
					SpiderMan[0].GetComponent<Image>().InVisiable();
					SpiderManImage[0].enabled = false;
					UIRoot.Instance.m_LoadingBg.raycastTarget = true;
					SpiderManDrop[0].gameObject.SetActive(true);
					SpiderManDrop[0].GetComponent<Image>().Visiable();
					SoundManager.Instance.PlayEffect(SoundName.effect_ManDrop);
					// The faller moves to local (-300, -600) over 1.5 s, and the fail is raised
					// only after it lands.
					SpiderManDrop[0].DOLocalMove(new Vector3(-300, -600), 1.5f).OnComplete(() => {
						DoFail("M6SpriderManDrop");
					});
				});
			} else if (M6AnimIndex.SpiderManIndex == 2) {
				SpiderMan[1].SetActive(true);
				//播放出人动画
				SpiderMan[1].GetComponent<RectTransform>().DORotate(new Vector3(0, 0, 50), 5, RotateMode.Fast).SetEase(Ease.Linear).OnComplete(() => {
					//播放人掉落动画
					SpiderMan[1].GetComponent<RectTransform>().DOPause();
					SpiderMan[1].GetComponent<Image>().InVisiable();
					SpiderManImage[1].enabled = false;
					UIRoot.Instance.m_LoadingBg.raycastTarget = true;
					SpiderManDrop[1].gameObject.SetActive(true);
					SpiderManDrop[1].GetComponent<Image>().Visiable();
					SoundManager.Instance.PlayEffect(SoundName.effect_ManDrop);
					SpiderManDrop[1].DOLocalMove(new Vector3(-300, -600), 1.5f).OnComplete(() => {
						DoFail("M6SpriderManDrop");
					});
				});
			} else if (M6AnimIndex.SpiderManIndex == 3) {
				SpiderMan[2].SetActive(true);
				//播放出人动画
				SpiderMan[2].GetComponent<RectTransform>().DORotate(new Vector3(0, 0, 50), 5, RotateMode.Fast).SetEase(Ease.Linear).OnComplete(() => {
					//播放人掉落动画
					SpiderMan[2].GetComponent<RectTransform>().DOPause();
					SpiderMan[2].GetComponent<Image>().InVisiable();
					SpiderManImage[2].enabled = false;
					UIRoot.Instance.m_LoadingBg.raycastTarget = true;
					SpiderManDrop[2].gameObject.SetActive(true);
					SpiderManDrop[2].GetComponent<Image>().Visiable();
					SoundManager.Instance.PlayEffect(SoundName.effect_ManDrop);
					SpiderManDrop[2].DOLocalMove(new Vector3(-300, -600), 1.5f).OnComplete(() => {
						DoFail("M6SpriderManDrop");
					});
				});
			} else if (M6AnimIndex.SpiderManIndex == 4) {
				SpiderMan[3].SetActive(true);
				//播放出人动画
				SpiderMan[3].GetComponent<RectTransform>().DORotate(new Vector3(0, 0, 50), 5, RotateMode.Fast).SetEase(Ease.Linear).OnComplete(() => {
					//播放人掉落动画
					SpiderMan[3].GetComponent<RectTransform>().DOPause();
					SpiderMan[3].GetComponent<Image>().InVisiable();
					SpiderManImage[3].enabled = false;
					UIRoot.Instance.m_LoadingBg.raycastTarget = true;
					SpiderManDrop[3].gameObject.SetActive(true);
					SpiderManDrop[3].GetComponent<Image>().Visiable();
					SoundManager.Instance.PlayEffect(SoundName.effect_ManDrop);
					SpiderManDrop[3].DOLocalMove(new Vector3(-300, -600), 1.5f).OnComplete(() => {
						DoFail("M6SpriderManDrop");
					});
				});
			}
		} else if (windowBag.IsSelect("BagM6Item3")) {
			windowBag.DeleteItem("BagM6Item3");
			//使用氮气失败
			DoFail("M6BatteryCarSpeedLimit");
		} else {
			// DOComplete jumps the running fades to their end state, which is their starting alpha
			// because of the Yoyo, so the replay always starts from the same alpha.
			Chat.DOComplete();
			Chat1.DOComplete();
			Chat2.DOComplete();
			Chat1.DOFade(1, 1f).SetLoops(2, LoopType.Yoyo);
			Chat2.DOFade(1, 1f).SetLoops(2, LoopType.Yoyo);
			Chat.DOFade(1, 1f).SetLoops(2, LoopType.Yoyo);
			SoundManager.Instance.PlayEffect(SoundName.effect_MotorHonk);
			CarLight.DOComplete();
			CarLight.DOFade(1, 0.3f).SetLoops(2, LoopType.Yoyo);
			FailIndex ++;
			if (FailIndex >= 3) {
				//3号失败(路人炸车)
				DoFail("M6Honk");
			}
		}
	}

	//点击盆栽
	public void Btn_Plant(int index) {
		// Stored before DoFail because DoFail reads plant to pick which plant falls.
		plant = index;
		DoFail("M6Plant");
	}

	public override void DoFail(string operationName) {
		base.DoFail(operationName);
		// The base call still runs after success; only the failure presentation below is skipped.
		if (isSucc) return;
		// Every failure blocks input and stops the timer and wheels before its own animation.
		UIRoot.Instance.m_LoadingBg.raycastTarget = true;
		Panel.StartPlayback();
		Pointer1.DOPause();
		Pointer2.DOPause();
		for (int i = 0; i < CarWheels.Length; i++) {
			CarWheels[i].DOPause();
		}
		if (operationName == "M6Honk") {
			//播放听错误人反应声音
			SoundManager.Instance.PlayEffect(SoundName.effect_bigmom);
			Man.gameObject.SetActive(false);
			FailAnim[0].SetActive(true);
			FailAnim[3].SetActive(true);
			// The result opens 1 s later. The setting flag and the collect flag are each saved
			// only the first time, and CollectM16 is added with the collect flag.
			CoroutineManager.Instance.DelayStart(1.0f, () => {
				Window_Result.Fail(20);
				//收集(路人的反应)
				if (!GameDataManager.GetSetttingData("CollectM6Honk", false)) {
					GameDataManager.SaveSetting("CollectM6Honk", "1");
				}
				//CG
				if (!GameDataManager.GetCollectData("CollectM17Fail1", false)) {
					GameDataManager.SaveCollect("CollectM17Fail1", "1");
					GameDataManager.IsAddCollect("CollectM16");
				}
			});
		} else if (operationName == "M6Plant") {
			if (plant == 1) {
				// The plant slides to (187, -170) over 1 s. The 2.5 s delay below is counted from
				// this call, so the result appears about 1.5 s after the plant lands.
				Plant1.GetComponent<RectTransform>().DOAnchorPos(new Vector2(187, -170), 1).OnComplete(() => {
					//播放植物掉落声音
					SoundManager.Instance.PlayEffect(SoundName.effect_PlantBreak);
					Plant1.GetComponent<Image>().InVisiable();
					Man.gameObject.SetActive(false);
					FailAnim[0].SetActive(true);
					FailPic[1].Visiable();
					FailPic[2].Visiable();
					FailPic[3].Visiable();
					FailPic[4].Visiable();
				});
				CoroutineManager.Instance.DelayStart(2.5f, () => {
					Window_Result.Fail(21);
					//收集(汽车引擎盖)
					if (!GameDataManager.GetSetttingData("CollectM6Plant", false)) {
						GameDataManager.SaveSetting("CollectM6Plant", "1");
					}
					//CG
					if (!GameDataManager.GetCollectData("CollectM17Fail2", false)) {
						GameDataManager.SaveCollect("CollectM17Fail2", "1");
						GameDataManager.IsAddCollect("CollectM16");
					}
				});
			} else if (plant == 2) {
				Plant2.GetComponent<RectTransform>().DOAnchorPos(new Vector2(187, -170), 1).OnComplete(() => {
					//播放植物掉落声音
					SoundManager.Instance.PlayEffect(SoundName.effect_PlantBreak);
					Plant2.GetComponent<Image>().InVisiable();
					Man.gameObject.SetActive(false);
					FailAnim[0].SetActive(true);
					FailPic[3].Visiable();
					FailPic[4].Visiable();
					FailPic[5].Visiable();
					FailPic[6].Visiable();
				});
				CoroutineManager.Instance.DelayStart(2.5f, () => {
					Window_Result.Fail(21);
					//收集(汽车引擎盖)
					if (!GameDataManager.GetSetttingData("CollectM6Plant", false)) {
						GameDataManager.SaveSetting("CollectM6Plant", "1");
					}
					//CG
					if (!GameDataManager.GetCollectData("CollectM17Fail2", false)) {
						GameDataManager.SaveCollect("CollectM17Fail2", "1");
						GameDataManager.IsAddCollect("CollectM16");
					}
				});
			}
		} else if (operationName == "M6TimeOut") {
			// Unlike the other failures, the timeout shows its result at once with no animation,
			// and it also calls IsAddCollect when the setting flag is first saved.
			Window_Result.Fail(25);
			//收集(出租车跑了)
			if (!GameDataManager.GetSetttingData("CollectM6TimeOut", false)) {
				GameDataManager.SaveSetting("CollectM6TimeOut", "1");
				GameDataManager.IsAddCollect("CollectM16");
			}
			//CG
			if (!GameDataManager.GetCollectData("CollectM17Fail3", false)) {
				GameDataManager.SaveCollect("CollectM17Fail3", "1");
				GameDataManager.IsAddCollect("CollectM16");
			}
		} else if (operationName == "M6CarSpeedLimit") {
			Man.gameObject.SetActive(false);
			FailAnim[1].SetActive(true);

			//播放操作成功弹出惊讶表情声音
			SoundManager.Instance.PlayEffect(SoundName.effect_ManSurprise);
			if (WhichCar == 1) {
				//播放汽车启动声音
				SoundManager.Instance.PlayEffect(SoundName.effect_CarStart);
				// The car drives to an off-screen anchor over 1.5 s and is hidden on arrival,
				// before the 2 s result delay ends.
				Car1.DOAnchorPos(new Vector2(630, -234), 1.5f).OnComplete(()=> {
					Car1.gameObject.SetActive(false);
				});
			} else if (WhichCar == 2) {
				//播放汽车启动声音
				SoundManager.Instance.PlayEffect(SoundName.effect_CarStart);
				Car2.DOAnchorPos(new Vector2(600, -165), 1.5f).OnComplete(() => {
					Car2.gameObject.SetActive(false);
				});
			}
			CoroutineManager.Instance.DelayStart(2.0f, () => {
				Window_Result.Fail(23);
				//收集(出租车加速跑了)
				if (!GameDataManager.GetSetttingData("CollectM6CarSpeedLimit", false)) {
					GameDataManager.SaveSetting("CollectM6CarSpeedLimit", "1");
				}
				//CG
				if (!GameDataManager.GetCollectData("CollectM17Fail4", false)) {
					GameDataManager.SaveCollect("CollectM17Fail4", "1");
					GameDataManager.IsAddCollect("CollectM16");
				}
			});
		} else if (operationName == "M6BatteryCarSpeedLimit") {
			//播放爆炸声音
			SoundManager.Instance.PlayEffect(SoundName.effect_Impact);

			//播放人物惊讶声音
			SoundManager.Instance.PlayEffect(SoundName.effect_ManSurprise);
			Man.gameObject.SetActive(false);
			FailAnim[2].SetActive(true);
			CoroutineManager.Instance.DelayStart(1.0f, () => {
				Window_Result.Fail(22);
				//收集(汽车爆炸)
				if (!GameDataManager.GetSetttingData("CollectM6BatteryCarSpeedLimit", false)) {
					GameDataManager.SaveSetting("CollectM6BatteryCarSpeedLimit", "1");
				}
				//CG
				if (!GameDataManager.GetCollectData("CollectM17Fail5", false)) {
					GameDataManager.SaveCollect("CollectM17Fail5", "1");
					GameDataManager.IsAddCollect("CollectM16");
				}
			});
		} else if (operationName == "M6SpriderManDrop") {
			//播放爆炸声音
			SoundManager.Instance.PlayEffect(SoundName.effect_Impact);

			// Shakes the panel for 1.5 s with strength 80 by 50, vibrato 10 and randomness 90,
			// fading out, and opens the result when the shake ends.
			MissionPanel.DOShakePosition(1.5f, new Vector2(80, 50), 10, 90, false, true).SetEase(Ease.Linear).OnComplete(() => {
				Window_Result.Fail(24);
				//收集(人行道上的施工记录板)
				if (!GameDataManager.GetSetttingData("CollectM6SpriderManDrop", false)) {
					GameDataManager.SaveSetting("CollectM6SpriderManDrop", "1");
				}
				//CG
				if (!GameDataManager.GetCollectData("CollectM17Fail6", false)) {
					GameDataManager.SaveCollect("CollectM17Fail6", "1");
					GameDataManager.IsAddCollect("CollectM16");
				}
			});
		}
	}

	/// <summary>
	/// Reached only from Btn_SpriderMan's delayed callback.
	/// </summary>
	public override void Succ() {
		base.Succ();
		Window_Result.Succ();
	}
}
