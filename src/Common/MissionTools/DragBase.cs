/*
 * Lets a UI image be dragged inside its parent rect. Init caches the RectTransform, its parent and
 * the camera tagged MainCamera. OnBeginDrag stores the gap between the object and the pointer, and
 * OnDrag places the object at the pointer plus that gap, clamped to m_Min and m_Max. Subclasses
 * can override Init and all three handlers.
 */
using UnityEngine;
using UnityEngine.EventSystems;

//拖动_基类
[RequireComponent(typeof(UnityEngine.UI.Image))]
public class DragBase : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    /// <summary>
    /// 拖动物体
    /// </summary>
    public RectTransform m_trans { get; protected set; }
    public RectTransform m_parent { get; protected set; }

    public Vector2 m_Max = new Vector2(9999, 9999);
    public Vector2 m_Min = new Vector2(-9999, -9999);

    protected Camera m_camera;
    protected Vector2 m_NowPos;
    protected Vector2 m_Offset;

    bool m_Init;

    private void Awake()
    {
        // Init may already have been called before Awake, and the flag stops it running twice.
        if (m_Init) { return; }
        Init();
    }

    public virtual void Init()
    {
        m_trans = transform as RectTransform;
        m_parent = m_trans.parent.transform as RectTransform;
        m_camera = GameObject.FindWithTag("MainCamera").GetComponent<Camera>();
        m_Init = true;
    }

    public virtual void OnBeginDrag(PointerEventData eventData)
    {
        //获取偏移量
        Vector2 nowpos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(m_parent, eventData.position, m_camera, out nowpos);
        // Example: anchored at (100, 0) with the pointer at (80, 10), the offset is (20, -10), so
        // the object keeps its grab point instead of jumping to the pointer.
        m_Offset = m_trans.anchoredPosition - nowpos;
    }

    public virtual void OnDrag(PointerEventData eventData)
    {
        //拖动物体
        RectTransformUtility.ScreenPointToLocalPointInRectangle(m_parent, eventData.position, m_camera, out m_NowPos);
        m_NowPos += m_Offset;
        // The default limits of ±9999 leave the position effectively unclamped.
        m_NowPos.x = Mathf.Clamp(m_NowPos.x, m_Min.x, m_Max.x);
        m_NowPos.y = Mathf.Clamp(m_NowPos.y, m_Min.y, m_Max.y);
        m_trans.anchoredPosition = m_NowPos;
    }

    public virtual void OnEndDrag(PointerEventData eventData)
    {
    }
}
