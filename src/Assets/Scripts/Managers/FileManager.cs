/*
 * Joins the name to Application.persistentDataPath with Path.Combine, so a rooted name replaces
 * that folder. WriteFile creates the file or replaces its whole content.
 */
using System.IO;
using UnityEngine;

// 存档文件读写（Application.persistentDataPath 下）
public static class FileManager
{
    static string GetPath(string Name)
    {
        return Path.Combine(Application.persistentDataPath, Name);
    }

    /// <summary>
    /// 读取文件，不存在时返回 null
    /// </summary>
    public static string ReadFile(string Name)
    {
        string FilePath = GetPath(Name);
        return File.Exists(FilePath) ? File.ReadAllText(FilePath) : null;
    }

    public static void WriteFile(string Name, string Content)
    {
        File.WriteAllText(GetPath(Name), Content);
    }
}
