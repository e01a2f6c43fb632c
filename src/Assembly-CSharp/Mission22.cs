/*
 * Runs a mission scene with a dog near the way forward. Btn_Dog reacts to the selected bag item:
 * BagM12Item4 plays a throw and a dog chase out and back, while BagM12Item3 sets the DogEating
 * operation that Btn_Go checks. Btn_Go leads to success after the man runs off only if DogEating
 * is set; otherwise the dog barks and the mission fails. A third flower click also fails it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Mission22 : MissionBase
{
    public GameObject Man;
    public GameObject ManAfraid;
    public GameObject ManThrow;
    public RectTransform ManThrowLeg;
    public RectTransform ManThrowBall;
    private Cat ManRun;
    private Image ManImage;
    /// <summary>
    /// Counts flower clicks; the third click fails the mission.
    /// </summary>
    private int FlowerNumber;
    public Image BtnGo;
    public GameObject BigMom;
    public Image Dog;
    public Image DogEat;
    public GameObject DogBarks;
    public Image DogBone;
    public GameObject DogChase;
    public GameObject DogBackChase;
    public Image Bone;

    void Start()
    {
        ManRun = Man.GetComponent<Cat>();
        ManImage = Man.GetComponent<Image>();
        // Parts of the man sprite with alpha below 0.1 do not take clicks.
        ManImage.alphaHitTestMinimumThreshold = 0.1f;
    }

    public void Btn_Flower()
    {
        FlowerNumber++;
        if (FlowerNumber > 2)
        {
            DoFail("M12Flower");
        }
    }

    public void Btn_Dog()
    {
        Window_Bag mWindow_Bag = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);
        if (mWindow_Bag.IsSelect("BagM12Item4"))
        {
            mWindow_Bag.DeleteItem("BagM12Item4");
            GameDataManager.SetOperation("SetBagM12Item4");
            // Go is hidden while the throw and chase play, and shown again only when the dog
            // returns.
            BtnGo.InVisiable(false);
            Man.SetActive(false);
            ManThrow.SetActive(true);
            // The steps chain through OnComplete: a 0.5 s leg swing, a 1 s ball flight, then 1.5 s
            // out and 1.5 s back for the chase.
            ManThrowLeg.DOLocalRotate(new Vector3(0, 0, 16), 0.5f, RotateMode.FastBeyond360).SetEase(Ease.Linear)
                .OnComplete(() =>
                {
                    ManThrowBall.DOLocalRotate(new Vector3(0, 0, -359), 1, RotateMode.FastBeyond360);
                    ManThrowBall.DOLocalMove(new Vector3(550, -130), 1).OnComplete(() =>
                    {
                        SoundManager.Instance.PlayEffect(SoundName.effect_Dog);
                        Man.SetActive(true);
                        ManThrow.SetActive(false);
                        // Bone is clickable only while the chase runs, because the 3-second delay
                        // equals the two 1.5-second legs.
                        Bone.raycastTarget = true;
                        // The static dog image is disabled during the chase and re-enabled when
                        // DogBackChase finishes.
                        Dog.enabled = false;
                        DogChase.SetActive(true);
                        DogChase.GetComponent<RectTransform>().DOAnchorPos(new Vector2(470, -150), 1.5f).OnComplete(() =>
                        {
                            DogChase.SetActive(false);
                            DogBackChase.SetActive(true);
                            DogBackChase.GetComponent<RectTransform>().DOAnchorPos(new Vector2(130, -150), 1.5f).OnComplete(() =>
                            {
                                DogBackChase.SetActive(false);
                                Dog.enabled = true;
                                BtnGo.Visiable(true);
                            });
                        });
                        CoroutineManager.Instance.DelayStart(3, () =>
                        {
                            Bone.raycastTarget = false;
                        });
                    });
                });
        }
        else if (mWindow_Bag.IsSelect("BagM12Item3"))
        {
            mWindow_Bag.DeleteItem("BagM12Item3");
            mWindow_Bag.UnSelect();
            Dog.InVisiable();
            DogEat.Visiable();
            DogBone.Visiable();
            // Only this branch sets DogEating; after the throw alone, Btn_Go still leads to
            // failure.
            GameDataManager.SetOperation("DogEating");
        }
        else
        {
            SoundManager.Instance.PlayEffect(SoundName.effect_Dog);
        }
    }

    public void Btn_Go()
    {
        BtnGo.InVisiable(false);
        if (GameDataManager.GetOperation("DogEating"))
        {
            // The man runs to (460, -30) with duration 3 before success is reported.
            ManRun.CatRun(new Vector2(460, -30), 3, () =>
            {
                Succ();
            });
        }
        else
        {
            DoFail("M12DogBarks");
        }
    }

    public override void DoFail(string operationName)
    {
        base.DoFail(operationName);
        // Input stays blocked from here, so the failure scene plays without further clicks.
        UIRoot.Instance.m_LoadingBg.raycastTarget = true;
        if (operationName == "M12Flower")
        {
            SoundManager.Instance.PlayEffect(SoundName.effect_bigmom);
            BigMom.SetActive(true);
            // Failure 17 opens after 1 second. The setting flag is saved only if unset, and the
            // collect flag plus IsAddCollect happen only the first time.
            CoroutineManager.Instance.DelayStart(1, () =>
            {
                Window_Result.Fail(17);
                if (GameDataManager.GetSetttingData("CollectM12Flower", false) == false)
                {
                    GameDataManager.SaveSetting("CollectM12Flower", "1");
                }
                if (GameDataManager.GetCollectData("CollectM14Fail1", false) == false)
                {
                    GameDataManager.SaveCollect("CollectM14Fail1", "1");
                    GameDataManager.IsAddCollect("CollectM13");
                }
            });
        }
        else if (operationName == "M12DogBarks")
        {
            SoundManager.Instance.PlayEffect(SoundName.effect_ManCry);
            SoundManager.Instance.PlayEffect(SoundName.effect_dogcry);
            // Every dog state is hidden so that only the barking dog and the frightened man show.
            Dog.InVisiable();
            DogEat.InVisiable();
            DogBone.InVisiable();
            DogBarks.SetActive(true);
            Man.SetActive(false);
            ManAfraid.SetActive(true);
            CoroutineManager.Instance.DelayStart(1, () =>
            {
                Window_Result.Fail(16);
                if (GameDataManager.GetSetttingData("CollectM12DogBarks", false) == false)
                {
                    GameDataManager.SaveSetting("CollectM12DogBarks", "1");
                }
                if (GameDataManager.GetCollectData("CollectM14Fail2", false) == false)
                {
                    GameDataManager.SaveCollect("CollectM14Fail2", "1");
                    GameDataManager.IsAddCollect("CollectM13");
                }
            });
        }
    }

    public override void Succ()
    {
        base.Succ();
        Window_Result.Succ();
    }
}
