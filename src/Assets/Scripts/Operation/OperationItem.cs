/*
 * Same click flow as OperationGet, preceded by a prerequisite check. When m_Condition names an
 * operation not yet recorded, the current mission receives a DoFail message carrying
 * m_OperationName.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class OperationItem : OperationBase,IPointerClickHandler
{
    public virtual void OnPointerClick(PointerEventData eventData)
    {
        // 如果需要前置选择而没有选择 则执行进度回退
        if(!string.IsNullOrEmpty(m_Condition))
        {
		if (!GameDataManager.GetOperation(m_Condition))
				{
					// SendMessage calls any DoFail method on the mission's components. No return
					// follows, so the item check and the rest of the operation still run after the
					// failure is reported.
					MissionManager.Instance.m_MissionNow.SendMessage("DoFail", m_OperationName);
				}
        }
        Window_Bag bag = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);
        if (!string.IsNullOrEmpty(m_NeedSelectItemName) )
        {
            if (!bag.IsSelect(m_NeedSelectItemName))
            {
                if (!string.IsNullOrEmpty(m_FailedTopTextId))
                {
                    UIRoot.Instance.ShowTop(m_FailedTopTextId);
                }
                return;
            }
        }
        for (int i = 0; i < m_GetItemNames.Length; i++)
        {
            bag.GetItem(GameDataManager.GetItemInfo(m_GetItemNames[i]),true);
        }
        for (int i = 0; i < m_DeleteItemNames.Length; i++)
        {
            bag.DeleteItem(m_DeleteItemNames[i]);
        }
        CompleteTween();
        GameDataManager.SetOperation(m_OperationName);
        bag.UnSelect();
    }
}
