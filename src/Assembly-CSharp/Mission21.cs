/*
 * Runs a mission scene built around a door and a porter. A LateUpdate timer starts when the
 * opening chat fade ends. It alternates 5 seconds of waiting with 3 seconds in which BagResidents
 * shows and the door button is disabled, and it stops once the DropBagM11Item2 operation is set.
 * Using BagM11Item2 on the porter sets SetBagM11Item1, after which the door succeeds; before that,
 * door clicks count toward an angry-porter failure. The tree and ground buttons switch between two
 * views by toggling which images take raycasts, and the window button always fails with a falling
 * animation.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Mission21 : MissionBase
{

    public GameObject Man;
    public GameObject[] ManOnTree;
    public GameObject TakeMan;
    public GameObject DropMan;
    /// <summary>
    /// Cached from Man in Start, so Man must carry both a Cat and an Image component.
    /// </summary>
    private Cat ManRun;
    private Image ManImage;
    public Image Chat;
    public Image ChatCover;
    public Image BtnTree;
    public Image GetBagItem3;
    public Image BtnGround;
    public Image BtnWindow;
    public Image BtnDoor;

    public RectTransform DoorLeft;
    public RectTransform DoorRight;
    public Image Porter;
    public Image PorterSmoke;
    public Image PorterAngry;
    public Image PorterStop;

    public GameObject BagResidents;
    /// <summary>
    /// Turns the LateUpdate timer on. It is set when the intro fade ends and cleared by DoFail or
    /// when DropBagM11Item2 is found.
    /// </summary>
    private bool IsRun;
    /// <summary>
    /// Starts at 1 and becomes 2 after the first appearance; both values lead to the same handling.
    /// </summary>
    private int PersonIndex;
    private float WaitTime;
    private float PersonWaitTime;
    private bool IsPersonActive;
    /// <summary>
    /// Counts door clicks made outside the 1-second stop pose; the third such click fails the
    /// mission.
    /// </summary>
    private int AngryClick;
    /// <summary>
    /// True during the 1-second stop pose; door clicks during that time are ignored and not
    /// counted.
    /// </summary>
    private bool HandsUp;

    void Start()
    {
        ManRun = Man.GetComponent<Cat>();
        ManImage = Man.GetComponent<Image>();
        // With a threshold of 0.1, clicks on nearly transparent pixels of the man sprite pass
        // through to whatever is behind it.
        ManImage.alphaHitTestMinimumThreshold = 0.1f;
        UIRoot.Instance.m_LoadingBg.raycastTarget = true;
        ChatCover.DOFade(1, 1).SetLoops(2, LoopType.Yoyo);
        // Input stays blocked until the chat fade (1 second up, 1 back) completes; the resident
        // timer then starts with a 5-second wait.
        Chat.DOFade(1, 1).SetLoops(2, LoopType.Yoyo).OnComplete(() =>
        {
            UIRoot.Instance.m_LoadingBg.raycastTarget = false;
            IsRun = true;
            WaitTime = 5;
            PersonIndex = 1;
        });
    }

    void LateUpdate()
    {
        if (IsRun)
        {
            if (WaitTime > 0)
            {
                WaitTime -= Time.deltaTime;
            }
            // Once the wait runs out and nobody is showing, the door is locked and BagResidents
            // shown for 3 seconds. If DropBagM11Item2 is already set, the timer stops instead.
            if (WaitTime <= 0 && IsPersonActive == false)
            {
                PersonWaitTime = 3;
                if (PersonIndex == 1)
                {
                    if (GameDataManager.GetOperation("DropBagM11Item2") == false)
                    {
                        BtnDoor.raycastTarget = false;
                        BagResidents.SetActive(true);
                        IsPersonActive = true;
                        PersonIndex = 2;
                    }
                    else
                    {
                        IsRun = false;
                        IsPersonActive = true;
                    }

                }
                else if (PersonIndex == 2)
                {
                    if (GameDataManager.GetOperation("DropBagM11Item2") == false)
                    {
                        BtnDoor.raycastTarget = false;
                        BagResidents.SetActive(true);
                        IsPersonActive = true;
                        PersonIndex = 2;
                    }
                    else
                    {
                        IsRun = false;
                        IsPersonActive = true;
                    }
                }
            }
            // The countdown starts in the same frame the residents appear. When it ends, the door
            // reopens and a new 5-second wait begins, giving a repeating cycle of 5 s open and 3 s
            // blocked.
            if (IsPersonActive)
            {
                if (PersonWaitTime > 0)
                {
                    PersonWaitTime -= Time.deltaTime;
                }
                if (PersonWaitTime <= 0)
                {
                    BtnDoor.raycastTarget = true;
                    IsPersonActive = false;
                    WaitTime = 5;
                    BagResidents.SetActive(false);
                }
            }
        }
    }

    public void Btn_Porter()
    {
        Window_Bag mWindow_Bag = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);
        if (mWindow_Bag.IsSelect("BagM11Item2"))
        {
            mWindow_Bag.DeleteItem("BagM11Item2");
            // Btn_Door checks this operation flag to allow success.
            GameDataManager.SetOperation("SetBagM11Item1");
            mWindow_Bag.UnSelect();
            PorterSmoke.Visiable();
            SoundManager.Instance.PlayEffect(SoundName.effect_PorterSmoke);
        }
        else
        {
            SoundManager.Instance.PlayEffect(SoundName.effect_Man);
        }
    }

    public void Btn_Door()
    {
        if (GameDataManager.GetOperation("SetBagM11Item1"))
        {
            Succ();
        }
        else
        {
            // Example: clicks at 0 s, 0.5 s and 1.5 s count as two, because the 0.5 s click falls
            // inside the first stop pose.
            if (HandsUp)
            {
                return;
            }
            HandsUp = true;
            Porter.InVisiable();
            PorterStop.Visiable();
            AngryClick++;
            CoroutineManager.Instance.DelayStart(1, () =>
            {
                HandsUp = false;
                Porter.Visiable();
                PorterStop.InVisiable();
            });
            // The mission fails on the third counted click, when AngryClick reaches 3.
            if (AngryClick > 2)
            {
                DoFail("M11PorterAngry");
            }
            else
            {
                SoundManager.Instance.PlayEffect(SoundName.effect_Man);
            }
        }
    }

    public void Btn_Window()
    {
        DoFail("M11Drop");
    }

    public void Btn_OnTree()
    {
        // Tree view: ground and window take clicks, tree and door do not, and GetBagItem3 becomes
        // clickable; Btn_BackGround restores the opposite set.
        BtnTree.raycastTarget = false;
        BtnGround.raycastTarget = true;
        BtnWindow.raycastTarget = true;
        BtnDoor.raycastTarget = false;
        Man.SetActive(false);
        ManOnTree[0].SetActive(true);
        ManOnTree[1].SetActive(true);
        GetBagItem3.raycastTarget = true;
        // The operation is set only the first time the tree view opens.
        if (GameDataManager.GetOperation("M11ManOnTree") == false)
        {
            GameDataManager.SetOperation("M11ManOnTree");
        }
    }

    public void Btn_BackGround()
    {
        BtnTree.raycastTarget = true;
        BtnGround.raycastTarget = false;
        BtnWindow.raycastTarget = false;
        BtnDoor.raycastTarget = true;
        Man.SetActive(true);
        ManOnTree[0].SetActive(false);
        ManOnTree[1].SetActive(false);
        GetBagItem3.raycastTarget = false;
    }

    public void Btn_Man()
    {
        // Completing both fades first keeps repeated clicks from stacking tweens on the chat
        // images.
        Chat.DOComplete();
        ChatCover.DOComplete();
        ChatCover.DOFade(1, 1).SetLoops(2, LoopType.Yoyo);
        Chat.DOFade(1, 1).SetLoops(2, LoopType.Yoyo);
    }

    public override void DoFail(string operationName)
    {
        base.DoFail(operationName);
        UIRoot.Instance.m_LoadingBg.raycastTarget = true;
        // Stopping the timer keeps LateUpdate from showing residents or reopening the door while
        // the failure plays.
        IsRun = false;
        if (operationName == "M11PorterAngry")
        {
            SoundManager.Instance.PlayEffect(SoundName.effect_PorterAngry);
            PorterAngry.Visiable();
            Porter.InVisiable();
            PorterStop.InVisiable();
            // The result opens 1 second after the angry pose. The setting flag is saved only if
            // unset, and the collect flag plus IsAddCollect happen only on the first occurrence.
            CoroutineManager.Instance.DelayStart(1, () =>
            {
                Window_Result.Fail(12);
                if (GameDataManager.GetSetttingData("CollectM11PorterAngry", false) == false)
                {
                    GameDataManager.SaveSetting("CollectM11PorterAngry", "1");
                }
                if (GameDataManager.GetCollectData("CollectM10Fail1", false) == false)
                {
                    GameDataManager.SaveCollect("CollectM10Fail1", "1");
                    GameDataManager.IsAddCollect("CollectM9");
                }
            });
        }
        else if (operationName == "M11Drop")
        {
            ManOnTree[0].SetActive(false);
            ManOnTree[1].SetActive(false);
            TakeMan.SetActive(true);
            // A 0.4 s rock over 4 loops (1.6 s), then a 0.5 s tip to -80°, then a 0.5 s move,
            // ending at 2.6 s, which is when the delayed swap to DropMan below runs.
            TakeMan.GetComponent<RectTransform>().DOLocalRotate(new Vector3(0, 0, -5), 0.4f).SetLoops(4, LoopType.Yoyo).OnComplete(() =>
            {
                TakeMan.GetComponent<RectTransform>().DOLocalRotate(new Vector3(0, 0, -80), 0.5f).OnComplete(() =>
                {
                    TakeMan.GetComponent<RectTransform>().DOAnchorPos(new Vector3(-235, -280), 0.5f);
                });
            });

            CoroutineManager.Instance.DelayStart(2.6f, () =>
            {
                SoundManager.Instance.PlayEffect(SoundName.effect_ManTrip);
                SoundManager.Instance.PlayEffect(SoundName.effect_ManCry);
                TakeMan.SetActive(false);
                DropMan.SetActive(true);
                // Failure 11 opens one second after the drop; the flags follow the same once-only
                // pattern as the porter branch.
                CoroutineManager.Instance.DelayStart(1, () =>
                {
                    Window_Result.Fail(11);
                    if (GameDataManager.GetSetttingData("CollectM11Drop", false) == false)
                    {
                        GameDataManager.SaveSetting("CollectM11Drop", "1");
                    }
                    if (GameDataManager.GetCollectData("CollectM10Fail2", false) == false)
                    {
                        GameDataManager.SaveCollect("CollectM10Fail2", "1");
                        GameDataManager.IsAddCollect("CollectM9");
                    }
                });
            });
        }
    }

    public override void Succ()
    {
        // Success opens the result window at once, with no exit animation.
        base.Succ();
        Window_Result.Succ();
    }
}
