/*
 * Click handler that runs only once the required item, if any, is selected. It adds m_GetItemNames
 * to the bag, removes m_DeleteItemNames, applies CompleteTween, records m_OperationName and clears
 * the selection.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class OperationGet : OperationBase,IPointerClickHandler
{
    public virtual void OnPointerClick(PointerEventData eventData)
    {
        Window_Bag bag = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);
        if (!string.IsNullOrEmpty(m_NeedSelectItemName) )
        {
            // A failed check returns before any change, so the selection stays as it was.
            if(!bag.IsSelect(m_NeedSelectItemName))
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
		// Recorded after the visual changes and before unselecting.
		GameDataManager.SetOperation(m_OperationName);
        bag.UnSelect();
    }
}
