// Stand-in for Unity's player loop plus the static engine APIs: Time, Input (+KeyCode), Screen, Application
// (+NetworkReachability) and Debug. EngineHost (not Unity API) is
// how the start program and tests drive it: scenes, prefabs, frames, pause/quit and input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        public static bool LogToConsole;

        public static string PersistentDataPath
        {
            get { return Application.persistentDataPath; }
            set { Directory.CreateDirectory(value); Application.dataFolder = value; PlayerPrefs.Reload(); }
        }

        public static void RegisterScene(int buildIndex, string name, Action<Scene> build) { SceneManager.Register(buildIndex, name, build); }
        /// Loads the scene at once (no frame runs).
        public static void Start(int sceneIndex) { SceneManager.LoadNow(sceneIndex, LoadSceneMode.Single); }

        /// A prefab asset: it and everything parented under it never run scripts and are not found in the scene.
        public static GameObject NewPrefab(string name)
        {
            return new GameObject(name) { isAsset = true };
        }
        /// Makes `prefab` (marked as an asset) what Resources.Load returns for `resourcesPath`.
        public static void RegisterPrefab(string resourcesPath, GameObject prefab)
        {
            prefab.transform.SetParent(null, true);
            if (!prefab.isAsset) { prefab.isAsset = true; prefab.RefreshTree(); }
            Resources.prefabs[resourcesPath] = prefab;
        }

        public static void RunSeconds(float seconds)
        {
            int frames = (int)Math.Round(seconds * 60f);
            for (int i = 0; i < frames; i++) Engine.Frame(1f / 60f);
        }

        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour b in Engine.behaviours.ToArray())
                if (!b.destroyed && b.go.activeInHierarchy) Engine.Call(b, "OnApplicationPause", paused);
        }
        /// OnApplicationQuit to every live script, then every object is torn down (OnDisable, OnDestroy).
        public static void Quit()
        {
            foreach (MonoBehaviour b in Engine.behaviours.ToArray())
                if (!b.destroyed && b.go.activeInHierarchy) Engine.Call(b, "OnApplicationQuit", null);
            foreach (GameObject go in Engine.objects.ToArray())
                if (!go.destroyed && go.transform.parent == null) Engine.DestroyNow(go);
        }

        /// Mouse button 0 goes down in the next frame and up in the frame after (no script reads the position).
        public static void Tap(Vector2 screenPos)
        {
            Input.queue.Add(new Input.Event { mouse = true, down = true });
            Input.queue.Add(new Input.Event { mouse = true, down = false });
        }
        /// The key is down in the next frame and up in the frame after.
        public static void Press(KeyCode key) { Input.queue.Add(new Input.Event { key = key }); }
    }

    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        internal static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        internal static readonly List<AsyncOperation> pendingOps = new List<AsyncOperation>();
        internal static readonly List<MonoBehaviour> deferred = new List<MonoBehaviour>();
        internal static int suspend;
        static double fixedAccumulator;

        internal class PendingInvoke { internal MonoBehaviour owner; internal string method; internal float due, repeat; }

        /// Ends a suspension (scene build, Instantiate): the scripts it held back get Awake/OnEnable now.
        internal static void Resume()
        {
            if (--suspend > 0) return;
            while (deferred.Count > 0)
            {
                MonoBehaviour[] batch = deferred.ToArray();
                deferred.Clear();
                var seen = new HashSet<MonoBehaviour>();
                foreach (MonoBehaviour b in batch) if (seen.Add(b)) b.Refresh();
            }
        }

        static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();

        /// A method by name on the script's class or its bases, private included; paramCount -1 takes 0 or 1.
        internal static MethodInfo FindMethod(Type type, string name, int paramCount = -1)
        {
            var key = (type, name, paramCount);
            if (methodCache.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    int n = m.GetParameters().Length;
                    if (m.Name == name && (paramCount < 0 ? n <= 1 : n == paramCount) && !m.IsGenericMethodDefinition) { found = m; break; }
                }
            methodCache[key] = found;
            return found;
        }

        /// Calls a lifecycle message taking no parameters; returns what it returned.
        internal static object Call(MonoBehaviour b, string message)
        {
            MethodInfo m = FindMethod(b.GetType(), message, 0);
            return m == null ? null : Invoke(b, m, null);
        }
        internal static void Call(MonoBehaviour b, string message, object arg)
        {
            MethodInfo m = FindMethod(b.GetType(), message, 1);
            if (m != null) Invoke(b, m, new[] { arg });
            else Call(b, message);
        }
        /// SendMessage delivery: true when the script had a method of that name.
        internal static bool CallMessage(MonoBehaviour b, string message, object arg)
        {
            MethodInfo m = FindMethod(b.GetType(), message);
            if (m == null) return false;
            Invoke(b, m, m.GetParameters().Length == 1 ? new[] { arg } : null);
            return true;
        }
        static object Invoke(MonoBehaviour b, MethodInfo m, object[] args)
        {
            try { return m.Invoke(b, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
            catch (ArgumentException e) { Debug.LogException(e); return null; }
        }

        internal static void Frame(float unscaledDeltaTime)
        {
            Time.BeginFrame(unscaledDeltaTime);
            Input.BeginFrame();
            behaviours.RemoveAll(b => b.destroyed);
            objects.RemoveAll(g => g.destroyed);
            // Every pending AsyncOperation completes at the start of the next frame, whereas
            // Unity's may take several frames.
            foreach (AsyncOperation op in pendingOps.ToArray()) op.Complete();
            pendingOps.Clear();

            RunStarts();
            fixedAccumulator += Time.deltaTime;
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.BeginFixedStep();
                ForEachLive("FixedUpdate");
                Physics.Simulate(Time.fixedDeltaTime);
                foreach (Coroutine co in coroutines.ToArray())
                    if (!co.finished && co.waitFor is WaitForFixedUpdate) co.Step();
                Time.EndFixedStep();
            }

            RunStarts();
            ForEachLive("Update");
            foreach (Coroutine co in coroutines.ToArray())
                if (co.ReadyInFramePhase()) co.Step();
            RunInvokes();
            ForEachLive("LateUpdate");
            foreach (Coroutine co in coroutines.ToArray())
                if (!co.finished && co.waitFor is WaitForEndOfFrame) co.Step();

            var due = destroyQueue.FindAll(p => p.Value <= Time.time);
            destroyQueue.RemoveAll(p => p.Value <= Time.time);
            foreach (var pair in due) if (pair.Key) DestroyNow(pair.Key);
            SceneManager.RunPendingLoad();
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (!b.live || b.started || b.destroyed) continue;
                b.started = true;
                if (Call(b, "Start") is IEnumerator routine) b.StartCoroutine(routine);
            }
        }

        static void ForEachLive(string message)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b.live && b.started && !b.destroyed) Call(b, message);
        }

        static void RunInvokes()
        {
            foreach (PendingInvoke inv in invokes.ToArray())
            {
                if (!invokes.Contains(inv)) continue;
                if (inv.owner.destroyed) { invokes.Remove(inv); continue; }
                if (inv.due > Time.time) continue;
                if (inv.repeat < 0f) invokes.Remove(inv);
                else inv.due += Math.Max(inv.repeat, 0.001f);
                MethodInfo m = FindMethod(inv.owner.GetType(), inv.method, 0);
                if (m != null) Invoke(inv.owner, m, null);
                else Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called.");
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                var tree = new List<GameObject>();
                CollectTree(go, tree);
                foreach (GameObject g in tree)
                    foreach (Component c in g.components.ToArray())
                        if (c is MonoBehaviour mb && mb.live) { mb.live = false; Call(mb, "OnDisable"); }
                foreach (GameObject g in tree)
                    foreach (Component c in g.components.ToArray())
                        if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Call(mb, "OnDestroy");
                Transform t = go.transform;
                if (t.parentT != null) { t.parentT.children.Remove(t); t.parentT = null; }
                foreach (GameObject g in tree)
                {
                    g.destroyed = true;
                    foreach (Component c in g.components) Forget(c);
                }
            }
            else if (obj is Component comp)
            {
                if (comp is Transform) { Debug.LogError("Can't destroy Transform component of '" + comp.name + "'."); return; }
                if (comp is MonoBehaviour mb)
                {
                    if (mb.live) { mb.live = false; Call(mb, "OnDisable"); }
                    if (mb.awoken) Call(mb, "OnDestroy");
                }
                comp.go.components.Remove(comp);
                Forget(comp);
            }
            else obj.destroyed = true;
        }

        static void CollectTree(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform child in go.transform.children) CollectTree(child.gameObject, into);
        }

        static void Forget(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour mb)
            {
                mb.live = false;
                mb.StopAllCoroutines();
                mb.CancelInvoke();
            }
            c.OnDestroyedInternal();
        }
    }

    public static class Time
    {
        static float scaledTime, scaledDelta, unscaledClock, unscaledDelta, fixedClock;
        static bool inFixedStep;

        public static float time { get { return inFixedStep ? fixedClock : scaledTime; } }
        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : scaledDelta; } }
        public static float unscaledDeltaTime { get { return unscaledDelta; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float maximumDeltaTime { get; set; } = 1f / 3f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        /// <summary>
        /// This advances only by the simulated frame deltas fed to Frame, unlike Unity, which reads
        /// the real clock.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledClock; } }

        internal static void BeginFrame(float dt)
        {
            frameCount++;
            unscaledDelta = dt;
            unscaledClock += dt;
            scaledDelta = Math.Min(dt, maximumDeltaTime) * timeScale;
            scaledTime += scaledDelta;
        }
        internal static void BeginFixedStep() { fixedClock += fixedDeltaTime; inFixedStep = true; }
        internal static void EndFixedStep() { inFixedStep = false; }
    }

    /// <summary>
    /// Only some of Unity's key codes are present, with Unity's numeric values.
    /// </summary>
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        Mouse0 = 323, Mouse1, Mouse2
    }

    /// Input as the host feeds it: one mouse change per frame (so a tap is down one frame, up the next) and keys.
    public static class Input
    {
        internal struct Event { internal bool mouse, down; internal KeyCode key; }
        internal static readonly List<Event> queue = new List<Event>();
        static bool downNow;
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        internal static void BeginFrame()
        {
            downNow = false;
            keysDown.Clear();
            bool mouseDone = false;
            for (int i = 0; i < queue.Count; i++)
            {
                Event e = queue[i];
                if (!e.mouse) keysDown.Add(e.key);
                else if (mouseDone) continue;
                else
                {
                    mouseDone = true;
                    if (e.down) downNow = true;
                }
                queue.RemoveAt(i--);
            }
        }

        /// <summary>
        /// Only button 0 is ever reported, so buttons 1 and 2 always give false, unlike Unity.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && downNow; }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1080 by 1920, where Unity reports the actual window or device size.
        /// </summary>
        internal static int w = 1080, h = 1920;
        public static int width { get { return w; } }
        public static int height { get { return h; } }
    }

    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public static class Application
    {
        internal static string dataFolder = Path.Combine(Path.GetTempPath(), "Alrenix");

        /// <summary>
        /// A folder under the system temp path, where Unity uses a per-platform application data
        /// folder.
        /// </summary>
        public static string persistentDataPath { get { Directory.CreateDirectory(dataFolder); return dataFolder; } }
        /// <summary>
        /// A fixed value, where Unity returns the bundle identifier from the player settings.
        /// </summary>
        public static string identifier { get { return "com.example.alrenix"; } }
        /// <summary>
        /// Always reachable over a local network, where Unity reports the device's actual
        /// connection.
        /// </summary>
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

        /// No browser here: the URL is printed.
        public static void OpenURL(string url)
        {
            Console.WriteLine("[open url] " + url);
        }
    }

    public static class Debug
    {
        static void Write(string kind, object message)
        {
            // Log, LogWarning and LogError print nothing unless LogToConsole is set, whereas Unity
            // always records them.
            if (EngineHost.LogToConsole) Console.Error.WriteLine(kind + message);
        }
        public static void Log(object message) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        /// Exceptions always reach stderr, as Unity's console always shows them.
        public static void LogException(Exception exception) { Console.Error.WriteLine("Exception: " + exception); }
        // Nothing is drawn here.
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
    }
}
