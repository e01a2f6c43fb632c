/*
 * InitClick puts the hole at Pos with a diameter of twice Radius, sets the hint text, brings the
 * guide to the front and shows it. Btn_Click hides it and runs the stored OnClick.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

// 新手引导：在指定位置显示可点击的圆孔和提示文字，点击圆孔后进入下一步
public class Guide : MonoBehaviour
{
    public Image m_Hole;
    public Text m_Text;

    private Action m_OnClick;

    public void Init()
    {
        gameObject.SetActive(false);
    }

    public void InitClick(Vector2 Pos, float Radius, string ID, Action OnClick, int Type, string Text)
    {
        m_OnClick = OnClick;
        m_Hole.rectTransform.anchoredPosition = Pos;
        m_Hole.rectTransform.sizeDelta = new Vector2(Radius * 2, Radius * 2);
        m_Text.text = Text;
        transform.SetAsLastSibling();
        gameObject.SetActive(true);
    }

    /// <summary>
    /// 点击圆孔
    /// </summary>
    public void Btn_Click()
    {
        gameObject.SetActive(false);
        Action OnClick = m_OnClick;
        // Cleared before the call, so the callback runs at most once even if it calls InitClick
        // again for the next step.
        m_OnClick = null;
        if (OnClick != null)
        {
            OnClick();
        }
    }
}
