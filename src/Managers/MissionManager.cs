/*
 * Coordinates the on-screen UI layers: one current mission, a stack of full panels, and a
 * z-ordered list of pop-ups. Missions and bag pop-ups are built from prefabs loaded through
 * AssetBundleManager, parented under panels that UIRoot supplies, and cached by name. Ordinary
 * pop-ups arrive already built and are only registered and reparented. Init must run after
 * UIRoot.Instance exists, because every opening path parents objects under m_MissionPanel or
 * m_PopPanel. Fade transitions and pop-up backgrounds are handed to UIRoot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MissionManager : MonoBehaviour
{
    private static MissionManager m_Instance;

    /// <summary>
    /// Bag pop-ups stay alive after closing and are reused by name until DestroyBagPop removes
    /// them.
    /// </summary>
    Dictionary<string, BagPopBase> m_BagPopDic = new Dictionary<string, BagPopBase>();
    Dictionary<string, PopBase> m_PopDic = new Dictionary<string, PopBase>();
    Dictionary<MissionName, MissionBase> m_MissionDic = new Dictionary<MissionName, MissionBase>();
    /// <summary>
    /// Prefab cache keyed by the enum name, so a mission destroyed by CloseMissionNow is
    /// re-instantiated without another asset-bundle load.
    /// </summary>
    Dictionary<string, GameObject> m_MissionPrefabDic = new Dictionary<string, GameObject>();

    Stack<PanelBase> m_PanelCloseStacks = new Stack<PanelBase>();
    /// <summary>
    /// List order is z-order: the last element is the front pop-up that ClosePop closes.
    /// </summary>
    List<PopBase> m_OpenedPops = new List<PopBase>();

    /// <summary>
    /// Lazily attaches the manager to the GameManager object on first access; Init is not called
    /// here.
    /// </summary>
    public static MissionManager Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = GameManager.Instance.gameObject.AddComponent<MissionManager>();
            }
            return m_Instance;
        }
    }

    public RectTransform m_MissionPanel { get; private set; }
    public RectTransform m_PopPanel { get; private set; }

    public MissionBase m_MissionNow { get; private set; }

    public void Init()
    {
        m_MissionPanel = UIRoot.Instance.m_MissionPanel;
        m_PopPanel = UIRoot.Instance.m_PopPanel;
    }
    public void ClearAll()
    {
        foreach (var v in m_MissionDic)
        {
            Destroy(v.Value.gameObject);
        }
        m_MissionDic.Clear();
        DestroyAllPop();
    }

    public void OpenMission(MissionName Name)
    {
        // Closing destroys the current mission and removes it from m_MissionDic, so reopening the
        // same name rebuilds it from the cached prefab.
        if (m_MissionNow != null)
        {
            CloseMissionNow();
        }

        if (!m_MissionDic.TryGetValue(Name, out MissionBase missionBase))
        {
            if (!m_MissionPrefabDic.TryGetValue(Name.ToString(), out GameObject prefab))
            {
                prefab = AssetBundleManager.Instance.LoadAsset<GameObject>(AssetBundleNames.prefabs, Name.ToString());
                m_MissionPrefabDic.Add(Name.ToString(), prefab);
            }

            missionBase = Instantiate(prefab).GetComponent<MissionBase>();
            missionBase.transform.SetParent(m_MissionPanel, false);
            missionBase.Init(Name);
            m_MissionDic.Add(Name, missionBase);
            // Operation state in GameDataManager is cleared only when a mission instance is
            // created, not when a cached one is reopened.
            GameDataManager.ClearOperation();
        }
        m_MissionNow = missionBase;
        missionBase.Open();
    }

    public void CloseMissionNow()
    {
        m_MissionNow.Close();
        m_MissionDic.Remove(m_MissionNow.m_MissionName);
        Destroy(m_MissionNow.gameObject);
        m_MissionNow = null;
    }

    #region 其它面板
    public void OpenPanel(PanelBase PanelBase)
    {
        // Pushed before any fade starts, so ClosePanel can pop it even while the open transition
        // is still running.
        m_PanelCloseStacks.Push(PanelBase);
        // Index 0 selects a fade through black on open, and ClosePanel uses index 1 for close. The
        // panel opens inside the callback, once the cover is fully black, and the fade-out starts
        // right after.
        if (PanelBase.m_IsDrakOpenClose[0])
        {
            UIRoot.Instance.ShowBlack(false, () =>
            {
                PanelBase.Open();
                UIRoot.Instance.HideBlack(false);
            });
        }
        else
        {
            PanelBase.Open();
        }
    }
    public void ClosePanel()
    {
        // Stack.Pop throws on an empty stack, so each call needs a matching earlier OpenPanel.
        var Panel = m_PanelCloseStacks.Pop();
        if (Panel.m_IsDrakOpenClose[1])
        {
            UIRoot.Instance.ShowBlack(false, () =>
            {
                Panel.Close();
                UIRoot.Instance.HideBlack(false);
            });
        }
        else
        {
            Panel.Close();
        }
    }
    public void CloseAllPanel()
    {
        while (m_PanelCloseStacks.Count > 0)
        {
            var panel = m_PanelCloseStacks.Pop();
            // Closes newest first, with no black transition.
            panel.Close();
        }
    }
    #endregion

    #region  PopPanel相关
    /// <summary>
    /// 打开一个PopBase 
    /// </summary>
    public void OpenPop(PopBase PopBase)
    {
        // Registration is by GameObject name, so a second pop-up with the same name is neither
        // added nor reparented, and only the first registration sets the position.
        if (!m_PopDic.ContainsKey(PopBase.name))
        {
            m_PopDic.Add(PopBase.name, PopBase);
            PopBase.transform.SetParent(m_PopPanel, false);
            PopBase.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 118);
        }
        // Remove then Add moves an already open pop-up to the front, e.g. reopening A in [A, B]
        // gives [B, A].
        m_OpenedPops.Remove(PopBase);
        m_OpenedPops.Add(PopBase);
        UIRoot.Instance.ShowPops(PopBase.m_ShowBG);
        // Runs after ShowPops has moved the background to the end of its siblings, so the pop-up
        // is drawn in front of it.
        PopBase.transform.SetAsLastSibling();
        PopBase.Open();
    }

    public void OpenBagPop(string BagPopName)
    {
        if (!m_BagPopDic.TryGetValue(BagPopName, out BagPopBase bagPopBase))
        {
            GameObject prefab = AssetBundleManager.Instance.LoadAsset<GameObject>(AssetBundleNames.prefabs, BagPopName);
            bagPopBase = Instantiate(prefab).GetComponent<BagPopBase>();
            bagPopBase.Init(BagPopName);
            m_BagPopDic.Add(BagPopName, bagPopBase);
            bagPopBase.transform.SetParent(m_PopPanel, false);
            bagPopBase.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 118);
        }
        m_OpenedPops.Remove(bagPopBase);
        m_OpenedPops.Add(bagPopBase);
        UIRoot.Instance.ShowPops(bagPopBase.m_ShowBG);
        bagPopBase.transform.SetAsLastSibling();
        bagPopBase.Open();
    }

    public void ClosePop()
    {
        if (m_OpenedPops.Count <= 0) return;
        m_OpenedPops[m_OpenedPops.Count - 1].Close();
        m_OpenedPops.RemoveAt(m_OpenedPops.Count - 1);
        if (m_OpenedPops.Count <= 0)
        {
            UIRoot.Instance.HidePops();
        }
        else
        {
            bool showbg = false;
            for (int i = 0; i < m_OpenedPops.Count; i++)
            {
                // The background stays on if any remaining pop-up wants it, e.g. closing B(false)
                // from [A(true), B(false)] leaves it on.
                showbg |= m_OpenedPops[i].m_ShowBG;
            }
            UIRoot.Instance.m_PopBGTrans.GetComponent<UnityEngine.UI.Image>().enabled = showbg;
            m_OpenedPops[m_OpenedPops.Count - 1].transform.SetAsLastSibling();
        }
    }

    public void CloseAllPop()
    {
        for (int i = 0; i < m_OpenedPops.Count; i++)
        {
            m_OpenedPops[i].Close();
        }
        m_OpenedPops.Clear();
        UIRoot.Instance.HidePops();
    }

    public void DestroyAllPop()
    {
        // Only pop-ups registered through OpenPop are destroyed; bag pop-ups stay in m_BagPopDic
        // until DestroyBagPop.
        foreach (var v in m_PopDic.Values)
        {
            Destroy(v.gameObject);
        }
        m_OpenedPops.Clear();
        m_PopDic.Clear();
        UIRoot.Instance.HidePops();
    }
    public void DestroyBagPop(string Name)
    {
        // Unknown names are ignored.
        if (m_BagPopDic.ContainsKey(Name))
        {
            Destroy(m_BagPopDic[Name].gameObject);
            m_BagPopDic.Remove(Name);
        }
    }
    #endregion
}
