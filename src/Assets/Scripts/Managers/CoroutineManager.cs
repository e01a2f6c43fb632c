/*
 * Runs coroutines on a component attached to the GameManager object. They run either under a name,
 * so a later call with the same name stops the earlier one, or as unnamed delayed actions.
 */
using UnityEngine;
using System.Collections.Generic;

public class CoroutineManager : MonoBehaviour
{
    private static CoroutineManager m_Instance;

    public static CoroutineManager Instance
    { 
        get
        {
            if (m_Instance == null)
            {
                m_Instance = GameManager.Instance.gameObject.AddComponent<CoroutineManager>();
            }
            return m_Instance;
        }
    }

    private Dictionary<string, Coroutine> m_Coroutines = new Dictionary<string, Coroutine>();

    public void AddCoroutine(string name, System.Collections.IEnumerator action)
    {
        // Stopping any coroutine under the same name keeps one coroutine per name and keeps the
        // Add below from throwing on a duplicate key.
        RemoveCoroutine(name);

        Coroutine tmp = StartCoroutine(action);
        m_Coroutines.Add(name, tmp);
    }

    public void RemoveCoroutine(string name)
    {
        Coroutine tmp;
        if (m_Coroutines.TryGetValue(name, out tmp))
        {
            StopCoroutine(tmp);
            m_Coroutines.Remove(name);
        }
    }

    public void DelayStart(System.Action Action)
    {
        StartCoroutine(Delay(Action));
    }

    public void DelayStart(float Time, System.Action Action)
    {
        StartCoroutine(Delay(Time, Action));
    }

    private System.Collections.IEnumerator Delay(System.Action Action)
    {
        // Yielding a plain value waits one frame, so the action runs on the next frame.
        yield return 1;
        Action.Invoke();
    }

    private System.Collections.IEnumerator Delay(float Time, System.Action Action)
    {
        yield return new WaitForSeconds(Time);
        Action.Invoke();
    }

}
