/*
 * Number-wheel lock: clicking wheel i advances its digit modulo m_MaxKey (10 by default) and
 * slides its content to y = m_ItemSpace × digit. When all digits match m_Key, LockOpen runs after
 * that slide.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

//滑动数字锁
public class LockSliderText : LockBase
{
    /// <summary>
    /// 滑动部分Transform
    /// </summary>
    public RectTransform[] m_ContentTrans;
    /// <summary>
    /// 正确密码
    /// </summary>
    public int[] m_Key;

 

    int[] m_MyKey;

    public float m_ItemSpace;

    public int m_MaxKey = 10;

    void Start()
    {
        m_MyKey = new int[m_Key.Length];
    }

    public override void Btn_TriggerClick(int index)
    {
        //记录密码
        m_MyKey[index] = (++m_MyKey[index]) % m_MaxKey;
        //动画
        Tweener slide = m_ContentTrans[index].DOAnchorPosY(m_ItemSpace * m_MyKey[index], 0.1f);

        //检测密码是否正确
        for (int i = 0; i < m_Key.Length; i++)
        {
            if (m_MyKey[i] != m_Key[i]) { return; }
        }
        
        // Deferring to the tween's end lets the last digit finish moving before the lock opens.
        slide.OnComplete(LockOpen);
    }
}
