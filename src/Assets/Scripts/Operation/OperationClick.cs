/*
 * Completes its operation on click when no item is required or the required item is selected.
 * Otherwise it may show a refusal message and briefly reveals a hint image. Unlike OperationGet,
 * it changes no bag items, records no operation and keeps the selection.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class OperationClick : OperationBase, IPointerClickHandler
{
    public string m_CantDoTopText;
    public string m_SelectItemTipName;
    public Image m_showHideImage;
    public void OnPointerClick(PointerEventData eventData)
    {
        if (!string.IsNullOrEmpty(m_NeedSelectItemName))
        {
            Window_Bag bag = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);
            if (bag.IsSelect(m_NeedSelectItemName))
                CompleteTween();
            else
            {
                // With m_SelectItemTipName set, the message appears only when that particular item
                // is the one selected; without it, any wrong or missing selection shows the
                // message.
                if (!string.IsNullOrEmpty(m_SelectItemTipName))
                {
                    if (bag.IsSelect(m_SelectItemTipName) && !string.IsNullOrEmpty(m_CantDoTopText))
                        UIRoot.Instance.ShowTop(m_CantDoTopText);
                }
                else
                {
                    if (!string.IsNullOrEmpty(m_CantDoTopText))
                        UIRoot.Instance.ShowTop(m_CantDoTopText);
                }
                // Unity's bool conversion, which is false for a missing or destroyed image.
                if (m_showHideImage)
                {
                    m_showHideImage.Visiable();
                    // The hint stays visible for four seconds; clicking again within that time
                    // starts another timer.
                    CoroutineManager.Instance.DelayStart(4f, () =>
                      {
                          m_showHideImage.InVisiable();
                      });
                }
            }
        }
        else
        {
            CompleteTween();
        }
    }
}
