// Stand-in for Unity's UnityEngine.Object: identity, names, Unity's "== null" for destroyed objects,
// Destroy/DestroyImmediate/DontDestroyOnLoad, FindObjectsOfType and Instantiate (deep clone of a tree).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public class Object
    {
        static int nextId;
        int instanceId = ++nextId;
        string objectName = "";
        internal bool destroyed;

        public HideFlags hideFlags { get; set; }

        public string name
        {
            get { return this is Component c ? c.gameObject.objectName : objectName; }
            set { if (this is Component c) c.gameObject.objectName = value; else objectName = value; }
        }

        public int GetInstanceID() { return instanceId; }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
        public override int GetHashCode() { return instanceId; }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !(o is null) && !o.destroyed; }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (obj) Engine.destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }
        public static void DestroyImmediate(Object obj) { if (obj) Engine.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // Any object is handled here by flagging its root; Unity applies DontDestroyOnLoad
            // only to root GameObjects or components on them and warns for any other.
            if (go != null) go.transform.root.gameObject.dontDestroyOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            Object[] all = FindObjectsOfType(typeof(T));
            T[] result = new T[all.Length];
            Array.Copy(all, result, all.Length);
            return result;
        }
        public static Object FindObjectOfType(Type type)
        {
            Object[] all = FindObjectsOfType(type);
            return all.Length > 0 ? all[0] : null;
        }
        public static Object[] FindObjectsOfType(Type type)
        {
            var result = new List<Object>();
            foreach (GameObject go in Engine.objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) result.Add(go);
                foreach (Component c in go.components)
                    if (type.IsInstanceOfType(c)) result.Add(c);
            }
            return result.ToArray();
        }

        // Instantiate: every overload the game uses, generic and not.
        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, true, null, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone(original, parent, false, null, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Clone(original, null, true, position, rotation); }

        static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        static Object Clone(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                Object copy = (Object)memberwiseClone.Invoke(original, null);
                copy.instanceId = ++nextId;
                copy.objectName = original.objectName + "(Clone)";
                map[original] = copy;
                FixFields(copy, map);
                return copy;
            }
            Engine.suspend++;
            GameObject root;
            try
            {
                root = CloneTree(source, map);
                root.objectName = source.objectName + "(Clone)";
                foreach (var pair in new List<KeyValuePair<object, object>>(map))
                    if (pair.Value is Component c && !(c is Transform)) FixFields(c, map);
                Transform t = root.transform, st = source.transform;
                if (position.HasValue)
                {
                    t.SetParent(parent, false);
                    t.position = position.Value;
                    t.rotation = rotation.Value;
                }
                else if (worldStays)
                {
                    t.SetParent(parent, false);
                    t.position = st.position;
                    t.rotation = st.rotation;
                }
                else t.SetParent(parent, false);
                foreach (var pair in map)
                    if (pair.Value is Component c) c.OnAddedInternal();
                root.RefreshTree();
            }
            finally { Engine.Resume(); }
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            var go = new GameObject(source.objectName);
            map[source] = go;
            go.active = source.active;
            go.tag = source.tag;
            go.layer = source.layer;
            go.hideFlags = source.hideFlags;
            Transform st = source.transform;
            go.ReplaceTransform(st is RectTransform ? (Transform)new RectTransform() : new Transform());
            go.transform.CopyLocal(st);
            map[st] = go.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                // MemberwiseClone copies every field, private and non-serialized ones included,
                // and FixFields then remaps or copies all of them, dictionaries and delegates
                // among them; Unity builds the clone from serialized data, so fields it does not
                // serialize keep the values a new instance starts with.
                var copy = (Component)memberwiseClone.Invoke(c, null);
                copy.instanceId = ++nextId;
                copy.ResetForClone(go);
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in st.children)
                CloneTree(child.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }

        // Remaps Object references into the cloned tree and copies containers (deep for serialized fields).
        static void FixFields(object target, Dictionary<object, object> map)
        {
            for (Type t = target.GetType(); t != null && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly && f.FieldType.IsValueType) continue;
                    object v = f.GetValue(target);
                    object nv = CopyValue(v, map, JsonUtility.IsSerializedField(f));
                    if (!ReferenceEquals(v, nv)) f.SetValue(target, nv);
                }
        }

        static object CopyValue(object v, Dictionary<object, object> map, bool deep)
        {
            if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
            if (map.TryGetValue(v, out object mapped)) return mapped;
            if (v is Object) return v;
            if (v is Delegate d)
            {
                Delegate result = null;
                foreach (Delegate part in d.GetInvocationList())
                    result = Delegate.Combine(result, part.Target != null && map.TryGetValue(part.Target, out object nt)
                        ? Delegate.CreateDelegate(part.GetType(), nt, part.Method) : part);
                return result;
            }
            Type type = v.GetType();
            if (v is Array arr)
            {
                var copy = (Array)arr.Clone();
                map[v] = copy;
                if (arr.Rank == 1) for (int i = 0; i < copy.Length; i++) copy.SetValue(CopyValue(copy.GetValue(i), map, deep), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(type);
                map[v] = copy;
                foreach (object item in (IList)v) copy.Add(CopyValue(item, map, deep));
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                var copy = (IDictionary)Activator.CreateInstance(type);
                map[v] = copy;
                foreach (DictionaryEntry e in (IDictionary)v) copy[CopyValue(e.Key, map, false)] = CopyValue(e.Value, map, deep);
                return copy;
            }
            if (deep && type.IsClass && type.IsDefined(typeof(SerializableAttribute), false))
            {
                object copy = memberwiseClone.Invoke(v, null);
                map[v] = copy;
                FixFields(copy, map);
                return copy;
            }
            return v;
        }
    }
}
