// Stand-in of the Unity player's frame loop, and the host's side of it: run frames, set input, register scenes.
// Also Time, Application, Screen and Debug, which the loop drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Drives simulated frames for scene objects in a fixed order: each RunFrame advances Time,
    /// runs due destroys, swaps in a requested scene by destroying non-persistent roots and calling
    /// its registered builder, then calls Start, FixedUpdate with a physics step, Update, due
    /// Invokes, coroutines, the OnUpdate event, LateUpdate, canvas rebuilds, destroys, OnGUI and
    /// end-of-frame coroutines. Script messages are found by reflection up the type chain and
    /// cached per type and name, and their exceptions are logged, not thrown. Destroying walks the
    /// object tree and calls OnDestroy only on awoken behaviours. Reset clears the static lists and
    /// the other classes' state.
    /// </summary>
    public static class PlayerLoop
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        private static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        private static string pendingScene;

        /// <summary>Called once a frame after the scripts' Update and the coroutines (tweens, skeletons).</summary>
        public static event Action OnUpdate;

        /// <summary>Called by Reset, so that other stand-ins drop their own state with the engine's.</summary>
        public static event Action OnReset;

        /// <summary>Set by Application.Quit: the host saves and ends.</summary>
        public static bool QuitRequested { get; internal set; }

        public static string ActiveScene { get; private set; } = "";

        internal sealed class PendingInvoke
        {
            public readonly MonoBehaviour owner;
            public readonly string method;
            public readonly float at;

            public PendingInvoke(MonoBehaviour owner, string method, float at)
            {
                this.owner = owner;
                this.method = method;
                this.at = at;
            }
        }

        /// <summary>A fresh engine: no objects, time at zero, PlayerPrefs read again from persistentDataPath.</summary>
        public static void Reset()
        {
            roots.Clear();
            behaviours.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            sceneBuilders.Clear();
            pendingScene = null;
            ActiveScene = "";
            QuitRequested = false;
            Time.Reset();
            // Seeds the generator with a fixed value so runs repeat; Unity seeds it differently at
            // each start.
            Random.InitState(1);
            Application.targetFrameRate = 30;
            Resources.Reset();
            PlayerPrefs.Reset();
            Input.Reset();
            Physics2D.Reset();
            OnReset?.Invoke();
        }

        public static void RegisterScene(string sceneName, Action builder)
        {
            sceneBuilders[sceneName] = builder;
        }

        internal static void RequestScene(string sceneName)
        {
            if (!sceneBuilders.ContainsKey(sceneName))
            {
                throw new ArgumentException("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
            }
            pendingScene = sceneName;
        }

        /// <summary>Loads a scene at once (the host's start); the game's own loads take effect at the next frame.</summary>
        public static void LoadSceneNow(string sceneName)
        {
            RequestScene(sceneName);
            SwitchScene();
        }

        private static void SwitchScene()
        {
            string sceneName = pendingScene;
            pendingScene = null;
            foreach (GameObject go in roots.ToArray())
            {
                if (!go.dontDestroyOnLoad)
                {
                    DestroyNow(go);
                }
            }
            ActiveScene = sceneName;
            Debug.Log("[scene] " + sceneName);
            sceneBuilders[sceneName]();
        }

        public static void RunFrame()
        {
            Time.Step();
            // What was destroyed between frames (by the host's own calls) is gone before this frame's scripts run.
            RunDestroys();
            Input.NextFrame();
            if (pendingScene != null)
            {
                SwitchScene();
            }
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.live && !mb.started && !mb.destroyed)
                {
                    mb.started = true;
                    if (Invoke(mb, "Start", null, out _) is IEnumerator routine)
                    {
                        mb.StartCoroutine(routine);
                    }
                }
            }
            RunPhysics();
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.live && mb.started && !mb.destroyed)
                {
                    Invoke(mb, "Update", null, out _);
                }
            }
            RunInvokes();
            RunCoroutines(false);
            try
            {
                OnUpdate?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.live && mb.started && !mb.destroyed)
                {
                    Invoke(mb, "LateUpdate", null, out _);
                }
            }
            Canvas.WillRenderCanvases();
            RunDestroys();
            // The immediate-mode GUI, once a frame after the frame is drawn, before the end-of-frame coroutines.
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                // Unity calls OnGUI once per GUI event, usually several times a frame; here it
                // runs once a frame with no event set up.
                if (mb.live && mb.started && !mb.destroyed)
                {
                    Invoke(mb, "OnGUI", null, out _);
                }
            }
            RunCoroutines(true);
        }

        /// <summary>One fixed step a frame, as long as the frame's scaled time: FixedUpdate, then the 2D physics.</summary>
        private static void RunPhysics()
        {
            // Unity runs FixedUpdate zero or more times a frame at fixedDeltaTime; this runs it
            // once with the frame's deltaTime, and not at all while timeScale is zero.
            if (Time.deltaTime <= 0f)
            {
                return;
            }
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.live && mb.started && !mb.destroyed)
                {
                    Invoke(mb, "FixedUpdate", null, out _);
                }
            }
            Physics2D.Step(Time.deltaTime);
        }

        public static void RunSeconds(float seconds)
        {
            int frames = Mathf.CeilToInt(seconds * Application.targetFrameRate);
            for (int i = 0; i < frames && !QuitRequested; i++)
            {
                RunFrame();
            }
        }

        /// <summary>Runs frames until the condition holds or the time runs out; true when it held.</summary>
        public static bool RunUntil(Func<bool> condition, float seconds)
        {
            float end = Time.realtimeSinceStartup + seconds;
            while (!condition())
            {
                if (Time.realtimeSinceStartup >= end || QuitRequested)
                {
                    return false;
                }
                RunFrame();
            }
            return true;
        }

        private static void RunInvokes()
        {
            foreach (PendingInvoke inv in invokes.ToArray())
            {
                if (Time.time < inv.at)
                {
                    continue;
                }
                invokes.Remove(inv);
                if (inv.owner && inv.owner.gameObject.activeInHierarchy)
                {
                    Invoke(inv.owner, inv.method, null, out _);
                }
            }
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.coroutines.Count == 0 || mb.destroyed)
                {
                    continue;
                }
                foreach (Coroutine co in mb.coroutines.ToArray())
                {
                    if (co.Ready(endOfFrame))
                    {
                        co.Advance();
                    }
                }
            }
        }

        private static void RunDestroys()
        {
            foreach (KeyValuePair<Object, float> pair in destroyQueue.ToArray())
            {
                if (pair.Value <= Time.time)
                {
                    destroyQueue.Remove(pair);
                    DestroyNow(pair.Key);
                }
            }
        }

        internal static void QueueDestroy(Object obj, float t)
        {
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy)
                {
                    HierarchyDeactivated(go);
                }
                DestroyTree(go);
                Transform parent = go.transform.parent;
                if (parent != null)
                {
                    parent.children.Remove(go.transform);
                }
                roots.Remove(go);
            }
            else if (obj is Component c)
            {
                if (c is Transform)
                {
                    DestroyNow(c.gameObject);
                    return;
                }
                if (c is MonoBehaviour mb)
                {
                    Disable(mb);
                    DestroyBehaviour(mb);
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    DestroyBehaviour(mb);
                }
                c.destroyed = true;
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                DestroyTree(child.gameObject);
            }
            go.destroyed = true;
        }

        private static void DestroyBehaviour(MonoBehaviour mb)
        {
            mb.StopAllCoroutines();
            invokes.RemoveAll(i => i.owner == mb);
            if (mb.awoken)
            {
                Invoke(mb, "OnDestroy", null, out _);
            }
            behaviours.Remove(mb);
        }

        /// <summary>Awake (once) then OnEnable, for a behaviour on an active object.</summary>
        internal static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Invoke(mb, "Awake", null, out _);
            }
            if (mb.enabledField && !mb.live && !mb.destroyed && mb.gameObject.activeInHierarchy)
            {
                mb.live = true;
                Invoke(mb, "OnEnable", null, out _);
            }
        }

        internal static void Disable(MonoBehaviour mb)
        {
            if (mb.live)
            {
                mb.live = false;
                Invoke(mb, "OnDisable", null, out _);
            }
        }

        internal static void HierarchyActivated(GameObject go)
        {
            if (!go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb && !c.destroyed)
                {
                    Wake(mb);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                HierarchyActivated(child.gameObject);
            }
        }

        internal static void HierarchyDeactivated(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    mb.StopAllCoroutines();
                    Disable(mb);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                HierarchyDeactivated(child.gameObject);
            }
        }

        /// <summary>A built copy joins the scene: its objects stop being assets and its scripts are registered.</summary>
        internal static void EnterScene(GameObject root)
        {
            root.isAsset = false;
            roots.Add(root);
            Register(root);
        }

        private static void Register(GameObject go)
        {
            go.isAsset = false;
            foreach (Component c in go.components)
            {
                if (c is MonoBehaviour mb)
                {
                    behaviours.Add(mb);
                }
            }
            foreach (Transform child in go.transform.children)
            {
                Register(child.gameObject);
            }
        }

        internal static IEnumerable<GameObject> AllSceneObjects()
        {
            foreach (GameObject root in roots.ToArray())
            {
                foreach (GameObject go in Walk(root))
                {
                    yield return go;
                }
            }
        }

        private static IEnumerable<GameObject> Walk(GameObject go)
        {
            if (go.destroyed)
            {
                yield break;
            }
            yield return go;
            foreach (Transform child in go.transform.children.ToArray())
            {
                foreach (GameObject g in Walk(child.gameObject))
                {
                    yield return g;
                }
            }
        }

        /// <summary>The root objects of the scene, in order (for the host's screen).</summary>
        public static IReadOnlyList<GameObject> Roots
        {
            get { return roots; }
        }

        private static MethodInfo FindMethod(Type type, string name, bool withArgument)
        {
            if (methods.TryGetValue((type, name + withArgument), out MethodInfo found))
            {
                return found;
            }
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length == (withArgument ? 1 : 0))
                    {
                        found = m;
                        break;
                    }
                }
            }
            if (found == null && withArgument)
            {
                found = FindMethod(type, name, false);
            }
            methods[(type, name + withArgument)] = found;
            return found;
        }

        internal static object Invoke(MonoBehaviour mb, string name, object argument, out bool found)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, argument != null);
            found = m != null;
            if (m == null)
            {
                return null;
            }
            try
            {
                return m.Invoke(mb, m.GetParameters().Length == 1 ? new[] { argument } : null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        internal static bool CallByName(MonoBehaviour mb, string name, object argument)
        {
            object result = Invoke(mb, name, argument, out bool found);
            if (result is IEnumerator routine)
            {
                mb.StartCoroutine(routine);
            }
            return found;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }
        static float scale = 1f;

        /// <summary>A value below zero is ignored and the old one kept, as in Unity.</summary>
        public static float timeScale
        {
            get { return scale; }
            set
            {
                if (value >= 0f)
                {
                    scale = value;
                }
            }
        }

        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = time = realtimeSinceStartup = 0f;
            frameCount = 0;
            timeScale = 1f;
        }

        internal static void Step()
        {
            // Both deltas come from targetFrameRate, not the clock: at 30 a frame is 1/30 s.
            // realtimeSinceStartup adds that same step, so unlike Unity it counts simulated time,
            // and RunUntil's limit is simulated seconds.
            unscaledDeltaTime = 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 30);
            deltaTime = unscaledDeltaTime * timeScale;
            time += deltaTime;
            realtimeSinceStartup += unscaledDeltaTime;
            frameCount++;
        }
    }

    public static class Application
    {
        /// <summary>
        /// Unity's default is -1, the platform's own rate; here it is 30, which Time.Step uses as
        /// frames per second.
        /// </summary>
        public static int targetFrameRate { get; set; } = 30;

        public static string persistentDataPath
        {
            get
            {
                // Unity returns a fixed per-platform folder; here it is the GAME_DATA environment
                // variable, or a "save" folder under the working directory, made absolute.
                string dir = Environment.GetEnvironmentVariable("GAME_DATA");
                return System.IO.Path.GetFullPath(string.IsNullOrEmpty(dir) ? "save" : dir);
            }
        }

        public static string identifier
        {
            // A fixed value, where Unity returns the bundle identifier set for the build.
            get { return "com.example.strategygame"; }
        }

        public static event Action<string, string, LogType> logMessageReceived;

        internal static void Log(string message, string stack, LogType type)
        {
            logMessageReceived?.Invoke(message, stack, type);
        }

        public static void Quit()
        {
            Debug.Log("[application] quit");
            // Unity ends the player here; this only sets a flag that RunSeconds and RunUntil stop
            // on and the host reads.
            PlayerLoop.QuitRequested = true;
        }
    }

    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public static class Screen
    {
        public static int width
        {
            // A fixed size, unlike Unity, which reports the current window or display resolution.
            get { return 1370; }
        }

        public static int height
        {
            get { return 768; }
        }
    }

    public static class Debug
    {
        /// <summary>Where the log goes; the host prints it, a test may silence it.</summary>
        public static bool echo = true;

        private static void Write(string text, LogType type)
        {
            if (echo)
            {
                Console.WriteLine(text);
            }
            Application.Log(text, "", type);
        }

        public static void Log(object message)
        {
            Write(message?.ToString() ?? "Null", LogType.Log);
        }

        public static void LogWarning(object message)
        {
            Write("[warning] " + message, LogType.Warning);
        }

        public static void LogError(object message)
        {
            Write("[error] " + message, LogType.Error);
        }

        public static void LogException(Exception exception)
        {
            // Unity logs the whole stack trace; this keeps only its first line.
            string[] stack = (exception.StackTrace ?? "").Split('\n');
            string at = stack.Length > 0 ? stack[0].Trim() : "";
            Write("[exception] " + exception.GetType().Name + ": " + exception.Message + " " + at, LogType.Exception);
        }
    }
}
