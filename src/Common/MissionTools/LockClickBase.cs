/*
 * Sequence lock: each trigger click appends its index to a string. When that string reaches the
 * length of m_Key, it either opens the lock or is cleared while all triggers flash.
 */
using UnityEngine;
using DG.Tweening;

//点击锁
public class LockClickBase : LockBase
{
    /// <summary>
    /// 需要点击的次序
    /// </summary>
    public string m_Key;

    protected string m_MyKey;

    public override void Btn_TriggerClick(int index)
    {
        // The index is appended as decimal text, so clicks on 1, 0, 2 build "102".
        m_MyKey += index;
        if (m_MyKey.Length >= m_Key.Length)
        {
            if (m_Key == m_MyKey) { LockOpen(); }
            else
            {
                m_MyKey = string.Empty;
                for (int i = 0; i < m_Triggers.Length; i++)
                {
                    m_Triggers[i].raycastTarget = false;
                    int j = i;
                    // Four yoyo loops go to black and back, ending on the start color. Raycasts
                    // return only then, so clicks are blocked for the 0.4 s flash.
                    m_Triggers[i].DOColor(Color.black, 0.1f).SetLoops(4, LoopType.Yoyo).OnComplete(() => { m_Triggers[j].raycastTarget = true; });
                }
            }
        }
    }
}
