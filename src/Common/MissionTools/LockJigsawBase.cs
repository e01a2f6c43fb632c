/*
 * Jigsaw lock: each trigger carries a LockJigsawDragItem that forwards its drag events here. A
 * piece moves by half the pointer delta within its own bounds. On release it snaps to m_TargetPos
 * when it is within m_Tolerance on both axes, and otherwise stays where dropped. The lock opens
 * once every trigger has snapped.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

//拼图锁
public class LockJigsawBase : LockBase
{
    /// <summary>
    /// 定位误差
    /// </summary>
    public float m_Tolerance;


    /// <summary>
    /// 当前拖动物体
    /// </summary>
    RectTransform m_DragItemTrans;

    public override void Init(params string[] itemName)
    {
        base.Init(itemName);
        //拖动物体中添加Lock物品 用于处理拖动逻辑
        for (int j = 0; j < m_Triggers.Length; j++)
        {
            m_Triggers[j].GetComponent<LockJigsawDragItem>().Init(this);
        }
    }

    #region 拖动处理

    public void DragBegin(LockJigsawDragItem Item)
    {
        //选择当前拖动物体
        m_DragItemTrans = Item.GetComponent<RectTransform>();
        // The piece is moved to the top so the dragged piece draws over the others.
        m_DragItemTrans.SetAsLastSibling();
    }

    public void DragMove(LockJigsawDragItem Item, Vector2 Delta)
    {
        //拖动当前物体
        Vector2 pos = m_DragItemTrans.anchoredPosition += (Delta / 2);
        pos.x = Mathf.Clamp(pos.x, Item.m_MinPos.x, Item.m_MaxPos.x);
        pos.y = Mathf.Clamp(pos.y, Item.m_MinPos.y, Item.m_MaxPos.y);
        m_DragItemTrans.anchoredPosition = pos;
    }

    public void DragEnd(LockJigsawDragItem Item)
    {
        //之间差值为误差，当差值小于设定的误差，则进行归位
        Vector2 re = m_DragItemTrans.anchoredPosition - Item.m_TargetPos;
        if (Mathf.Abs(re.x) <= m_Tolerance && Mathf.Abs(re.y) <= m_Tolerance)
        {
            //归位动画
            Item.GetComponent<Image>().raycastTarget = false;
            m_DragItemTrans.DOAnchorPos(Item.m_TargetPos, 0.25f, false).OnComplete(() =>
            {
                for (int i = 0; i < m_Triggers.Length; i++)
                {
                    // Any trigger that still takes raycasts is an unsnapped piece, so the lock
                    // stays shut.
                    if (m_Triggers[i].raycastTarget) { return; }
                }
                LockOpen();
            });
        }
    }
    #endregion

}
