// Stand-in for the Unity player loop: the host-facing API the Player and the tests drive the game with
// (frames, input, tags, the scene's roots, logs). Reset is a fresh scene: objects kept by DontDestroyOnLoad stay.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Drives the stub engine one frame at a time. Frame advances Time, sends Start once and then
    /// Update to each running behaviour, steps live coroutines, raises TweenStep and sends
    /// LateUpdate. It then destroys the queued objects and clears the one-frame input. Reset hands
    /// each root not marked DontDestroyOnLoad to Lifecycle.DestroyNow and clears time, input, logs
    /// and prefs.
    /// </summary>
    public static class Host
    {
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();      // scene roots, in order
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static readonly List<Object> s_DestroyQueue = new List<Object>();
        internal static int FrameCount;
        static string s_PersistentDataPath;

        public static event Action TweenStep;
        public static event Action Resetting;
        public static readonly List<string> Errors = new List<string>();
        public static readonly List<string> Logs = new List<string>();
        public static readonly List<string> OpenedUrls = new List<string>();
        public static readonly List<string> PlayedSounds = new List<string>();   // clips given to AudioSource.PlayOneShot
        public static bool QuitRequested { get; internal set; }
        public static Vector3 MousePosition { get; set; }
        public static bool MouseUp { get; set; }
        public static void KeyDown(KeyCode k) => Input.s_KeysDown.Add(k);

        public static string PersistentDataPath
        {
            get => Directory.CreateDirectory(s_PersistentDataPath ??= Path.Combine(AppContext.BaseDirectory, "PersistentData")).FullName;
            set { s_PersistentDataPath = value; PlayerPrefs.Drop(); }
        }

        public static IEnumerable<GameObject> Roots => s_Objects.Where(g => !g.m_Destroyed).ToList();
        public static IEnumerable<Transform> Children(Transform t) => t.m_Children.ToList();
        internal static IEnumerable<GameObject> AllObjects => Roots.SelectMany(Lifecycle.Tree);

        public static void SetTag(GameObject go, string tag) => go.m_Tag = tag;

        public static void Reset()
        {
            foreach (GameObject g in Roots) if (!g.m_DontDestroy) Lifecycle.DestroyNow(g);
            s_Objects.RemoveAll(g => g.m_Destroyed);
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
            s_Coroutines.Clear();
            s_DestroyQueue.Clear();
            Time.time = Time.deltaTime = 0;
            Time.timeScale = 1;
            MousePosition = Vector3.zero;
            MouseUp = false;
            Input.s_KeysDown.Clear();
            QuitRequested = false;
            Errors.Clear();
            Logs.Clear();
            OpenedUrls.Clear();
            PlayedSounds.Clear();
            PlayerPrefs.Drop();
            Resetting?.Invoke();
        }

        public static void Frame(float step)
        {
            FrameCount++;
            Time.deltaTime = step * Time.timeScale;
            Time.time += Time.deltaTime;
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
            MonoBehaviour[] behaviours = s_Behaviours.ToArray();
            foreach (MonoBehaviour mb in behaviours)
                if (Runs(mb) && !mb.m_Started) { mb.m_Started = true; Messages.Send(mb, "Start"); }
            foreach (MonoBehaviour mb in behaviours)
                if (Runs(mb) && mb.m_Started) Messages.Send(mb, "Update");
            foreach (Coroutine c in s_Coroutines.ToArray())
                if (!c.m_Done && c.m_Owner.Alive && c.m_Owner.m_GameObject.activeInHierarchy) c.Step();
            s_Coroutines.RemoveAll(c => c.m_Done);
            try { TweenStep?.Invoke(); }
            catch (Exception e) { Messages.LogException(e); }
            foreach (MonoBehaviour mb in behaviours)
                if (Runs(mb) && mb.m_Started) Messages.Send(mb, "LateUpdate");
            while (s_DestroyQueue.Count > 0)
            {
                Object o = s_DestroyQueue[0];
                s_DestroyQueue.RemoveAt(0);
                Lifecycle.DestroyNow(o);
            }
            MouseUp = false;
            Input.s_KeysDown.Clear();
        }

        static bool Runs(MonoBehaviour mb) => !mb.m_Destroyed && mb.m_Enabled && mb.m_Awoken && mb.m_GameObject.activeInHierarchy;

        public static void Run(float seconds, float step = 1f / 30)
        {
            // The small margin keeps float drift from adding a frame: 1 second at the default 1/30
            // step runs 30 frames, because the running total near 1.0 already fails t < 0.9999.
            for (float t = 0; t < seconds - 1e-4f; t += step) Frame(step);
        }

        public static void SendApplicationPause(bool paused)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (Runs(mb)) Messages.Send(mb, "OnApplicationPause", paused);
        }
    }
}
