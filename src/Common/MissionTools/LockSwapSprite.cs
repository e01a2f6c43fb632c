/*
 * Swap lock: the first click selects a trigger and greys it, and the second swaps the two
 * triggers' sprite indices. With m_LimitNear set, a second click more than one index away moves
 * the selection instead. After each swap the indices are joined into a string and compared with
 * every entry of m_Key, so any listed arrangement opens the lock.
 */
using UnityEngine;
using UnityEngine.UI;

public class LockSwapSprite : LockBase
{
    /// <summary>
    /// 要切换的图片
    /// </summary>
    public Sprite[] m_Sprites;
    /// <summary>
    /// 正确密码
    /// </summary>
    public string[] m_Key;
    /// <summary>
    /// 当前图片
    /// </summary>
    public int[] m_MyKey;

    /// <summary>
    /// 选中索引
    /// </summary>
    int m_SlectIndex = -1;

    public bool m_LimitNear = true;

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
        if (m_SlectIndex == -1)
        {
            m_SlectIndex = index;
            m_Triggers[index].color = Color.grey;
        }
        else
        {
            //只能操作和选择物体相邻图片
            if (m_LimitNear && Mathf.Abs(m_SlectIndex - index) > 1)
            {
                // A far trigger becomes the new selection without a swap, and the old one returns
                // to white.
                m_Triggers[m_SlectIndex].color = Color.white;
                m_Triggers[index].color = Color.grey;
                m_SlectIndex = index;
                return;
            }

            //记录密码
            int sp = m_MyKey[m_SlectIndex];
            m_MyKey[m_SlectIndex] = m_MyKey[index];
            m_MyKey[index] = sp;
            m_Triggers[m_SlectIndex].sprite = m_Sprites[m_MyKey[m_SlectIndex]];
            m_Triggers[index].sprite = m_Sprites[m_MyKey[index]];

            // Only the first selection was greyed, so only it is reset. Clicking the selected
            // trigger again swaps it with itself and just clears the selection.
            m_Triggers[m_SlectIndex].color = Color.white;
            m_SlectIndex = -1;

            //验证密码
            string keyValue = string.Empty;
            // Example: indices {2, 0, 1} give "201". An index of 10 or more adds two characters.
            for (int i = 0; i < m_MyKey.Length; i++)
            {
                keyValue += m_MyKey[i];
            }
            for (int i = 0; i < m_Key.Length; i++)
            {
                if (keyValue.Equals(m_Key[i]))
                {
                    LockOpen();
                    return;
                }
            }
        }
    }
}
