using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Alrenix.Tests
{
    /// Base of the in-process tests: each test gets a fresh save folder (PlayerPrefs, ES2, the challenge
    /// file), and the objects it made are destroyed afterwards so no later frame runs them.
    public abstract class SaveFolderTest : IDisposable
    {
        protected readonly string folder = Path.Combine(Path.GetTempPath(), "alrenix-tests-" + Guid.NewGuid().ToString("N"));
        readonly List<GameObject> made = new List<GameObject>();

        protected SaveFolderTest()
        {
            EngineHost.PersistentDataPath = folder;
        }

        /// An object built like a scene's: its component's inspector values come from a data file in
        /// Resources before Awake runs (when resource is given).
        protected T Make<T>(string resource = null) where T : MonoBehaviour
        {
            GameObject go = new GameObject(typeof(T).Name);
            made.Add(go);
            go.SetActive(false);
            T component = go.AddComponent<T>();
            if (resource != null)
                JsonUtility.FromJsonOverwrite(Resources.Load<TextAsset>(resource).text, component);
            go.SetActive(true);
            return component;
        }

        public virtual void Dispose()
        {
            foreach (GameObject go in made)
                if (go != null) UnityEngine.Object.DestroyImmediate(go);
            try { Directory.Delete(folder, true); } catch (IOException) { }
        }
    }
}
