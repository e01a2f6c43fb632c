/*
 * Rotating lock: each click turns trigger i by one step of 360/m_MaxKey degrees in the direction
 * of m_Sign and advances its counter modulo m_MaxKey. The lock opens when all counters equal
 * m_Key.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

//旋转锁
public class LockRotateBase : LockBase
{
    /// <summary>
    /// 旋转物体
    /// </summary>
    protected RectTransform[] m_Trans;
    /// <summary>
    /// 单轮旋转的次数
    /// </summary>
    public int m_MaxKey;
    /// <summary>
    /// 旋转方向
    /// </summary>
    public int m_Sign=-1;
    /// <summary>
    /// 正确密码
    /// </summary>
    public int[] m_Key;

    /// <summary>
    /// 当前密码
    /// </summary>
    public int[] m_MyKey;

    /// <summary>
    /// 单次旋转的角度
    /// </summary>
    protected float m_Power;

    public override void Init(params string[] itemName)
    {
        base.Init(itemName);
        //计算旋转角度
        m_Power = (360f / m_MaxKey) * m_Sign;
        m_Trans = new RectTransform[m_Triggers.Length];
        // A preset m_MyKey restores a saved state, and the loop rotates each image by its count so
        // the picture matches.
        if (m_MyKey == null || m_MyKey.Length <= 0)
        {
            m_MyKey = new int[m_Key.Length];
        }
        for (int i = 0; i < m_Triggers.Length; i++)
        {
            m_Trans[i] = m_Triggers[i].rectTransform;
            //设置初始密码状态
            m_Trans[i].Rotate(new Vector3(0, 0, m_Power * m_MyKey[i]));
        }
    }

    public override void Btn_TriggerClick(int index)
    {
        //记录密码
        m_MyKey[index] = (++m_MyKey[index]) % m_MaxKey;
        // The tween adds the step to the current angle, so after m_MaxKey clicks the image is back
        // at its start.
        m_Trans[index].DORotate(new Vector3(0, 0, m_Power), 0.1f, RotateMode.LocalAxisAdd);
        //检测密码是否正确
        for (int i = 0; i < m_MyKey.Length; i++)
        {
            if (m_MyKey[i] != m_Key[i]) { return; }
        }
        LockOpen();
    }
}
