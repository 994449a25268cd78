// Stand-in for Unity's UnityEngine.SceneManagement: build-indexed scenes that the host registers with a builder.
// LoadScene is carried out at the end of the frame: every root object not kept by DontDestroyOnLoad is
// destroyed, the builder makes the new scene's objects, their scripts get Awake/OnEnable, then sceneLoaded.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        readonly int index, sceneHandle;

        internal Scene(int buildIndex, int handle) { index = buildIndex; sceneHandle = handle; }

        public int buildIndex { get { return index; } }
        public int handle { get { return sceneHandle; } }
        public string name { get { return SceneManager.NameOf(index); } }

        public static bool operator ==(Scene a, Scene b) { return a.sceneHandle == b.sceneHandle; }
        public static bool operator !=(Scene a, Scene b) { return a.sceneHandle != b.sceneHandle; }
        public override bool Equals(object other) { return other is Scene s && s == this; }
        public override int GetHashCode() { return sceneHandle; }
    }

    public static class SceneManager
    {
        static readonly Dictionary<int, KeyValuePair<string, Action<Scene>>> registered = new Dictionary<int, KeyValuePair<string, Action<Scene>>>();
        static readonly Dictionary<int, int> loaded = new Dictionary<int, int>();   // handle -> build index
        static int nextHandle = 1;
        static int pendingIndex = -1;
        static LoadSceneMode pendingMode;
        internal static Scene activeScene;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;

        internal static void Register(int buildIndex, string name, Action<Scene> build)
        {
            registered[buildIndex] = new KeyValuePair<string, Action<Scene>>(name, build);
        }
        internal static string NameOf(int buildIndex) { return registered.TryGetValue(buildIndex, out var s) ? s.Key : ""; }

        public static Scene GetActiveScene() { return activeScene; }

        public static void LoadScene(int sceneBuildIndex) { LoadScene(sceneBuildIndex, LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
        {
            if (!registered.ContainsKey(sceneBuildIndex))
            {
                Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded because it is not in the build settings.");
                return;
            }
            pendingIndex = sceneBuildIndex;
            pendingMode = mode;
        }

        internal static void RunPendingLoad()
        {
            if (pendingIndex < 0) return;
            int index = pendingIndex;
            pendingIndex = -1;
            LoadNow(index, pendingMode);
        }

        internal static void LoadNow(int buildIndex, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject go in Engine.objects.ToArray())
                    if (!go.destroyed && !go.isAsset && !go.dontDestroyOnLoad && go.transform.parent == null) Engine.DestroyNow(go);
                var old = new List<int>(loaded.Keys);
                loaded.Clear();
                foreach (int h in old) sceneUnloaded?.Invoke(new Scene(-1, h));
            }
            var scene = new Scene(buildIndex, nextHandle++);
            loaded[scene.handle] = buildIndex;
            if (mode == LoadSceneMode.Single || activeScene.handle == 0) activeScene = scene;
            Scene previous = activeScene;
            activeScene = scene;
            Engine.suspend++;
            try { registered[buildIndex].Value(scene); }
            finally
            {
                if (mode == LoadSceneMode.Additive) activeScene = previous;
                Engine.Resume();
            }
            sceneLoaded?.Invoke(scene, mode);
        }
    }
}
