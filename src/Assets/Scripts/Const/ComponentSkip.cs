/*
 * While enabled, offers the bag window's skip button at a cost of m_Consume. Accepting it stores a
 * PlayerPrefs flag under m_SkipID and opens the sibling LockBase. Once the lock reports open,
 * Update turns this component off, which hides the skip button again.
 */
using UnityEngine;
using UnityEngine.UI;
public class ComponentSkip : MonoBehaviour {
    public string m_SkipID;
    public int m_Consume = 10;
    LockBase m_Lock;
    void Start () {
        m_Lock = this.GetComponent<LockBase> ();
    }
    void Update () {
        if(m_Lock.m_LockOpend)
        {
            this.enabled = false;
            WindowManager.Instance.GetWindow<Window_Bag> (WindowName.Window_Bag).HideSkip ();
        }
    }
    void OnEnable()
    {
        // The callback reads m_Lock only when it is invoked. That is why it works even though
        // Start, which fills m_Lock, runs after the first OnEnable.
        WindowManager.Instance.GetWindow<Window_Bag> (WindowName.Window_Bag).ShowSkip (m_Consume,m_SkipID, () => {
            PlayerPrefs.SetInt (m_SkipID, 1);
            m_Lock.LockOpen ();
        });
    }
    void OnDisable()
    {
        WindowManager.Instance.GetWindow<Window_Bag> (WindowName.Window_Bag).HideSkip ();
    }
}
