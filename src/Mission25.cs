/*
 * Runs a timed scene where both cars must be moved away with BagM6Item3 within thirty seconds of
 * the intro hint ending. Btn_Car counts departed cars in CarAway and calls Succ when the second
 * drive finishes; Succ sets IsSucc and drives the man off before the success result. Every other
 * route ends in DoFail: the pointer timer running out, BagM6Item3 used on the man, a third tap on
 * the man without it, or any tap on a plant. DoFail pauses the timer and scene tweens, and skips
 * its fail handling after success so a late timeout cannot override a win.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Mission25 : MissionBase
{
    public RectTransform MissionPanel;
    public GameObject Man;
    public Animator Panel;
    /// <summary>
    /// Counts taps on the man without BagM6Item3; the third and any later tap triggers the honk
    /// fail.
    /// </summary>
    int FailIndex = 0;
    public GameObject[] FailAnim;
    public Image CarLight;
    public Image[] FailPic;
    public GameObject Plant1;
    public GameObject Plant2;
    public M6AnimControl M6AnimIndex;
    public RectTransform[] CarWheels;
    public Image Chat;
    public Image Chat1;
    public Image Chat2;
    public RectTransform Pointer1;
    public RectTransform Pointer2;
    public RectTransform Car1;
    public RectTransform Car2;
    /// <summary>
    /// Number of cars whose drive has finished; reaching 2 completes the mission.
    /// </summary>
    int CarAway = 0;
    void Start()
    {
        UIRoot.Instance.m_LoadingBg.raycastTarget = true;
        Chat1.DOFade(1, 1).SetLoops(2, LoopType.Yoyo);
        Chat2.DOFade(1, 1).SetLoops(2, LoopType.Yoyo);
        Chat.DOFade(1, 1).SetLoops(2, LoopType.Yoyo).OnComplete(() => 
        {
            UIRoot.Instance.m_LoadingBg.raycastTarget = false;
            // Both pointers make one full turn over 30 seconds; Pointer2's completion is the time
            // limit and fires the timeout fail.
            Pointer1.DORotate(new Vector3(0, 0, -360), 30, RotateMode.FastBeyond360).SetEase(Ease.Linear);
            Pointer2.DORotate(new Vector3(0, 0, -360), 30, RotateMode.FastBeyond360).SetEase(Ease.Linear).OnComplete(()=> {
                DoFail("M6TimeOut");
            });
        });
        for(int i = 0; i < CarWheels.Length; i++)
        {
            // Each wheel turns 3 degrees every 0.1 s, repeating forever with Incremental loops,
            // which is 30 degrees per second or one turn every 12 seconds.
            CarWheels[i].DOLocalRotate(new Vector3(0, 0, -3), 0.1f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Incremental);
        }
    }
    public void Btn_Car(int CarIndex)
    {
        Window_Bag Bag = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);
        // Only indexes 1 and 2 have a branch; any other value, or a tap without BagM6Item3
        // selected, does nothing.
        if(CarIndex == 1)
        {
            if (Bag.IsSelect("BagM6Item3"))
            {
                Bag.DeleteItem("BagM6Item3");
                SoundManager.Instance.PlayEffect(SoundName.effect_CarStart);
                Car1.DOAnchorPos(new Vector2(630, -234), 1.5f).OnComplete(()=> {
                    Car1.gameObject.SetActive(false);
                    // The count and the car flag change only after the 1.5 s drive ends, so Succ
                    // is reached when the second completed drive raises the count to 2.
                    CarAway++;
                    GameDataManager.SetOperation("M9Car1Go");
                    if (CarAway > 1)
                    {
                        Succ();
                    }
                });
            }
        }
        else if(CarIndex == 2)
        {
            if (Bag.IsSelect("BagM6Item3"))
            {
                Bag.DeleteItem("BagM6Item3");
                SoundManager.Instance.PlayEffect(SoundName.effect_CarStart);
                Car2.DOAnchorPos(new Vector2(600, -165), 1.5f).OnComplete(()=> {
                    Car2.gameObject.SetActive(false);
                    CarAway++;
                    GameDataManager.SetOperation("M9Car2Go");
                    if (CarAway > 1)
                    {
                        Succ();
                    }
                });
            }
        }
    }
    public void Btn_Man()
    {
        Window_Bag Bag = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);
        if (Bag.IsSelect("BagM6Item3"))
        {
            Bag.DeleteItem("BagM6Item3");
            DoFail("M6BatteryCarSpeedLimit");
        }
        else
        {
            // Each hint fade is completed before being restarted, so repeated taps replay it from
            // its end state instead of stacking fades.
            Chat.DOComplete();
            Chat1.DOComplete();
            Chat2.DOComplete();
            Chat1.DOFade(1, 1).SetLoops(2, LoopType.Yoyo);
            Chat2.DOFade(1, 1).SetLoops(2, LoopType.Yoyo);
            Chat.DOFade(1, 1).SetLoops(2, LoopType.Yoyo);
            SoundManager.Instance.PlayEffect(SoundName.effect_MotorHonk);
            CarLight.DOComplete();
            // The car light flashes to full alpha over 0.3 s and back.
            CarLight.DOFade(1, 0.3f).SetLoops(2, LoopType.Yoyo);
            FailIndex++;
            if(FailIndex >= 3)
            {
                DoFail("M6Honk");
            }
        }
    }
    /// <summary>
    /// Which plant was tapped; DoFail reads it to pick the plant animation, and only 1 and 2 have
    /// one.
    /// </summary>
    int plant = 1;
    public void Btn_Plant(int index)
    {
        plant = index;
        DoFail("M6Plant");
    }
    /// <summary>
    /// Set by Succ; once true, DoFail returns right after the base call, so a timeout or fail tap
    /// during the success drive shows nothing.
    /// </summary>
    bool IsSucc = false;
    public override void DoFail(string operationName)
    {
        base.DoFail(operationName);
        if (IsSucc)
        {
            return;
        }
        // Input stays blocked from here; no fail branch releases it.
        UIRoot.Instance.m_LoadingBg.raycastTarget = true;
        Panel.StartPlayback();
        // Pausing Pointer2 stops the timer from completing and firing a second, timeout fail on
        // top of this one; the cars and wheels are paused as well.
        Pointer1.DOPause();
        Pointer2.DOPause();
        Car1.DOPause();
        Car2.DOPause();
        for (int i = 0; i < CarWheels.Length; i++)
        {
            CarWheels[i].DOPause();
        }
        if (operationName == "M6Honk")
        {
            SoundManager.Instance.PlayEffect(SoundName.effect_bigmom);
            SoundManager.Instance.PlayEffect(SoundName.effect_ManSurprise);
            Man.gameObject.SetActive(false);
            FailAnim[0].SetActive(true);
            FailAnim[3].SetActive(true);
            CoroutineManager.Instance.DelayStart(1, () =>
            {
                Window_Result.Fail(20);
                // Each fail reason has its own setting and collect flag, saved only when absent,
                // so CollectM8 is added once per reason.
                if (!GameDataManager.GetSetttingData("CollectM6Honk"))
                {
                    GameDataManager.SaveSetting("CollectM6Honk", "1");
                }
                if (!GameDataManager.GetCollectData("CollectM9Fail1"))
                {
                    GameDataManager.SaveCollect("CollectM9Fail1", "1");
                    GameDataManager.IsAddCollect("CollectM8");
                }
            });
            
        }
        else if (operationName == "M6Plant")
        {
            // Both plant branches slide the plant to (187, -170) over one second, then show four
            // fail pictures: 1 to 4 for plant 1, and 3 to 6 for plant 2.
            if(plant == 1)
            {
                Plant1.GetComponent<RectTransform>().DOAnchorPos(new Vector2(187, -170), 1f).OnComplete(() => {
                    SoundManager.Instance.PlayEffect(SoundName.effect_PlantBreak);
                    SoundManager.Instance.PlayEffect(SoundName.effect_ManSurprise);
                    Plant1.GetComponent<Image>().InVisiable();
                    Man.gameObject.SetActive(false);
                    FailAnim[0].SetActive(true);
                    FailPic[1].Visiable();
                    FailPic[2].Visiable();
                    FailPic[3].Visiable();
                    FailPic[4].Visiable();
                });
                // The result delay starts together with the slide, not after it, so result 21
                // opens 1.5 s after the plant lands.
                CoroutineManager.Instance.DelayStart(2.5f, () =>
                {
                    Window_Result.Fail(21);
                    if (!GameDataManager.GetSetttingData("CollectM6Plant"))
                    {
                        GameDataManager.SaveSetting("CollectM6Plant", "1");
                    }
                    if (!GameDataManager.GetCollectData("CollectM9Fail2"))
                    {
                        GameDataManager.SaveCollect("CollectM9Fail2", "1");
                        GameDataManager.IsAddCollect("CollectM8");
                    }
                });
                
            }
            if (plant == 2)
            {
                Plant2.GetComponent<RectTransform>().DOAnchorPos(new Vector2(187, -170), 1f).OnComplete(() =>
                {
                    SoundManager.Instance.PlayEffect(SoundName.effect_PlantBreak);
                    SoundManager.Instance.PlayEffect(SoundName.effect_ManSurprise);
                    Plant2.GetComponent<Image>().InVisiable();
                    Man.gameObject.SetActive(false);
                    FailAnim[0].SetActive(true);
                    FailPic[3].Visiable();
                    FailPic[4].Visiable();
                    FailPic[5].Visiable();
                    FailPic[6].Visiable();
                });
                CoroutineManager.Instance.DelayStart(2.5f, () =>
                {
                    Window_Result.Fail(21);
                    if (!GameDataManager.GetSetttingData("CollectM6Plant"))
                    {
                        GameDataManager.SaveSetting("CollectM6Plant", "1");
                    }
                    if (!GameDataManager.GetCollectData("CollectM9Fail2"))
                    {
                        GameDataManager.SaveCollect("CollectM9Fail2", "1");
                        GameDataManager.IsAddCollect("CollectM8");
                    }
                });
            }
        }
        else if(operationName == "M6TimeOut")
        {
            // The timeout has no fail animation and opens result 25 at once.
            SoundManager.Instance.PlayEffect(SoundName.effect_ManDisappoint);
            Window_Result.Fail(25);
            if (!GameDataManager.GetSetttingData("CollectM6TimeOut"))
            {
                GameDataManager.SaveSetting("CollectM6TimeOut", "1");
            }
            if (!GameDataManager.GetCollectData("CollectM9Fail3"))
            {
                GameDataManager.SaveCollect("CollectM9Fail3", "1");
                GameDataManager.IsAddCollect("CollectM8");
            }
        }
        else if (operationName == "M6BatteryCarSpeedLimit")
        {
            SoundManager.Instance.PlayEffect(SoundName.effect_Impact);
            SoundManager.Instance.PlayEffect(SoundName.effect_ManSurprise);
            Man.gameObject.SetActive(false);
            // This fail alone uses FailAnim[2] and opens result 22 a second later; the honk and
            // plant fails share FailAnim[0].
            FailAnim[2].SetActive(true);
            CoroutineManager.Instance.DelayStart(1, () =>
            {
                Window_Result.Fail(22);
                if (!GameDataManager.GetSetttingData("CollectM6BatteryCarSpeedLimit"))
                {
                    GameDataManager.SaveSetting("CollectM6BatteryCarSpeedLimit", "1");
                }
                if (!GameDataManager.GetCollectData("CollectM9Fail4"))
                {
                    GameDataManager.SaveCollect("CollectM9Fail4", "1");
                    GameDataManager.IsAddCollect("CollectM8");
                }
            });
            
        }
    }
    public override void Succ()
    {
        base.Succ();
        IsSucc = true;
        // Input is blocked for the three-second drive of the man to (530, -183), after which the
        // success result opens.
        UIRoot.Instance.m_LoadingBg.raycastTarget = true;
        SoundManager.Instance.PlayEffect(SoundName.effect_Motor);
        Man.GetComponent<RectTransform>().DOAnchorPos(new Vector2(530,-183), 3).OnComplete(()=> {
            Window_Result.Succ();
        });
    }
}
