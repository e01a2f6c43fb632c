/*
 * Runs a scene where the man must get past a dog, using bag items selected in Window_Bag on the
 * dog and on two cave holes, then pressing a go button. Using BagM12Item1 on the dog records the
 * SetBagM12Item1 operation, which Btn_Go checks. With the flag set, the man runs off and Succ is
 * called; without it, the dog barks and the mission fails. Clicking the flowers three times, going
 * too early, or using BagM12Item4 on the dog each leads through DoFail to a scripted failure
 * sequence and Window_Result.Fail, with collection keys saved once.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class Mission12 : MissionBase {
    public GameObject Man;
    public GameObject ManAfraid;
    public GameObject ManThrow;
    public RectTransform ManThrowLeg;
    public RectTransform ManThrowBall;
    Cat ManRun;
    Image ManImage;
    /// <summary>
    /// Counts flower clicks across the whole scene; it is never reset.
    /// </summary>
    int FlowerNumber;
    /// <summary>
    /// Btn_Go hides this button on its first press, so the go outcome is decided only once.
    /// </summary>
    public Image BtnGo;

    public GameObject BigMom;

    public Image Dog;
    public Image DogEat;
    public GameObject DogBarks;
    public Image DogBone;
    public GameObject DogChase;

    public GameObject MouseChase;

    /// <summary>
    /// BtnMouse1 and BtnMouse2 mark the hole the mouse is in. Btn_CaveMouth keeps exactly one of
    /// them visible and clickable.
    /// </summary>
    public Image BtnMouse1;
    public Image BtnMouse2;
    public Image MouseDizzy1;
    public Image MouseDizzy2;

    /// <summary>
    /// Only one of these targets is clickable after a miss: the one at the hole that was just hit.
    /// </summary>
    public Image PutBaseBall1;
    public Image PutBaseBall2;
    // Use this for initialization
    void Start() {
        ManRun = Man.GetComponent<Cat>();
        ManImage = Man.GetComponent<Image>();
        // Pixels of the man with alpha below 0.1 do not take clicks.
        ManImage.alphaHitTestMinimumThreshold = 0.1f;
    }
    /// <summary>
    /// The third click (FlowerNumber 3 &gt; 2) fails the mission. The first two clicks have no
    /// effect.
    /// </summary>
    public void Btn_Flower() {
        FlowerNumber++;
        if (FlowerNumber > 2) {
            DoFail("M12Flower");
        }
    }
    /// <summary>
    /// Handles hitting a hole with BagM12Item3 selected; any other selection, or any index other
    /// than 1 or 2, does nothing. If SetBagM12Item4 is recorded, the item is used up and the mouse
    /// at that hole is stunned. Otherwise the mouse moves to the other hole and the item is kept.
    /// </summary>
    public void Btn_CaveMouth(int index) {
        Window_Bag Bag=WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);
        if (index==1) {
            if (Bag.IsSelect("BagM12Item3")) {
                if (GameDataManager.GetOperation("SetBagM12Item4")) {
                    SoundManager.Instance.PlayEffect(SoundName.effect_BeatMouse);
                    Bag.DeleteItem("BagM12Item3");
                    MouseDizzy1.Visiable();
                    MouseDizzy1.raycastTarget = true;

                    BtnMouse1.InVisiable();
                    BtnMouse1.raycastTarget = false;
                } else{
                    SoundManager.Instance.PlayEffect(SoundName.effect_MouseMove);
                    BtnMouse1.InVisiable();
                    BtnMouse1.raycastTarget = false;

                    BtnMouse2.Visiable();
                    BtnMouse2.raycastTarget = true;

                    Debug.Log("棒子打1");
                    PutBaseBall1.raycastTarget = true;
                    PutBaseBall2.raycastTarget = false;
                }
            }
        } else if(index == 2) {
            if (Bag.IsSelect("BagM12Item3")) {
                if (GameDataManager.GetOperation("SetBagM12Item4")) {
                    SoundManager.Instance.PlayEffect(SoundName.effect_BeatMouse);
                    Bag.DeleteItem("BagM12Item3");

                    MouseDizzy2.Visiable();
                    MouseDizzy2.raycastTarget = true;

                    BtnMouse2.InVisiable();
                    BtnMouse2.raycastTarget = false;
                } else {
                    SoundManager.Instance.PlayEffect(SoundName.effect_MouseMove);
                    BtnMouse1.Visiable();
                    BtnMouse1.raycastTarget = true;

                    BtnMouse2.InVisiable();
                    BtnMouse2.raycastTarget = false;

                    Debug.Log("棒子打2");
                    PutBaseBall1.raycastTarget = false;
                    PutBaseBall2.raycastTarget = true;
                }

            }
        }
    }

    /// <summary>
    /// CatRun moves the man toward (460, -30) over 2.5 s and calls Succ from its callback. Without
    /// the SetBagM12Item1 flag, the dog barks instead.
    /// </summary>
    public void Btn_Go() {
        BtnGo.InVisiable();
        if (GameDataManager.GetOperation("SetBagM12Item1")) {
            ManRun.CatRun(new Vector2(460, -30), 2.5f, delegate () {
                Succ();
            });
        } else {
            DoFail("M12DogBarks");
        }
    }

    /// <summary>
    /// Each selected item leads to a different outcome; with none of the three selected, the click
    /// does nothing.
    /// </summary>
    public void Btn_Dog() {
        Window_Bag Bag=WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);
        if (Bag.IsSelect("BagM12Item1")) {
            SoundManager.Instance.PlayEffect(SoundName.effect_dogcry);
            Bag.DeleteItem("BagM12Item1");
            GameDataManager.SetOperation("SetBagM12Item1");
            // Input stays blocked for the 1.5 s chase tweens; the delayed callback then unblocks
            // it and hides both chasers.
            UIRoot.Instance.m_LoadingBg.raycastTarget = true;
            Dog.enabled = false;
            DogChase.SetActive(true);
            MouseChase.SetActive(true);

            DogChase.GetComponent<RectTransform>().DOAnchorPos(new Vector2(470, -150), 1.5f);
            MouseChase.GetComponent<RectTransform>().DOAnchorPos(new Vector2(660, -195), 1.5f);
            CoroutineManager.Instance.DelayStart(1.5f, delegate () {
                UIRoot.Instance.m_LoadingBg.raycastTarget = false;
                DogChase.SetActive(false);
                MouseChase.SetActive(false);
            });
        } else if (Bag.IsSelect("BagM12Item3")) {
            Bag.DeleteItem("BagM12Item3");
            Bag.UnSelect();
            Dog.InVisiable();
            DogEat.Visiable();
            DogBone.Visiable();
        } else if (Bag.IsSelect("BagM12Item4")) {  //骨头和棒子
            Bag.DeleteItem("BagM12Item4");
            DoFail("M12DogBaseball");
        }
    }
    /// <summary>
    /// Blocks input for every failure and then plays the sequence for the named case. M12DogBarks
    /// and M12DogBaseball both open result 16 but save different collection keys.
    /// </summary>
    public override void DoFail(string operationName) {
        base.DoFail(operationName);
        UIRoot.Instance.m_LoadingBg.raycastTarget = true;
        if (operationName == "M12Flower") {
            SoundManager.Instance.PlayEffect(SoundName.effect_bigmom);
            BigMom.SetActive(true);
            CoroutineManager.Instance.DelayStart(1, delegate () {
                Window_Result.Fail(17);
                if (!GameDataManager.GetSetttingData("CollectM12Flower", false)) {
                    GameDataManager.SaveSetting("CollectM12Flower", "1");
                }
                // The collection key is saved and IsAddCollect runs only the first time.
                if (!GameDataManager.GetCollectData("CollectM23Fail1", false)) {
                    GameDataManager.SaveCollect("CollectM23Fail1", "1");
                    GameDataManager.IsAddCollect("CollectM22");
                }
            });
        } else if (operationName == "M12DogBarks") {
            SoundManager.Instance.PlayEffect(SoundName.effect_ManCry);
            SoundManager.Instance.PlayEffect(SoundName.effect_dogcry);
            Dog.InVisiable();
            DogEat.InVisiable();
            DogBone.InVisiable();
            DogBarks.SetActive(true);
            Man.SetActive(false);
            ManAfraid.SetActive(true);
            CoroutineManager.Instance.DelayStart(1, delegate () {
                Window_Result.Fail(16);
                if (!GameDataManager.GetSetttingData("CollectM12DogBarks", false)) {
                    GameDataManager.SaveSetting("CollectM12DogBarks", "1");
                }
                if (!GameDataManager.GetCollectData("CollectM23Fail2", false)) {
                    GameDataManager.SaveCollect("CollectM23Fail2", "1");
                    GameDataManager.IsAddCollect("CollectM22");
                }
            });
        } else if (operationName == "M12DogBaseball") {
            // Timing: the leg swings for 0.5 s, then the ball flies and spins for 1 s (ending at
            // 1.5 s). At 2 s the barking dog and the afraid man appear, and at 4 s the result
            // opens.
            Man.SetActive(false);
            ManThrow.SetActive(true);
            ManThrowLeg.DOLocalRotate(new Vector3(0, 0, 16), 0.5f, RotateMode.FastBeyond360).SetEase(Ease.Linear).OnComplete(delegate (){
                ManThrowBall.DOLocalMove(new Vector2(550, -130), 1f);
                ManThrowBall.DOLocalRotate(new Vector3(0, 0, -359), 1,RotateMode.FastBeyond360);
            });
            CoroutineManager.Instance.DelayStart(2, delegate () {
                SoundManager.Instance.PlayEffect(SoundName.effect_dogcry);
                ManThrow.SetActive(false);
                Dog.InVisiable();
                DogEat.InVisiable();
                DogBone.InVisiable();
                DogBarks.SetActive(true);
                ManAfraid.SetActive(true);
            });
            CoroutineManager.Instance.DelayStart(4, delegate () {
                Window_Result.Fail(16);
                if (!GameDataManager.GetSetttingData("CollectM12DogBaseball", false)) {
                    GameDataManager.SaveSetting("CollectM12DogBaseball", "1");
                }
                if (!GameDataManager.GetCollectData("CollectM23Fail3", false)) {
                    GameDataManager.SaveCollect("CollectM23Fail3", "1");
                    GameDataManager.IsAddCollect("CollectM22");
                }
            });
        }
    }
    /// <summary>
    /// Unlike Mission11, the success result opens at once, with no delay and no input block.
    /// </summary>
    public override void Succ() {
        base.Succ();
        Window_Result.Succ();
    }
}
