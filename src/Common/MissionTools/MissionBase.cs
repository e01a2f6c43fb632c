/*
 * Base for a level. Init stores the level name and allocates step flags. Open brings the level to
 * the front, shows ads unless GameDataManager.IsWhiteBag is true, and reports the level start.
 * Close hides the banner and clears the mission manager and bag. The class also offers delayed win
 * and loss screens, a timed chat-bubble sequence, and virtual hooks that levels override.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Spine.Unity;
using DG.Tweening;

//关卡基类
public class MissionBase : MonoBehaviour
{
    /// <summary>
    /// 当前关卡
    /// </summary>
    public MissionName m_MissionName { get; private set; }
    /// <summary>
    /// 当前步骤
    /// </summary>
    public int m_StepNow
    {
        // Returns the first uncompleted step counting from 1. When all are complete it falls back
        // to 1. Index 0 is never read here.
        get
        {
            for (int i = 1; i < m_StepComplete.Length; ++i)
            {
                if (!m_StepComplete[i])
                {
                    return i;
                }
            }
            return 1;
        }
        set
        {
            // Assigning step n marks flag n−1 complete, clamped into the array. For example, with
            // m_StepMax 3, setting 2 sets flag 1, so the getter then returns 2.
            m_StepComplete[Mathf.Clamp(value - 1, 0, m_StepMax)] = true;
        }
    }
    /// <summary>
    /// 当前关卡流程是否完成
    /// </summary>
    public bool[] m_StepComplete;
    public int m_StepMax;

    float waitTime;

    /// <summary>
    /// 关卡记录的操作
    /// </summary>
    internal Dictionary<string, bool> m_OperationDic = new Dictionary<string, bool>();

    public virtual void Init(MissionName Name)
    {
        m_MissionName = Name;
        // The array has one extra slot so steps 1 to m_StepMax index directly. Init must run
        // before m_StepNow is used.
        m_StepComplete = new bool[m_StepMax+1];
    }

    public virtual void Open()
    {
        transform.SetAsLastSibling();
        gameObject.SetActive(true);
        //显示广告
        if (AdManager.Instance != null && !GameDataManager.IsWhiteBag)
        {
            AdManager.Instance.ShowInterstitialAd(false);
            AdManager.Instance.ShowBannerAd(false);
        }
        //TDG统计
        int missionId = (int)(MissionManager.Instance.m_MissionNow.m_MissionName) + 1;
        // The id is the mission manager's current mission plus one, not m_MissionName.
        TDGAMission.OnBegin("关卡" + missionId);
    }

    public virtual void Close()
    {
        AdManager.Instance.HideBannerAd();
        gameObject.SetActive(false);
        MissionManager.Instance.ClearAll();
        WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag).Clear();
    }

    #region 特效代码
    /// <summary>
    /// 关卡通过
    /// </summary>
    /// <param name="Time"></param>
    public void Success(float Time = 0)
    {
        // The loading background is made a raycast target, then the result window opens after Time
        // seconds. Failed does the same with Failed().
        UIRoot.Instance.m_LoadingBg.raycastTarget = true;
        CoroutineManager.Instance.DelayStart(Time, () =>
        {
            WindowManager.Instance.OpenWindow<Window_Result>(WindowName.Window_Result).Success();
        });
    }
    /// <summary>
    /// 关卡失败
    /// </summary>
    /// <param name="Time"></param>
    public void Failed(float Time = 0)
    {
        UIRoot.Instance.m_LoadingBg.raycastTarget = true;
        CoroutineManager.Instance.DelayStart(Time, () =>
        {
            WindowManager.Instance.OpenWindow<Window_Result>(WindowName.Window_Result).Failed();
        });
    }
    #endregion

    /// <summary>
    /// 关闭全部物品面板
    /// </summary>
    public void Btn_PanelClose()
    {
        MissionManager.Instance.ClosePanel();
    }

    /// <summary>
    /// 开始聊天
    /// </summary>
    /// <param name="Trans">所有聊天气泡</param>
    /// <param name="Texts">所有气泡的文本框</param>
    /// <param name="ChatSide">按顺序 来自哪个气泡</param>
    /// <param name="ChatIndex">按顺序 聊天内容</param>
    /// <param name="FinishCallBack">聊天内容播放完的回调</param>
    public void StartChat(RectTransform[] Trans, Text[] Texts, int[] ChatSide, string[] ChatIndex, System.Action FinishCallBack)
    {
        UIRoot.Instance.m_LoadingBg.raycastTarget = true;
        //气泡延时
        float delay = 0;
        //依次开启所有带聊天内容
        for (int i = 0; i < ChatIndex.Length; i++)
        {
            int index = i;
            string chatStr = LanguageManager.Instance.GetText(ChatIndex[i]);
            // A line's typing time is its length times AppConst.ChatSpeed, and the next line
            // starts one second after that.
            float chatTime = chatStr.Length * AppConst.ChatSpeed;
            //通过智能延时器 控制每句聊天播放的时间
            CoroutineManager.Instance.DelayStart(delay, () =>
            {
                //对应的说话气泡出现
                if (index == 0)
                {
                    // The first line's bubble is scaled in. Later lines swap bubbles only when the
                    // speaker side changes, so a run of lines from one side stays in one bubble.
                    Trans[ChatSide[index]].DOScale(Vector3.one, 0.25f).SetEase(Ease.OutBack);
                }
                else
                {
                    //如果和上次不是相同气泡，则隐藏上次气泡，显示本次气泡
                    if (ChatSide[index] != ChatSide[index - 1])
                    {
                        Trans[ChatSide[index - 1]].DOScale(Vector3.zero, 0.25f);
                        Trans[ChatSide[index]].DOScale(Vector3.one, 0.25f).SetEase(Ease.OutBack);
                    }
                }
                //对应的气泡文字出现
                Texts[ChatSide[index]].SetChatText(chatStr, chatTime);
            });
            // Example: lines of 10 and 20 characters with ChatSpeed 0.1 start at 0 s and 2 s, and
            // the callback fires at 5 s.
            delay += 1 + chatTime;
        }
        //依次完成回调
        CoroutineManager.Instance.DelayStart(delay, () =>
        {
            FinishCallBack();
        });
    }

    /// <summary>
    /// 刷新失败状态
    /// </summary>
    public virtual void DoFail(string operationName)
    {
    }

    /// <summary>
    /// 老板通关
    /// </summary>
    public virtual void Succ()
    {
    }

    /// <summary>
    /// 点击老板
    /// </summary>
    public virtual void Btn_Boss()
    {
        SoundManager.Instance.PlayEffect(SoundName.effect_Man);
    }
}
