/*
 * Holds game-wide data of several kinds. Player values are saved through PlayerPrefs, runtime
 * flags are kept only in memory, and an item table is read from the gamedatas bundle. Two string
 * tables, settings and collection counts, are saved as JSON files through FileManager. The static
 * constructor reads the item table on the first use of the class, so the gamedatas bundle must be
 * loaded by then. Init then loads tips and both save files, and makes sure each mission has a
 * collection entry. Each save rewrites the whole file for its table.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// JSON shape for the config tables. Each row is a string array, and the code reads its first entry
/// as the row key.
/// </summary>
[Serializable]
public class GameDatas
{
    public GameData[] Infos;
}

[Serializable]
public class GameData
{
    public string[] Texts;
}

public static class GameDataManager
{
    /// <summary>
    /// Set by InitSettingData and null until then, so setting lookups need Init to have run first.
    /// </summary>
    public static Dictionary<string, string> m_SettingDic { get; private set; }
    public static Dictionary<string, string> m_CollectDic { get; private set; }
    
    /// <summary>
    /// In-memory markers. A key reads as true after SetOperation until ClearOperation runs, and
    /// unknown keys read as false.
    /// </summary>
    private static Dictionary<string, bool> m_OperationDic = new Dictionary<string, bool>();

    /// <summary>
    /// Item rows keyed by item name. GetItemInfo reads column 1 as the sprite name in the textures
    /// bundle and column 2 as the ItemType number.
    /// </summary>
    private static Dictionary<string, string[]> m_BagItemDic = new Dictionary<string, string[]>();



    /// <summary>
    /// 广告次数
    /// </summary>
    public static int AdCount
    {
        get
        {
            return PlayerPrefs.GetInt("AdCount", 0);
        }
        set
        {
            PlayerPrefs.SetInt("AdCount", value);
        }
    }

    public static bool IsApprise
    {
        get
        {
            // Bools are stored as ints with 1 for true. Any other stored value reads as false.
            return PlayerPrefs.GetInt("IsApprise", 0) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("IsApprise", value ? 1 : 0);
        }
    }

    public static bool IsAppriseLoading
    {
        get
        {
            return PlayerPrefs.GetInt("IsAppriseLoading", 0) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("IsAppriseLoading", value ? 1 : 0);
        }
    }

    public static bool ServerBackInfo = false;



    public static bool IsShowAd = true;

    public static bool IsOpenSound
    {
        get
        {
            // Sound is on when the key has never been saved.
            return PlayerPrefs.GetInt("Sound", 1) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("Sound",value? 1 : 0);
        }
    }

    public static int Language
    {
        get
        {
            // -1 means no language has been chosen yet. LanguageManager then picks one from the
            // system language and saves it here.
            return PlayerPrefs.GetInt("Language", -1);
        }
        set
        {
            PlayerPrefs.SetInt("Language", value);
        }
    }

    public static int Mission
    {
        get
        {
            return PlayerPrefs.GetInt("Mission", 0);
        }
        set
        {
            PlayerPrefs.SetInt("Mission", value);
        }
    }

    public static bool IsOpassMission
    {
        get
        {
            return PlayerPrefs.GetInt("IsOpassMission", 0) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("IsOpassMission", value ? 1:0);
        }
    }

    public static bool IsInGame = false;

    public static bool IsWhiteBag = false;

    public static bool IsGoogle = false;

    public static bool IsIOS = false;

    public static bool Is3839 = false;

    public static bool IsTapTap = false;

    public static bool IsMaoZhua = false;

    public static bool Is360GameHall = false;

    public static bool Is233 = false;

    public static bool IsOppo = false;

    public static bool IsVivo = true;

    public static int Gold
    {
        get
        {
            return PlayerPrefs.GetInt("Gold", 0);
        }
        set
        {
            PlayerPrefs.SetInt("Gold", value);
        }
    }

    public static float ScreenAspect
    {
        get
        {
            // Height over width. For example, a 1080 by 1920 portrait screen gives 1920 / 1080 ≈
            // 1.78.
            return Screen.height * 1.0f / Screen.width;
        }
    }

    static GameDataManager()
    {
        // Runs once, on the first access to any member of the class. Texts[0] becomes the key, so
        // a repeated item name makes Add throw.
        TextAsset Config = AssetBundleManager.Instance.LoadAsset<TextAsset>(AssetBundleNames.gamedatas, "BagItems");
        GameDatas Tmp = JsonUtility.FromJson<GameDatas>(Config.text);
        for (int i = 0; i < Tmp.Infos.Length; ++i)
        {
            m_BagItemDic.Add(Tmp.Infos[i].Texts[0], Tmp.Infos[i].Texts);
        }
    }

    public static void Init()
    {
        TextAsset Config = AssetBundleManager.Instance.LoadAsset<TextAsset>(AssetBundleNames.gamedatas, "TipConfig");
        TipManager.Instance.Init(Config);
        // Both save tables are loaded before SetAllCollect, which reads and writes m_CollectDic.
        InitSettingData();
        InitCollectData();
        SetAllCollect();
    }

    public static ItemInfo GetItemInfo(string ItemName)
    {
        string[] Data;
        if (m_BagItemDic.TryGetValue(ItemName,out Data))
        {
            // Column 2 must parse as an int or int.Parse throws. For example, a row [name, icon,
            // "2"] gives an item of ItemType 2 whose sprite is icon.
            return new ItemInfo(ItemName, (ItemType)int.Parse(Data[2]))
            {
                m_Sprite = AssetBundleManager.Instance.LoadAsset<Sprite>(AssetBundleNames.textures,Data[1])
            };
        }
        Debug.LogError("没有道具:" + ItemName + "的信息");
        return null;
    }

    public static void GamePause(int isPause, bool isSound = true)
    {
        // The int goes straight into Time.timeScale, so 0 freezes time and 1 resumes. The sound
        // flag is saved to PlayerPrefs on every call.
        Time.timeScale = isPause;
        IsOpenSound = isSound;
    }

    public static float getJumpTime(Vector3 pointV, Vector3 jumpV)
    {

        // The result is the larger axis distance divided by 320. For example, (0,0) to (160,640)
        // gives 640 / 320 = 2.
        float DistanceX = Mathf.Abs(pointV.x - jumpV.x);
        float DistanceY = Mathf.Abs(pointV.y - jumpV.y);
        float JumpSpeed = 320;
        return DistanceX < DistanceY ? DistanceY / JumpSpeed : DistanceX / JumpSpeed;
    }

    public static void RefreshAllGold()
    {
        // The root UI is always refreshed. The bag and store windows are refreshed only when
        // WindowManager returns an instance.
        UIRoot.Instance.RefreshGold();
        Window_Bag Window = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);
        if (Window != null)
        {
            Window.RefreshGoldCount();
        }
        Window_Store StoreWindow = WindowManager.Instance.GetWindow<Window_Store>(WindowName.Window_Store);
        if (StoreWindow != null)
        {
            StoreWindow.RefreshGoldCount();
        }
    }

    public static bool GetOperation(string key)
    {
        bool value = false;
        m_OperationDic.TryGetValue(key, out value);
        return value;
    }

    public static void SetOperation(string key)
    {
        m_OperationDic[key] = true;
    }

    public static void ClearOperation()
    {
        m_OperationDic.Clear();
    }

    #region Setting
    public static void InitSettingData()
    {
        Serialization<string, string> TmpData = null;

        // A read or parse exception is logged and shown as floating text. The code then falls
        // through to an empty table, so the settings start empty in memory until the next
        // SaveSetting rewrites the file.
        try
        {
            string FileContent = FileManager.ReadFile("Setting");
            TmpData = JsonUtility.FromJson<Serialization<string, string>> (FileContent);
        }
        catch (Exception e)
        {
            Debug.LogError("设置存档损坏！" + e);
            UIRoot.Instance.ShowFloatingText("设置存档损坏！");
        }

        if (TmpData == null)
        {
            m_SettingDic = new Dictionary<string, string>();
            Debug.Log("null");
        }
        else
        {
            m_SettingDic = TmpData.ToDictionary();
        }
    }
    public static string GetSetttingData(string Key, string defaultValue)
    {
        string Result;
        if (m_SettingDic.TryGetValue(Key, out Result))
        {
            return Result;
        }
        return defaultValue;
    }

    public static bool GetSetttingData(string Key, bool defaultValue = false)
    {
        string Result;
        if (m_SettingDic.TryGetValue(Key, out Result))
        {
            // Any non-empty stored string counts as true, including "0". A missing key gives
            // defaultValue.
            return !string.IsNullOrEmpty(Result);
        }
        return defaultValue;
    }

    public static void SaveSetting(string Key, string Value)
    {
        if (m_SettingDic.ContainsKey(Key))
        {
            m_SettingDic[Key] = Value;
        }
        else
        {
            m_SettingDic.Add(Key, Value);
        }
        // The whole table is serialized and written on every save, not just the changed key.
        string Content = JsonUtility.ToJson(new Serialization<string, string>(m_SettingDic));
        FileManager.WriteFile("Setting", Content);
    }
    public static void IsSaveSetting(string Key)
    {
        // Writes "0" only when the key is missing or empty. After that it reads as true through
        // the bool overload.
        if(!GetSetttingData(Key, false))
        {
            SaveSetting(Key, "0");
        }
    }
    #endregion

    public static void InitCollectData()
    {
        Serialization<string, string> TmpData = null;

        // Same steps as InitSettingData, but for the Collect file and m_CollectDic.
        try
        {
            string FileContent = FileManager.ReadFile("Collect");
            TmpData = JsonUtility.FromJson<Serialization<string, string>>(FileContent);
        }
        catch (Exception e)
        {
            Debug.LogError("设置存档损坏！" + e);
            UIRoot.Instance.ShowFloatingText("设置存档损坏！");
        }

        if (TmpData == null)
        {
            m_CollectDic = new Dictionary<string, string>();
            Debug.Log("null");
        }
        else
        {
            m_CollectDic = TmpData.ToDictionary();
        }
    }

    public static void SetAllCollect()
    {
        // Ensures the keys CollectM0 through CollectM(n-1) exist, where n is the number of
        // MissionName values. For example, 3 missions give CollectM0 to CollectM2. Entries that
        // are already non-empty keep their values.
        for (int i = 0; i < Enum.GetValues(typeof(MissionName)).Length; i++)
        {
            IsSaveCollect("CollectM" + i);
        }
    }

    public static string GetCollectData(string Key, string defaultValue)
    {
        string Result;
        if (m_CollectDic.TryGetValue(Key, out Result))
        {
            return Result;
        }
        return defaultValue;
    }

    public static bool GetCollectData(string Key, bool defaultValue = false)
    {
        string Result;
        if (m_CollectDic.TryGetValue(Key, out Result))
        {
            return !string.IsNullOrEmpty(Result);
        }
        return defaultValue;
    }

    public static void SaveCollect(string Key, string Value)
    {
        if (m_CollectDic.ContainsKey(Key))
        {
            m_CollectDic[Key] = Value;
        }
        else
        {
            m_CollectDic.Add(Key, Value);
        }
        string Content = JsonUtility.ToJson(new Serialization<string, string>(m_CollectDic));
        FileManager.WriteFile("Collect", Content);
    }

    public static void IsSaveCollect(string Key)
    {
        if (!GetCollectData(Key, false))
        {
            SaveCollect(Key, "0");
        }
    }

    public static void IsAddCollect(string Key)
    {
        // A missing key starts from 1, so the first call saves "2". An entry created by
        // SetAllCollect holds "0" and becomes "1". The stored value must parse as an int.
        int count = int.Parse(GetCollectData(Key, "1"));
        count++;
        SaveCollect(Key, count.ToString());
    }

}
