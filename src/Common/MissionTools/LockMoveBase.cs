/*
 * Slide lock: clicking trigger i steps m_MoveTrans[i] along m_Distance, wrapping to its start
 * after m_MaxKey steps. The lock opens when each step count equals m_Key.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

//滑动锁
public class LockMoveBase : LockBase
{
    /// <summary>
    /// 可移动物体transform
    /// </summary>
    public RectTransform[] m_MoveTrans;
    /// <summary>
    /// 单轮切换的次数
    /// </summary>
    public int m_MaxKey;
    /// <summary>
    /// 正确密码
    /// </summary>
    public int[] m_Key;
    /// <summary>
    /// 每次切换间隔距离
    /// </summary>
    public Vector2 m_Distance;

    Vector2[] m_RegionPos;
    int[] m_MyKey;

    void Start()
    {
        m_MyKey = new int[m_Key.Length];
        //记录物体原始位置
        m_RegionPos = new Vector2[m_Triggers.Length];
        for (int i = 0; i < m_Triggers.Length; i++)
        {
            // Start positions are kept so each step is placed relative to them rather than
            // accumulated.
            m_RegionPos[i] = m_MoveTrans[i].anchoredPosition;
        }

        // Base init runs with no parameters, so no bag item name is set.
        base.Init(new string[] { });
    }

    public override void Btn_TriggerClick(int index)
    {
        // Example: m_MaxKey 3 gives counts 0, 1, 2, 0. The tween target is start + count ×
        // m_Distance, so the third click slides the piece back home.
        m_MyKey[index] = (++m_MyKey[index]) % m_MaxKey;
        Vector2 value = m_MyKey[index] * m_Distance;
        m_MoveTrans[index].DOAnchorPos(m_RegionPos[index] + value, 0.1f);
        //检测钥匙
        for (int i = 0; i < m_MyKey.Length; i++)
        {
            if (m_MyKey[i] != m_Key[i]) { return; }
        }
        LockOpen();
    }
}
