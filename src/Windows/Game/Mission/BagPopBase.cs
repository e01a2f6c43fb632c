/*
 * Popup tied to a bag item: Init takes the item name from its first parameter. After hiding the
 * pop, Close acts only when that name is set. With m_IsDelete set, it deletes the item from the
 * bag and destroys the pop; otherwise it tells the bag to close that item's pop.
 */
using UnityEngine;
using UnityEngine.Events;
using Spine.Unity;

// 背包引导Pop
public class BagPopBase : PopBase
{
    internal bool m_IsDelete;

    /// <summary>
    /// 背包物品名
    /// </summary>
    public string m_BagItemName { get; protected set; }

    /// <summary>
    /// 初始化 
    /// </summary>
    /// <param name="paramter">Paramter.</param>
    public override void Init(params string[] paramter)
    {
        base.Init(paramter);
        if (paramter.Length > 0) { m_BagItemName = paramter[0]; }
    }

    /// <summary>
    /// 关闭弹窗
    /// </summary>
    public override void Close()
    {
        base.Close();
        if (!string.IsNullOrEmpty(m_BagItemName))
        {
            if (m_IsDelete)
            {
                WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag).DeleteItem(m_BagItemName);
                MissionManager.Instance.DestroyBagPop(m_BagItemName);
            }
            else
            {
                WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag).CloseBagPop(m_BagItemName);
            }
        }
    }
}
