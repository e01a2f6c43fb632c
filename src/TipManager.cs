/*
 * Keeps the tip catalogue and the player's unlocked tip IDs for the whole game in one component
 * that creates itself. Init parses the catalogue from a JSON TextAsset into TipData and loads the
 * unlocked list from the "GameTips" file through FileManager. The queries then filter both
 * collections by the mission number, which is the part of each ID before its first underscore.
 * AddUnLockTip appends a new ID and rewrites the whole file. Init must run before any query,
 * because the queries read m_TipData and m_GameTips directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class TipManager : MonoBehaviour
{
    private static TipManager m_Instance;

    public static TipManager Instance
    {
        get
        {
            // Only logs a warning; the caller still receives the null reference.
            if (m_Instance == null)
            {
                Debug.LogWarning(" TipManager is NUll");
            }
            return m_Instance;
        }
    }

    /// <summary>
    /// Runs once, the first time the type is accessed. It builds a GameObject that survives scene
    /// loads; a UnityException is logged rather than rethrown.
    /// </summary>
    static TipManager()
    {
        try
        {
            GameObject go = new GameObject("TipManager");
            m_Instance = go.AddComponent<TipManager>();
            GameObject.DontDestroyOnLoad(go);
        }
        catch (UnityEngine.UnityException)
        {
            Debug.LogWarning("It looks like you have the TipManager on a GameObject in your scene. Please remove the script from your scene.");
        }
    }

    public TipData m_TipData;

    /// <summary>
    /// Unlocked tip IDs in the order they were unlocked; Init guarantees the list is not null.
    /// </summary>
    private List<string> m_GameTips;

    public void Init(TextAsset textAsset)
    {
        // A missing asset or a parse failure assigns null to m_TipData, replacing any earlier
        // catalogue.
        TipData tipData = null;
        if (textAsset != null)
        {
            try
            {
                tipData = JsonUtility.FromJson<TipData>(textAsset.text);
            }
            catch (System.Exception)
            {
                Debug.LogError("提示配置文件错误!");
            }
        }

        m_TipData = tipData;

        string GameTipsJson = FileManager.ReadFile("GameTips");
        try
        {
            m_GameTips = JsonUtility.FromJson<Serialization<string>>(GameTipsJson).ToList();
        }
        catch (System.Exception ex)
        {
            Debug.LogWarning(ex);
        }


        // If nothing was loaded, fall back to an empty list so the unlock queries can iterate
        // without further checks.
        if (m_GameTips == null)
        {
            m_GameTips = new List<string>();
        }
    }


    /// <summary>
    /// 获取所有提示的信息
    /// </summary>
    /// <returns></returns>
    public List<TipsInfo> GetAllTipsInfo()
    {
        return m_TipData.TipConfig;
    }

    /// <summary>
    /// 获取当前关卡所有提示的信息
    /// </summary>
    /// <returns></returns>
    public List<TipsInfo> GetNowMissionAllTipsInfo(int mission)
    {
        // Keeps the catalogue order of the matching entries.
        List<TipsInfo> info = new List<TipsInfo>();
        for (int i = 0; i < m_TipData.TipConfig.Count; i++)
        {
            if (m_TipData.TipConfig[i].GetMissionId() == mission)
            {
                info.Add(m_TipData.TipConfig[i]);
            }
        }

        // No match returns null instead of an empty list, so callers must test for null.
        if (info.Count > 0)
        {
            return info;
        }
        return null;
    }

    /// <summary>
    /// 获取当前关卡已解锁的提示
    /// </summary>
    /// <returns></returns>
    public List<string> GetMissionAreadyBuyTips(int mission)
    {
        // Matches on the number before the first underscore: "3_2" counts for mission 3. An ID
        // whose prefix is not a number yields 0 and matches only mission 0. The result keeps
        // unlock order.
        List<string> info = new List<string>();
        for (int i = 0; i < m_GameTips.Count; i++)
        {
            string id = m_GameTips[i];
            string[] Params = id.Split('_');
            string str = Params[0];
            int missionId = 0;
            int.TryParse(str, out missionId);

            if (missionId == mission)
            {
                info.Add(id);
            }
        }

        return info;
    }

    /// <summary>
    /// 是否解锁
    /// </summary>
    /// <param name="ID"></param>
    /// <returns></returns>
    public bool IsUnLock(string ID)
    {
        // Exact, case-sensitive comparison against every unlocked ID.
        bool isUnlock = false;

        for (int i = 0; i < m_GameTips.Count; i++)
        {
            if (m_GameTips[i] == ID)
            {
                isUnlock = true;
                break;
            }
        }


        return isUnlock;
    }

    /// <summary>
    /// 增加解锁
    /// </summary>
    /// <param name="ID"></param>
    private bool AddUnLock(string ID)
    {
        //遍历 如果没有ID
        bool isOk = false;

        // A duplicate ID is ignored and the file is left untouched. A new ID is appended, and the
        // whole list is serialized and written to "GameTips". The method returns true either way.
        for (int i = 0; i < m_GameTips.Count; i++)
        {
            if (m_GameTips[i] == ID)
            {
                isOk = true;
                break;
            }
        }

        if (isOk == false)
        {
            m_GameTips.Add(ID);
            string json = JsonUtility.ToJson(new Serialization<string>(m_GameTips));
            string path = "GameTips";

            FileManager.WriteFile(path, json);
        }

        return true;
    }


    /// <summary>
    /// Static entry point for the tip window. It goes through Instance, so it logs a warning if the
    /// singleton was never created.
    /// </summary>
    public static void AddUnLockTip(string ID)
    {
        Instance.AddUnLock(ID);
    }

    /// <summary>
    /// 根据ID获取信息
    /// </summary>
    /// <returns></returns>
    public TipsInfo GetTipInfoByID(string id)
    {
        return m_TipData.GetTipInfoByID(id);
    }
}

[Serializable]
public class TipData
{
    public List<TipsInfo> TipConfig;

    /// <summary>
    /// Returns the first entry with an equal ID, or null when none matches.
    /// </summary>
    public TipsInfo GetTipInfoByID(string id)
    {
        for (int i = 0; i < TipConfig.Count; i++)
        {
            if (TipConfig[i].ID == id)
            {
                return TipConfig[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Removes only the first matching entry; any later duplicates stay.
    /// </summary>
    public void RemoveTipInfoByID(string id)
    {
        for (int i = 0; i < TipConfig.Count; i++)
        {
            if (TipConfig[i].ID == id)
            {
                TipConfig.RemoveAt(i);
                break;
            }
        }
    }
}

[Serializable]
public class TipsInfo
{
    public string ID;
    public string PicName;
    public int UseGold;
    public string Condition;
    public string InScene;
    public string TipLanguage;

    /// <summary>
    /// Uses the same prefix rule as the unlocked-list filter: "12_1" gives 12. A non-numeric prefix
    /// gives 0 because a failed TryParse writes 0.
    /// </summary>
    public int GetMissionId()
    {
        string id = ID;
        string[] Params = id.Split('_');
        string str = Params[0];
        int missionId = 0;
        int.TryParse(str, out missionId);
        return missionId;
    }
}
