/*
 * Bobs a UI cursor back and forth forever. Awake builds a looping yoyo tween from the current
 * anchored position to a point 15 units away in m_Direction, and OnEnable and OnDisable resume and
 * pause it.
 */
using UnityEngine;
using DG.Tweening;
public class ComponentCursorMove : MonoBehaviour {

    public CursorDirection m_Direction;
    private RectTransform m_Trans;
    void Awake()
    {
        m_Trans = this.GetComponent<RectTransform>();
        Vector2 vector = m_Trans.anchoredPosition;
        switch (m_Direction)
        {
            case CursorDirection.Down:
                vector.y -= 15f;
                break;
            case CursorDirection.Up:
                vector.y += 15f;
                break;
            case CursorDirection.Left:
                vector.x -= 15f;
                break;
            case CursorDirection.Right:
                vector.x += 15f;
                break;
        }
        // For Down from anchoredPosition (0, 100) the target is (0, 85), and each half-swing takes
        // 0.5 s. Autokill is off, so the tween survives the pause in OnDisable and can be resumed.
        m_Trans.DOAnchorPos(vector, 0.5f).SetLoops(-1, LoopType.Yoyo).SetAutoKill(false);
    }
    void OnEnable()
    {
        m_Trans.DOPlayForward();
    }
    void OnDisable()
    {
        m_Trans.DOPause();
    }
}
