/*
 * Jigsaw piece that passes its begin, move and end drag events to the owning LockJigsawBase. The
 * lock does all movement and snapping using this piece's bounds and target position. Init must run
 * before the first drag, since m_Lock is used without a null check.
 */
using UnityEngine;
using UnityEngine.EventSystems;

//拼图锁片
public class LockJigsawDragItem : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    /// <summary>
    /// 该物体最大范围
    /// </summary>
    public Vector2 m_MaxPos = new Vector2(265, 265);
    /// <summary>
    /// 该物体最小范围
    /// </summary>
    public Vector2 m_MinPos = new Vector2(-265, -265);
    /// <summary>
    /// 正确的位置
    /// </summary>
    public Vector2 m_TargetPos;

    /// <summary>
    /// 拼图基类
    /// </summary>
    LockJigsawBase m_Lock;

    public void Init(LockJigsawBase Lock)
    {
        m_Lock = Lock;
    }

    #region UI点击事件
    public void OnBeginDrag(PointerEventData eventData)
    {
        m_Lock.DragBegin(this);
    }

    public void OnDrag(PointerEventData eventData)
    {
        m_Lock.DragMove(this, eventData.delta);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        m_Lock.DragEnd(this);
    }
    #endregion

}
