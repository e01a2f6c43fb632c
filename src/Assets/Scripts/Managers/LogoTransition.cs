/*
 * OpenLogoTransition instantiates the LogoTransition prefab from the prefabs bundle under UIRoot,
 * last among its siblings so it draws over the rest. It returns the copy so the caller can set
 * IsGoStartWindow before Start runs. Start waits m_ShowTime scaled seconds, then opens the start
 * window if asked and destroys the object.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Logo 界面：显示一段时间后（可选）进入开始界面并销毁自己
/// </summary>
public class LogoTransition : MonoBehaviour
{
    /// <summary>
    /// 结束后是否打开开始界面
    /// </summary>
    public bool IsGoStartWindow;
    public float m_ShowTime = 1.5f;

    public static LogoTransition OpenLogoTransition()
    {
        GameObject Prefab = AssetBundleManager.Instance.LoadAsset<GameObject>(AssetBundleNames.prefabs, "LogoTransition");
        LogoTransition Logo = Instantiate(Prefab).GetComponent<LogoTransition>();
        Logo.transform.SetParent(UIRoot.Instance.transform, false);
        Logo.transform.SetAsLastSibling();
        return Logo;
    }

    private void Start()
    {
        StartCoroutine(WaitShow());
    }

    IEnumerator WaitShow()
    {
        yield return new WaitForSeconds(m_ShowTime);
        if (IsGoStartWindow)
        {
            WindowManager.Instance.OpenWindow<Window_Start>(WindowName.Window_Start);
        }
        Destroy(gameObject);
    }
}
