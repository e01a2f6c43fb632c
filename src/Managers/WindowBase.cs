/*
 * Windows keep the WindowName given to Init. Open activates a window and moves it last among its
 * siblings so it draws above them, Close only deactivates it, and Btn_CloseWindow plays the button
 * sound before Close.
 */
using UnityEngine;

// 窗口层级：数值为 UIRoot.m_WindowPanels 的下标
public enum WindowDepth
{
    Normal,
    Top,
}

// 窗口基类
public class WindowBase : MonoBehaviour
{
    public WindowDepth m_Depth;

    public WindowName m_WindowName { get; private set; }

    public virtual void Init(WindowName Name)
    {
        m_WindowName = Name;
    }

    public virtual void Open()
    {
        gameObject.SetActive(true);
        transform.SetAsLastSibling();
    }

    public virtual void Close()
    {
        gameObject.SetActive(false);
    }

    public void Btn_CloseWindow()
    {
        SoundManager.Instance.PlayEffect(SoundName.effect_button);
        Close();
    }
}
