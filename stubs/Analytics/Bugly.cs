// Stand-in for the Bugly crash-report SDK (BuglyAgent, LogSeverity): it only logs what it gets.
using UnityEngine;

public enum LogSeverity { LogInfo = 1 }

public static class BuglyAgent
{
    public static void ConfigDebugMode(bool enable) { }
    public static void InitWithAppId(string appId) => Debug.Log("Bugly: init " + appId);
    public static void EnableExceptionHandler() { }
    public static void PrintLog(LogSeverity level, string format, params object[] args)
        => Debug.Log("Bugly: " + (args == null || args.Length == 0 ? format : string.Format(format, args)));
}
