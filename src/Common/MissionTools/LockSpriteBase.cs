/*
 * Picture lock: each click moves trigger i to the next sprite in m_Sprites, wrapping at the end.
 * The lock opens when every sprite index equals m_Key. LockReset returns all triggers to sprite 0.
 */
using UnityEngine;
using UnityEngine.UI;

//换图锁
public class LockSpriteBase : LockBase
{
    /// <summary>
    /// 要切换的图片
    /// </summary>
    public Sprite[] m_Sprites;
    /// <summary>
    /// 正确密码
    /// </summary>
    public int[] m_Key;

    /// <summary>
    /// 当前密码
    /// </summary>
    public int[] m_MyKey;

    public override void Init(params string[] itemName)
    {
        base.Init(itemName);
        //没有保存的密码，初始化为0
        if (m_MyKey == null || m_MyKey.Length <= 0)
        {
            m_MyKey = new int[m_Key.Length];
        }
        for (int i = 0; i < m_Triggers.Length; i++)
        {
            //设置初始密码状态
            m_Triggers[i].sprite = m_Sprites[m_MyKey[i]];
        }
    }

    public override void Btn_TriggerClick(int index)
    {
        //记录密码
        m_MyKey[index] = (++m_MyKey[index]) % m_Sprites.Length;
        // Example: with three sprites, indices go 0, 1, 2, 0.
        m_Triggers[index].sprite = m_Sprites[m_MyKey[index]];
        //遍历密码
        for (int i = 0; i < m_MyKey.Length; i++)
        {
            if (m_MyKey[i] != m_Key[i]) { return; }
        }
        LockOpen();
    }

    /// <summary>
    /// 密码复位
    /// </summary>
    public void LockReset()
    {
        for (int i = 0; i < m_Triggers.Length; i++)
        {
            m_MyKey[i] = 0;
            m_Triggers[i].sprite = m_Sprites[m_MyKey[i]];
        }
    }
}
