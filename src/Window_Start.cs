/*
 * Start screen: Open shows passed/total missions and plays the normal music; Btn_Start plays a
 * click and launches the saved mission index, and Btn_Setting opens settings. The shown count is
 * the larger of the given and the saved progress, clamped to the total, which is the number of
 * MissionName members.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 开始界面：开始下一关、打开设置
/// </summary>
public class Window_Start : WindowBase
{
    /// <summary>
    /// 关卡进度
    /// </summary>
    public Text m_MissionText;

    private int MaxMission { get { return System.Enum.GetValues(typeof(MissionName)).Length; } }

    public override void Open()
    {
        base.Open();
        RefreshMissionInfo(GameDataManager.Mission);
        SoundManager.Instance.PlayBGM(SoundName.Bgm_Normal);
    }

    /// <summary>
    /// 刷新进度：已通过关卡数/总关卡数
    /// </summary>
    public void RefreshMissionInfo(int Mission)
    {
        // 通关最后一关只记录 PassAllLevel，此时所有关卡都算已通过
        int Passed = GameDataManager.GetSetttingData("PassAllLevel", false) ? MaxMission
            : Mathf.Clamp(System.Math.Max(Mission, GameDataManager.Mission), 0, MaxMission);
        m_MissionText.text = Passed + "/" + MaxMission;
    }

    #region 点击事件
    /// <summary>
    /// 开始下一关（已通过关卡之后的一关）
    /// </summary>
    public void Btn_Start()
    {
        SoundManager.Instance.PlayEffect(SoundName.effect_button);
        // Clamped so that progress at the total replays the last mission: with 10 missions and
        // Mission 10, index 9 starts.
        GameManager.Instance.StartMission((MissionName)Mathf.Clamp(GameDataManager.Mission, 0, MaxMission - 1));
    }

    public void Btn_Setting()
    {
        SoundManager.Instance.PlayEffect(SoundName.effect_button);
        WindowManager.Instance.OpenWindow<Window_Setting>(WindowName.Window_Setting);
    }
    #endregion
}
