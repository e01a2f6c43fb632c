/*
 * Builds a text table for one language from the LanguageText rows in the gamedatas bundle and
 * looks up strings by id. The chosen language is kept in GameDataManager.Language.
 */
using UnityEngine;
using System.Collections.Generic;

public class LanguageManager
{
    private static LanguageManager m_Instance;

    private int m_LanguageNow = 0;
    private Dictionary<string, string> m_TextDic = new Dictionary<string, string>();

    public static LanguageManager Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new LanguageManager();
            }
            return m_Instance;
        }
    }

    public void Init()
    {
        RefreshTexts();
    }

    public void RefreshTexts()
    {
        // On first run the system language becomes a column index and is saved, so later runs keep
        // that column even if the system language changes.
        if (GameDataManager.Language == -1)
        {
            GameDataManager.Language = GetNowLanguage();
        }
        m_LanguageNow = GameDataManager.Language;
        m_TextDic.Clear();
        TextAsset Config = AssetBundleManager.Instance.LoadAsset<TextAsset>(AssetBundleNames.gamedatas, "LanguageText");
        GameDatas Tmp = JsonUtility.FromJson<GameDatas>(Config.text);
        for (int i = 0; i < Tmp.Infos.Length; ++i)
        {
            // Column 0 is the id and the saved language picks the column. For example, language 2
            // reads Texts[2]. Each row needs that column, and a repeated id makes Add throw.
            m_TextDic.Add(Tmp.Infos[i].Texts[0], Tmp.Infos[i].Texts[m_LanguageNow]);
        }
    }

    public string GetText(string id)
    {
        string result = string.Empty;
        // A missing id logs an error and returns an empty string.
        if (!m_TextDic.TryGetValue(id, out result))
        {
            Debug.LogError(string.Format("ID = {0} Language Not Found", id));
            result = string.Empty;
        }
        return result;
    }

    private int GetNowLanguage()
    {
        // Maps the system language to a column index from 1 to 7. Any language not listed falls
        // back to 2, the same column as English.
        switch (Application.systemLanguage)
        {

            case SystemLanguage.ChineseSimplified:
            case SystemLanguage.Chinese:
            case SystemLanguage.ChineseTraditional:
                return 1;

            case SystemLanguage.English:
                return 2;

            case SystemLanguage.Japanese:
                return 3;

            case SystemLanguage.Russian:
                return 4;

            case SystemLanguage.French:
                return 5;

            case SystemLanguage.German:
                return 6;

            case SystemLanguage.Korean:
                return 7;

            default:
                return 2;

        }
    }

}
