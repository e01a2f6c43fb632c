/*
 * Gives animated objects a UnityEvent, wrapped in EventTrigger and assigned in the Inspector, that
 * code can invoke once an animation finishes.
 */
using UnityEngine;

[System.Serializable]
public class EventTrigger
{
    [SerializeField]
    private CallBackEvent m_CallEvent = new CallBackEvent();
 
    /// 调用
    public void Invoke()
    {
        m_CallEvent.Invoke();
    }

    [System.Serializable]
    public class CallBackEvent : UnityEngine.Events.UnityEvent { }
}

public class AnimBase : MonoBehaviour
{
    [Header("动画播放完成后回调")]
    public EventTrigger m_AnimEndCall;
}
