/*
 * Creates, caches and reopens windows by WindowName. Each prefab is loaded once from the prefabs
 * asset bundle, and each instance is placed under the UIRoot window layer chosen by its m_Depth.
 * Windows are never destroyed here: CloseWindow only closes them, and GetWindow returns a cached
 * window without opening it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class WindowManager : MonoBehaviour
{
    private static WindowManager m_Instance;
    Dictionary<WindowName, WindowBase> m_WindowDic = new Dictionary<WindowName, WindowBase>();
    Dictionary<string, GameObject> m_WindowPrefabDic = new Dictionary<string, GameObject>();

    public static WindowManager Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = GameManager.Instance.gameObject.AddComponent<WindowManager>();
            }
            return m_Instance;
        }
    }
    public void Init()
    {
    }
    /// <summary>
    /// 打开指定WindowBase 加载后会自动关闭其它窗口
    /// </summary>
    public T OpenWindow<T>(WindowName Name) where T : WindowBase
    {
        if (!m_WindowDic.TryGetValue(Name, out WindowBase windowBase))
        {
            if (!m_WindowPrefabDic.TryGetValue(Name.ToString(), out GameObject prefab))
            {
                prefab = AssetBundleManager.Instance.LoadAsset<GameObject>(AssetBundleNames.prefabs, Name.ToString());
                m_WindowPrefabDic.Add(Name.ToString(), prefab);
            }

            windowBase = Instantiate(prefab).GetComponent<WindowBase>();
            // m_Depth is cast to an index into UIRoot.m_WindowPanels, so it must fall within that
            // array.
            windowBase.transform.SetParent(UIRoot.Instance.m_WindowPanels[(int)windowBase.m_Depth], false);
            m_WindowDic.Add(Name, windowBase);
            windowBase.Init(Name);
        }
        windowBase.Open();
        // The cast throws if the stored window is not a T.
        return (T)windowBase;
    }

    public void CloseWindow(WindowName Name)
    {
        if (!m_WindowDic.TryGetValue(Name, out WindowBase windowBase))
        {
            return;
        }
        windowBase.Close();
    }

    public T GetWindow<T>(WindowName Name) where T : WindowBase
    {
        if (!m_WindowDic.TryGetValue(Name, out WindowBase windowBase))
        {
            // Null when the window has never been opened.
            return null;
        }
        return (T)windowBase;
    }
}
