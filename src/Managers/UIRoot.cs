/*
 * Owns the scene's UI canvas and its shared overlays: the loading and fade-to-black cover,
 * floating and top notices, the pop-up mask and background, a flashing red shade, and a tap
 * effect. Init sets the static Instance, fits the CanvasScaler to the screen aspect, and builds
 * paused DOTween tweens. The show and hide methods later restart, rewind or reverse those tweens.
 * MissionManager drives ShowBlack, HideBlack, ShowPops and HidePops, and the pop-up paths also
 * touch the bag window through WindowManager once GameDataManager.Mission is at least 1. Instance
 * stays null until Init runs.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIRoot : MonoBehaviour
{
    public static UIRoot Instance { get; private set; }

    public Canvas m_Canvas { get; private set; }

    #region UI Path

    #region UI组件
    public Image m_LoadingBg;
    public Image m_LoadingSign;
    public Image m_TopMaskBg;
    public Image m_FloatingBg;
    public Image m_PopCloseMask;
    public Text m_FloatingText;
    public Text m_TopText;
    #endregion

    public RectTransform m_MissionPanel;
    public RectTransform[] m_WindowPanels;
    public RectTransform m_PopPanel;
    public RectTransform m_PopBGTrans;
    public RectTransform m_ClickTrans;
    public GraphicRaycaster m_GameGraphicRaycast;
    public GraphicRaycaster m_UIGraphicRaycast;
    #endregion

    private RectTransform m_FloatingTrans;
    //补动画
    private Tweener m_LoadingSignTweener;
    private Tweener m_FadeLoadingTweener;
    private Tweener m_PopScaleTweener;
    private Sequence m_FloatingTweener;

    /// <summary>
    /// Set by Init to the scale and size that fill the screen in canvas units; they stay at one and
    /// at the reference resolution when no adaptation is needed.
    /// </summary>
    internal Vector3 m_FullScreenScale;
    internal Vector2 m_FullScreenSize;

    public Image m_redShadeImage;
    public DG.Tweening.Sequence m_redShadeSeq;

    public Guide m_Guide;

    private void Update()
    {
        if (Input.GetMouseButtonUp(0))
        {
            ShowClickEffect();
        }
    }

    public void ShowClickEffect()
    {
        PointerEventData pointerEventData = new PointerEventData(UnityEngine.EventSystems.EventSystem.current)
        {
            position = Input.mousePosition
        };
        List<RaycastResult> results = new List<RaycastResult>();
        m_UIGraphicRaycast.Raycast(pointerEventData, results);
        // Any UI element under the pointer suppresses the effect, so it only shows on releases
        // that hit no UI.
        if (results.Count > 0)
        {
            return;
        }
        m_ClickTrans.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // Restarts the paused two-loop yoyo scale tween that Init built on this transform.
        m_ClickTrans.DORestart(true);
    }

    public void Init()
    {
        Instance = this;
        m_Canvas = GetComponent<Canvas>();
        m_FloatingTrans = m_FloatingBg.rectTransform;
        CanvasScaler canvasScaler = GetComponent<CanvasScaler>();
        // Aspect ratios are width divided by height; comparing them decides which side the scaler
        // matches.
        float ConvasSize = canvasScaler.referenceResolution.x / canvasScaler.referenceResolution.y;
        float PlatformSize = (float)Screen.width / Screen.height;
        if (Screen.orientation == ScreenOrientation.LandscapeLeft || Screen.orientation == ScreenOrientation.LandscapeLeft || Screen.orientation == ScreenOrientation.LandscapeRight)
        {
            if (ConvasSize > PlatformSize)
            {
                canvasScaler.matchWidthOrHeight = 0;
                m_FullScreenScale = Vector3.one;
                m_FullScreenSize = canvasScaler.referenceResolution;
            }
            else
            {
                // A landscape screen wider than the reference matches height and enlarges the
                // full-screen size. For example, a 1136x640 reference on a 2340x1080 screen gives
                // scaleFactor 1080/640 = 1.6875 and adaptWidth 2340/(1136*1.6875) ≈ 1.22, so the
                // size is about 1387x781.
                canvasScaler.matchWidthOrHeight = 1;
                float scaleFactor = Screen.height / canvasScaler.referenceResolution.y;
                float adaptWidth = Screen.width / (canvasScaler.referenceResolution.x * scaleFactor);
                m_FullScreenScale = new Vector3(adaptWidth, adaptWidth, 1);
                m_FullScreenSize = canvasScaler.referenceResolution * adaptWidth;
            }
        }
        else
        {
            if (ConvasSize < PlatformSize)
            {
                canvasScaler.matchWidthOrHeight = 1;
                m_FullScreenScale = Vector3.one;
                m_FullScreenSize = canvasScaler.referenceResolution;
            }
            else
            {
                // A portrait screen taller than the reference matches width and scales by the
                // height ratio. For example, a 640x1136 reference on a 1080x2340 screen gives the
                // same factor of about 1.22.
                canvasScaler.matchWidthOrHeight = 0;
                float scaleFactor = Screen.width / canvasScaler.referenceResolution.x;
                float adaptHeight = Screen.height / (canvasScaler.referenceResolution.y * scaleFactor);
                m_FullScreenScale = new Vector3(adaptHeight, adaptHeight, 1);
                m_FullScreenSize = canvasScaler.referenceResolution * adaptHeight;
            }
        }
        
        // A second portrait pass against a fixed 640x1136 target. For portrait it overwrites the
        // matchWidthOrHeight chosen above, while m_FullScreenScale and m_FullScreenSize keep their
        // earlier values.
        float _standardWidth = 640;
        float _standardHeight = 1136;


        float _screenHeight = 0;
        float _screenWidth = 0;
        float _adapRatio = 0;

        _screenWidth = Screen.width;
        _screenHeight = Screen.height;

        //目标画布设定的宽高比
        float _standardScale = _standardWidth / _standardHeight;

        //获取当前手机屏幕的宽高比
        float _screenScale = _screenWidth / _screenHeight;


        //若竖向;设备屏幕宽高比小于目标宽高比,则让画布在自动转化之上进一步适配
        if (_screenScale < _standardScale)
        {
            //在画布转换适配设置之上，应按照当前设备分辨率对画布进行一次等比缩放的适配
            _adapRatio = _standardScale / _screenScale;
        }
        //设置画布自动转化方向
        CanvasScaler canvaScaler = transform.GetComponent<CanvasScaler>();
        if (Screen.orientation == ScreenOrientation.LandscapeLeft || Screen.orientation == ScreenOrientation.LandscapeRight)
        {
            //横屏已在上面按参考分辨率设定
        }
        else if (_adapRatio == 0)
        {
            //当前缩放计算结果为0时，说明屏幕不比目标窄,此时画布按照高度自动缩放
            canvaScaler.matchWidthOrHeight = 1f;
        }
        else
        {
            // Reached when the screen is narrower than 640:1136, e.g. 1080x2340 gives about 0.4615
            // against about 0.5634, so width is matched.
            canvaScaler.matchWidthOrHeight = 0f;
        }
        #region 补动画

        // Spins the loading icon one full turn every 2 s, forever. OnPlay and OnPause toggle the
        // icon's visibility, so pausing the tween also hides it. AutoKill is off here and on the
        // tweens below so they can be replayed.
        m_LoadingSignTweener = m_LoadingSign.rectTransform.DORotate(new Vector3(0, 0, -360f), 2f, RotateMode.FastBeyond360)
            .SetEase(Ease.Linear)
            .OnPlay(() =>
            {
                m_LoadingSign.enabled = true;
            })
            .OnPause(() =>
            {
                m_LoadingSign.enabled = false;
            }).SetLoops(-1, LoopType.Restart)
            .SetAutoKill(false)
            .Pause();

        // Moves the floating notice up to local Y 200 while its background and text fade out, all
        // over 3 s.
        m_FloatingTweener = DOTween.Sequence()
            .Append(m_FloatingTrans.DOLocalMoveY(200, 3))
            .Insert(0, m_FloatingBg.DOFade(0, 3))
            .Insert(0, m_FloatingText.DOFade(0, 3))
            .SetAutoKill(false)
            .Pause();

        // Pop panel scale-in over 0.25 s with an overshoot ease; it restarts when the first pop-up
        // opens and rewinds when all of them close.
        m_PopScaleTweener = m_PopPanel.DOScale(Vector3.one, 0.25f)
            .SetEase(Ease.OutBack)
            .SetAutoKill(false)
            .Pause();

        m_ClickTrans.DOScale(Vector3.one, 0.15f).SetLoops(2, LoopType.Yoyo).SetAutoKill(false).Pause();

        // Fades the cover to full opacity over 0.5 s; it plays forward for ShowBlack and backwards
        // to hide.
        m_FadeLoadingTweener = m_LoadingBg.DOFade(1, 0.5f)
            .SetAutoKill(false)
            .Pause();
        m_Guide.Init();
        InitShadeTwinkle();
         
        #endregion

        NorvarioSDK.Instance.Init(Instance.m_Canvas, IAPTYPE.VIVO, true);
        BuglyAgent.ConfigDebugMode(false);
        BuglyAgent.InitWithAppId("YOUR_BUGLY_APP_ID");
        // The exception handler is enabled only two seconds after Init, through
        // CoroutineManager.DelayStart.
        CoroutineManager.Instance.DelayStart(2f, () =>
        {
            BuglyAgent.EnableExceptionHandler();
            BuglyAgent.PrintLog(LogSeverity.LogInfo, "Init the bugly sdk");
        });
    }

    #region 提示系统
    public void ShowFloatingText(TextID TextID)
    {
        m_FloatingText.SetText(TextID);
        // Adds 50 units of padding, e.g. text with a preferred height of 60 gets a 110-high
        // background.
        m_FloatingTrans.sizeDelta = new Vector2(m_FloatingTrans.sizeDelta.x, m_FloatingText.preferredHeight + 50);
        m_FloatingTweener.Restart(true);
    }

    public void ShowFloatingText(string Str)
    {
        m_FloatingText.text = Str;
        m_FloatingTrans.sizeDelta = new Vector2(m_FloatingTrans.sizeDelta.x, m_FloatingText.preferredHeight + 50);
        m_FloatingTweener.Restart(true);
    }


    public void ShowTop(TextID TextID)
    {
        m_TopText.SetText(TextID);
        m_TopMaskBg.enabled = m_TopText.enabled = true;
        // Removing the named coroutine first restarts the 3 s timer, so repeated calls extend the
        // notice instead of letting an earlier timer hide it.
        CoroutineManager.Instance.RemoveCoroutine("HideTopText");
        CoroutineManager.Instance.AddCoroutine("HideTopText", HideTopText());
    }
    public void ShowTop(string Str)
    {
        // This overload looks up the key through LanguageManager, unlike ShowFloatingText(string),
        // which shows the string as given.
        m_TopText.text = LanguageManager.Instance.GetText(Str);
        m_TopMaskBg.enabled = m_TopText.enabled = true;
        CoroutineManager.Instance.RemoveCoroutine("HideTopText");
        CoroutineManager.Instance.AddCoroutine("HideTopText", HideTopText());
    }

    IEnumerator HideTopText()
    {
        yield return new WaitForSeconds(3f);
        m_TopMaskBg.enabled = m_TopText.enabled = false;
    }
    #endregion

    #region LoadingPanel相关
    public void ShowTransLoading()
    {
        m_FadeLoadingTweener.Complete();
        // A 40% dark translucent cover instead of the fully faded-in black.
        m_LoadingBg.color = new Color(0, 0, 0, 0.4f);
        m_LoadingBg.raycastTarget = true;
        m_LoadingSignTweener.Restart(true);
    }
    public void ShowLoading(bool ShowLoadIcon = true)
    {
        m_FadeLoadingTweener.Complete();
        m_LoadingBg.raycastTarget = true;
        if (ShowLoadIcon)
        {
            m_LoadingSignTweener.Restart(true);
        }
    }

    public void CloseLoading(bool RightNow = false)
    {
        m_LoadingSignTweener.Pause();
        m_FadeLoadingTweener.Complete();
        if (RightNow)
        {
            m_LoadingBg.color = new Color(0, 0, 0, 0);
        }
        else
        {
            // Fades the cover out over 0.5 s; click blocking is removed at once, not when the fade
            // ends.
            m_FadeLoadingTweener.PlayBackwards();
        }
        m_LoadingBg.raycastTarget = false;
    }

    public void ShowBlack(bool RightNow, TweenCallback FinishCallBack = null)
    {
        m_FadeLoadingTweener.Rewind(true);
        m_LoadingBg.raycastTarget = true;
        if (RightNow)
        {
            m_LoadingBg.color = Color.black;
            FinishCallBack?.Invoke();
        }
        else
        {
            m_LoadingBg.color = Color.clear;
            // Added after the caller's callback, so that callback runs first and then the
            // OnComplete slot is emptied, which keeps it from firing on later forward plays.
            FinishCallBack += () => { m_FadeLoadingTweener.OnComplete(null); };
            m_FadeLoadingTweener.OnComplete(FinishCallBack);
            m_FadeLoadingTweener.PlayForward();
        }
    }

    public void HideBlack(bool RightNow, TweenCallback FinishCallBack = null)
    {
        m_FadeLoadingTweener.Complete();
        m_LoadingBg.raycastTarget = false;
        if (RightNow)
        {
            m_LoadingBg.color = Color.clear;
            FinishCallBack?.Invoke();
        }
        else
        {
            // Same one-shot pattern as ShowBlack, using OnRewind because the fade plays backwards.
            FinishCallBack += () => { m_FadeLoadingTweener.OnRewind(null); };
            m_FadeLoadingTweener.OnRewind(FinishCallBack);
            m_FadeLoadingTweener.PlayBackwards();
        }
    }
    #endregion

    public void ShowPops(bool ShowBG)
    {
        // Only the first pop-up, opened while the mask is off, plays the scale-in; later pop-ups
        // only update the background.
        if (!m_PopCloseMask.enabled)
        {
            m_PopScaleTweener.Restart(true);
            m_PopCloseMask.enabled = true;
            if (GameDataManager.Mission >= 1)
            {
                RefreshGold();
            }
        }
        if (GameDataManager.Mission >= 1)
        {
            // GetWindow returns null if the bag window was never opened, so once Mission is 1 or
            // more this needs that window to exist.
            Window_Bag window_Bag = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);
            window_Bag.BagSettingFalse();
        }
        if (ShowBG)
        {
            // Moves the background to the end of its siblings so it sits in front of earlier
            // pop-ups; the caller then raises the new pop-up above it.
            m_PopBGTrans.SetAsLastSibling();
            m_PopBGTrans.gameObject.SetActive(true);
        }
        else
        {
            m_PopBGTrans.gameObject.SetActive(false);
        }
    }

    public void HidePops()
    {
        m_PopCloseMask.enabled = false;
        m_PopScaleTweener.Rewind(true);
        if (GameDataManager.Mission >= 1)
        {
            Window_Bag window_Bag = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);
            window_Bag.BagSettingTrue();
        }
    }

    public void Btn_ClosePop()
    {
        SoundManager.Instance.PlayEffect(SoundName.effect_button);
        MissionManager.Instance.ClosePop();
        if (GameDataManager.Mission >= 1)
        {
            RefreshGold();
        }
    }

    public void StartShadeTwinkle()
    {
        m_redShadeSeq.Restart(true);
    }

    public void InitShadeTwinkle()
    {
        // The red shade fades in and then out, 1 s each, looping until it is paused.
        m_redShadeSeq = DOTween.Sequence();
        m_redShadeSeq.Append(m_redShadeImage.DOFade(1, 1));
        m_redShadeSeq.Append(m_redShadeImage.DOFade(0, 1));
        m_redShadeSeq.SetLoops(-1, LoopType.Restart);
        m_redShadeSeq.Pause();
    }

    public void EndShadeTwinkle()
    {
        m_redShadeSeq.Pause();
        // A zero-duration fade sets the alpha to 0 at once.
        m_redShadeImage.DOFade(0, 0);
    }

    public void RefreshGold()
    {
        if(GameDataManager.Gold >= 1000)
        {
        }
        else
        {
            
        }
    }
    public void Btn_GoStore()
    {
        WindowManager.Instance.OpenWindow<Window_Store>(WindowName.Window_Store);
    }
}
