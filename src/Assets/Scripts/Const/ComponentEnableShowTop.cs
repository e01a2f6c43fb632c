/*
 * Shows the top message m_TextID every time this object becomes enabled.
 */
using UnityEngine;

public class ComponentEnableShowTop : MonoBehaviour {
    public string m_TextID;

    void OnEnable () {
        UIRoot.Instance.ShowTop (m_TextID);
    }
}
