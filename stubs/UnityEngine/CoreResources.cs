// Stand-in for Unity's Resources (Load/LoadAsync over the Resources/ folder copied next to the assembly, and the
// prefabs the host registered), TextAsset, ScriptableObject and the inspector/script attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly string content;
        public TextAsset(string text) { content = text ?? ""; }
        public string text { get { return content; } }
        public override string ToString() { return content; }
    }

    public class ScriptableObject : Object
    {
        internal static ScriptableObject Create(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            return so;
        }

        internal void Message(string message)
        {
            for (Type t = GetType(); t != typeof(ScriptableObject); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m == null) continue;
                try { m.Invoke(this, null); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
                return;
            }
        }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        static string Folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        /// GameObject: the registered prefab, else a blank prefab (missing art). TextAsset: the .json/.txt text.
        /// ScriptableObject: a new instance filled from the JSON. Other assets (sprites, materials): blank ones.
        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance ?? typeof(Object);
            string key = type.FullName + ":" + path;
            if (cache.TryGetValue(key, out Object hit) && hit) return hit;
            Object result = null;
            string text = ReadText(path);
            string leaf = path.Substring(path.LastIndexOf('/') + 1);
            if (prefabs.TryGetValue(path, out GameObject prefab) && type.IsAssignableFrom(typeof(GameObject))) return prefab;
            if (typeof(TextAsset).IsAssignableFrom(type) || (type == typeof(Object) && text != null))
            {
                if (text != null) result = new TextAsset(text);
            }
            else if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                if (text != null && !type.IsAbstract)
                {
                    ScriptableObject so = ScriptableObject.Create(type);
                    JsonUtility.FromJsonOverwrite(text, so);
                    so.Message("Awake");
                    so.Message("OnEnable");
                    result = so;
                }
            }
            else if (type == typeof(GameObject) || type == typeof(Object))
                result = EngineHost.NewPrefab(leaf);
            else if (!type.IsAbstract && !typeof(Component).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null)
                result = (Object)Activator.CreateInstance(type);
            if (result == null) return null;
            result.name = leaf;
            cache[key] = result;
            return result;
        }

        /// The asset is ready when the next frame begins.
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            // Load runs synchronously inside this call, so the asset already exists when the
            // request is returned; Unity loads it in the background across frames.
            var request = new ResourceRequest { loaded = Load(path, type) };
            Engine.pendingOps.Add(request);
            return request;
        }

        static string ReadText(string path)
        {
            foreach (string ext in new[] { ".json", ".txt" })
            {
                string file = Path.Combine(Folder, path + ext);
                if (File.Exists(file)) return File.ReadAllText(file);
            }
            return null;
        }
    }

    // ---- attributes (markers the inspector reads in Unity; SerializeField and RequireComponent are used here) ----
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute { public readonly string tooltip; public TooltipAttribute(string tooltip) { this.tooltip = tooltip; } }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute { public readonly float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        /// <summary>
        /// Only the one-type constructor exists here; Unity's RequireComponent also takes two or
        /// three types, kept in m_Type1 and m_Type2.
        /// </summary>
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute { public string fileName { get; set; } public string menuName { get; set; } }
}
