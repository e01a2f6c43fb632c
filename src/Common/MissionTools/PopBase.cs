/*
 * Popup base: Btn_Open and Btn_Close route through the mission manager, and Open puts the pop on
 * top and shows it. Start runs Init only if nothing has initialized the pop yet.
 */
using UnityEngine;

// 物品面板Pop
public class PopBase : MonoBehaviour
{
    public bool m_ShowBG = true;
    bool m_Init;

    void Start()
    {
        if (m_Init) { return; }
        Init();
    }

    public virtual void Init(params string[] Paramters)
    {
        // Overrides must call base so this flag is set; otherwise Start runs Init a second time.
        m_Init = true;
    }

    /// <summary>
    /// 按钮点击开启Pop
    /// </summary>
    public virtual void Btn_Open()
    {
        MissionManager.Instance.OpenPop(this);
    }

    /// <summary>
    /// 按钮点击关闭Pop
    /// </summary>
    public virtual void Btn_Close()
    {
        MissionManager.Instance.ClosePop();
    }

    public virtual void Open()
    {
        transform.SetAsLastSibling();
        gameObject.SetActive(true);
    }

    public virtual void Close()
    {
        gameObject.SetActive(false);
    }
}
