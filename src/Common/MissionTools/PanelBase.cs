/*
 * Item panel whose button asks the mission manager to open it. Open and Close only toggle the
 * GameObject, Init is an empty hook, and m_IsDrakOpenClose holds two flags, one for open and one
 * for close.
 */
using UnityEngine;

// 物品面板Panel
public class PanelBase : MonoBehaviour
{

    /// <summary>
    /// 对应一级pop是否允许操作 开启时 关闭时 分别设置
    /// </summary>
    public bool[] m_IsDrakOpenClose = new bool[2];

    /// <summary>
    /// 按钮点击开启Panel
    /// </summary>
    public virtual void Btn_Open()
    {
        MissionManager.Instance.OpenPanel(this);
    }

    public virtual void Init()
    {
    }

    public virtual void Open()
    {
        gameObject.SetActive(true);
    }

    public virtual void Close()
    {
        gameObject.SetActive(false);
    }
}
