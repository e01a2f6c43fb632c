/*
 * Store window: Open shows GameDataManager.Gold; Close runs m_CloseCallBack once, clearing it
 * before the call so that a Close the callback causes cannot run it again.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 商店界面
/// </summary>
public class Window_Store : WindowBase
{
    public Text m_GoldText;
    /// <summary>
    /// 关闭后执行
    /// </summary>
    public System.Action m_CloseCallBack;

    public override void Open()
    {
        base.Open();
        RefreshGoldCount();
    }

    public override void Close()
    {
        base.Close();
        System.Action CallBack = m_CloseCallBack;
        m_CloseCallBack = null;
        if (CallBack != null)
        {
            CallBack();
        }
    }

    public void RefreshGoldCount()
    {
        m_GoldText.text = GameDataManager.Gold.ToString();
    }
}
