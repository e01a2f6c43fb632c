// Stand-in for Unity's runtime services: Time, Input, Screen, Application, Debug, PlayerPrefs, coroutines
// (Coroutine, WaitForSeconds, WWW, AsyncOperation), the engine enums, and the message/activation machinery.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    public enum KeyCode { None = 0, Escape = 27 }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();
        public static Vector3 mousePosition => Host.MousePosition;
        /// <summary>
        /// Only button 0 can ever report a release in this stub, while Unity reports a release for
        /// each mouse button.
        /// </summary>
        public static bool GetMouseButtonUp(int button) => button == 0 && Host.MouseUp;
        public static bool GetKeyDown(KeyCode key) => s_KeysDown.Contains(key);
    }

    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4 }

    public static class Screen
    {
        /// <summary>
        /// The stub gives a fixed 640 by 1136 screen at 326 dpi, where Unity reports the real
        /// screen's size and density.
        /// </summary>
        public static int width => 640;
        public static int height => 1136;
        public static float dpi => 326;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
    }

    public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, IPhonePlayer = 8, Android = 11, WebGLPlayer = 17 }
    public enum SystemLanguage
    {
        Chinese = 6, English = 10, French = 14, German = 15, Japanese = 22, Korean = 23, Russian = 30,
        ChineseSimplified = 40, ChineseTraditional = 41
    }
    public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

    public static class Application
    {
        /// <summary>
        /// The stub always answers Android, where Unity gives the platform the player is actually
        /// running on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static string persistentDataPath => Host.PersistentDataPath;
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;

        public static SystemLanguage systemLanguage
        {
            get
            {
                string n = CultureInfo.CurrentCulture.Name;
                if (n.StartsWith("zh")) return n.Contains("Hant") || n.EndsWith("TW") || n.EndsWith("HK") || n.EndsWith("MO")
                    ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
                switch (CultureInfo.CurrentCulture.TwoLetterISOLanguageName)
                {
                    case "fr": return SystemLanguage.French;
                    case "de": return SystemLanguage.German;
                    case "ja": return SystemLanguage.Japanese;
                    case "ko": return SystemLanguage.Korean;
                    case "ru": return SystemLanguage.Russian;
                    default: return SystemLanguage.English;
                }
            }
        }

        /// <summary>
        /// The stub only logs and records the URL, where Unity opens it with the system's handler.
        /// </summary>
        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL: " + url);
            Host.OpenedUrls.Add(url);
        }

        /// <summary>
        /// The stub only raises a flag, where Unity shuts the running player down (and ignores the
        /// call in the editor).
        /// </summary>
        public static void Quit() => Host.QuitRequested = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Write(message, "", Console.Out);
        public static void LogWarning(object message) => Write(message, "Warning: ", Console.Out);
        public static void LogError(object message)
        {
            Write(message, "Error: ", Console.Error);
            Host.Errors.Add(message?.ToString() ?? "Null");
        }
        static void Write(object message, string prefix, TextWriter w)
        {
            string line = prefix + (message?.ToString() ?? "Null");
            Host.Logs.Add(line);
            w.WriteLine(line);
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, int> s_Ints;
        static string FilePath => Path.Combine(Host.PersistentDataPath, "playerprefs.json");
        static Dictionary<string, int> Ints => s_Ints ??= File.Exists(FilePath)
            ? JsonSerializer.Deserialize<Dictionary<string, int>>(File.ReadAllText(FilePath)) : new Dictionary<string, int>();
        internal static void Drop() => s_Ints = null;

        public static int GetInt(string key, int defaultValue) => Ints.TryGetValue(key, out int v) ? v : defaultValue;
        /// <summary>
        /// The stub rewrites the whole file on every call, where Unity keeps changes in memory
        /// until PlayerPrefs.Save or application quit.
        /// </summary>
        public static void SetInt(string key, int value)
        {
            Ints[key] = value;
            File.WriteAllText(FilePath, JsonSerializer.Serialize(s_Ints));
        }
    }

    public class UnityException : Exception { }

    public class YieldInstruction { }
    public class AsyncOperation : YieldInstruction
    {
        internal int m_DoneFrame;
        public bool isDone => Host.FrameCount >= m_DoneFrame;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;
        object m_Wait;
        int m_WaitFrame;
        float m_WaitUntil;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { m_Owner = owner; m_Stack.Push(routine); }

        bool Ready => m_Wait switch
        {
            WaitForSeconds _ => Time.time >= m_WaitUntil - 1e-4f,
            WWW w => w.isDone,
            AsyncOperation op => op.isDone,
            Coroutine c => c.m_Done,
            _ => Host.FrameCount > m_WaitFrame,
        };

        internal void Step()
        {
            if (m_Done || !Ready) return;
            while (!m_Done)
            {
                IEnumerator top = m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { m_Done = true; Messages.LogException(e); return; }
                if (m_Done) return;
                if (!moved)
                {
                    m_Stack.Pop();
                    if (m_Stack.Count == 0) m_Done = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { m_Stack.Push(nested); continue; }
                m_Wait = y;
                m_WaitFrame = Host.FrameCount;
                if (y is WaitForSeconds s) m_WaitUntil = Time.time + s.m_Seconds;
                return;
            }
        }
    }

    public sealed class WWW : IDisposable
    {
        static readonly System.Net.Http.HttpClient s_Client = new System.Net.Http.HttpClient();
        readonly System.Threading.Tasks.Task<(string text, string error)> m_Task;

        public WWW(string url) { m_Task = Get(url); }
        static async System.Threading.Tasks.Task<(string, string)> Get(string url)
        {
            try
            {
                using var response = await s_Client.GetAsync(url).ConfigureAwait(false);
                string body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                return response.IsSuccessStatusCode ? (body, null) : (body, (int)response.StatusCode + " " + response.ReasonPhrase);
            }
            catch (Exception e) { return ("", e.Message); }
        }

        public bool isDone => m_Task.IsCompleted;
        public string error => isDone ? m_Task.Result.error : null;
        public string text => isDone ? m_Task.Result.text : "";
        public void Dispose() { }
    }

    // Finds the messages (Awake, Start, Update, DoFail ...) by name, private ones too, as Unity does.
    internal static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo> s_Cache = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Find(Type type, string name)
        {
            if (s_Cache.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition);
            return s_Cache[(type, name)] = m;
        }

        internal static void Send(MonoBehaviour target, string name, object arg = null)
        {
            MethodInfo m = Find(target.GetType(), name);
            if (m == null) return;
            try { m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { LogException(e.InnerException); }
        }

        internal static void LogException(Exception e) => Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
    }

    // Awake/OnEnable/OnDisable as objects become active or inactive in the hierarchy.
    internal static class Lifecycle
    {
        internal static IEnumerable<GameObject> Tree(GameObject root)
        {
            yield return root;
            foreach (Transform c in root.m_Transform.m_Children.ToArray())
                foreach (GameObject g in Tree(c.m_GameObject)) yield return g;
        }

        internal static void ChangeActivation(GameObject root, Action change)
        {
            List<GameObject> objects = Tree(root).ToList();
            bool[] before = objects.Select(g => g.activeInHierarchy).ToArray();
            change();
            for (int i = 0; i < objects.Count; i++)
                if (before[i] && !objects[i].activeInHierarchy)
                    foreach (Component c in objects[i].m_Components.ToArray())
                        if (c is MonoBehaviour mb) { Deactivate(mb); StopCoroutines(mb); }
            for (int i = 0; i < objects.Count; i++)
                if (!before[i] && objects[i].activeInHierarchy)
                    foreach (Component c in objects[i].m_Components.ToArray())
                        if (c is MonoBehaviour mb && objects[i].activeInHierarchy) Activate(mb);
        }

        internal static void Activate(MonoBehaviour mb)
        {
            if (mb.m_Destroyed) return;
            if (!mb.m_Awoken) { mb.m_Awoken = true; Messages.Send(mb, "Awake"); }
            if (mb.m_Enabled && !mb.m_OnEnabled && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy)
            {
                mb.m_OnEnabled = true;
                Messages.Send(mb, "OnEnable");
            }
        }

        internal static void Deactivate(MonoBehaviour mb)
        {
            if (!mb.m_OnEnabled) return;
            mb.m_OnEnabled = false;
            Messages.Send(mb, "OnDisable");
        }

        internal static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (Coroutine c in Host.s_Coroutines)
                if (ReferenceEquals(c.m_Owner, mb)) c.m_Done = true;
        }

        internal static void SetInScene(GameObject root, bool inScene)
        {
            foreach (GameObject g in Tree(root))
            {
                g.m_InScene = inScene;
                foreach (Component c in g.m_Components)
                    if (c is MonoBehaviour mb && inScene) Host.s_Behaviours.Add(mb);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed) return;
            if (obj is GameObject go)
            {
                List<GameObject> objects = Tree(go).ToList();
                foreach (GameObject g in objects)
                    foreach (Component c in g.m_Components.ToArray())
                        if (c is MonoBehaviour mb) { Deactivate(mb); StopCoroutines(mb); }
                foreach (GameObject g in objects)
                    foreach (Component c in g.m_Components.ToArray())
                        if (c is MonoBehaviour mb && mb.m_Awoken) Messages.Send(mb, "OnDestroy");
                foreach (GameObject g in objects)
                {
                    g.m_Destroyed = true;
                    foreach (Component c in g.m_Components) c.m_Destroyed = true;
                    Host.s_Objects.Remove(g);
                }
                go.m_Transform.m_Parent?.m_Children.Remove(go.m_Transform);
            }
            else if (obj is Component comp && !(comp is Transform))
            {
                if (comp is MonoBehaviour mb)
                {
                    Deactivate(mb);
                    StopCoroutines(mb);
                    if (mb.m_Awoken) Messages.Send(mb, "OnDestroy");
                }
                comp.m_Destroyed = true;
                comp.m_GameObject.m_Components.Remove(comp);
            }
            else obj.m_Destroyed = true;
        }
    }
}
