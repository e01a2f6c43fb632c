/*
 * Sliding-block piece that holds its grid cell, its size in cells and its move axis (0 horizontal,
 * 1 vertical), and forwards drag events to its LockKlotskiBase. The lock builds its board from
 * these fields and rewrites m_PosX or m_PosY after each snap, so they must match the piece's
 * starting cell in the layout.
 */
using UnityEngine;
using UnityEngine.EventSystems;

//华容道锁片
public class LockKlotskiDragItem : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    /// <summary>
    /// X的方向尺寸位置
    /// </summary>
    public int m_PosX;
    /// <summary>
    /// Y的方向尺寸位置
    /// </summary>
    public int m_PosY;
    //X的方向尺寸范围
    public int m_SizeX;
    //Y的方向尺寸范围
    public int m_SizeY;
    //当前移动方向
    public int m_MoveType;

    /// <summary>
    /// 华容道基类
    /// </summary>
    LockKlotskiBase m_Lock;

    public void Init(LockKlotskiBase Lock)
    {
        m_Lock = Lock;
    }

    #region UI事件触发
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
