// Stand-in for Unity's GameObject, Component and Behaviour: components, activation with Awake/OnEnable/OnDisable,
// tags, layers, GetComponent(s) in self/children/parents (classes and interfaces), AddComponent, SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool dontDestroyOnLoad;
        internal bool isAsset;
        string tagName = "Untagged";

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            ReplaceTransform(new Transform());
            Engine.objects.Add(this);
            foreach (Type t in components) AddComponent(t);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (!t.gameObject.active || (t.parent == null && t.gameObject.isAsset)) return false;
                return true;
            }
        }
        /// <summary>
        /// Any non-null string is stored as the tag here, and null becomes "Untagged"; Unity throws
        /// for a tag name that is not defined in the project.
        /// </summary>
        public string tag { get { return tagName; } set { tagName = value ?? "Untagged"; } }
        /// <summary>
        /// The layer is stored as given; Unity accepts only 0 to 31 and logs an error for any other
        /// value.
        /// </summary>
        public int layer { get; set; }

        /// <summary>
        /// Only compares the strings; Unity also reports an error when the tag is not defined in
        /// the project.
        /// </summary>
        public bool CompareTag(string tag) { return tagName == tag; }

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            RefreshTree();
        }

        // Brings every MonoBehaviour under this object in line with its active/enabled state.
        internal void RefreshTree()
        {
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb) mb.Refresh();
            foreach (Transform child in transform.children.ToArray())
                child.gameObject.RefreshTree();
        }

        internal void ReplaceTransform(Transform t)
        {
            t.go = this;
            if (components.Count == 0) { components.Add(t); return; }
            Transform old = transform;
            t.CopyLocal(old);
            t.parentT = old.parentT;
            if (old.parentT != null) old.parentT.children[old.parentT.children.IndexOf(old)] = t;
            t.children.AddRange(old.children);
            foreach (Transform child in t.children) child.parentT = t;
            old.children.Clear();
            old.destroyed = true;
            components[0] = t;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform))
            {
                if (!(transform is RectTransform)) ReplaceTransform(new RectTransform());
                return transform;
            }
            if (type == typeof(Transform)) return transform;
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (req.m_Type0 != null && GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            c.OnAddedInternal();
            if (c is MonoBehaviour mb)
            {
                Engine.behaviours.Add(mb);
                mb.Refresh();
            }
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }
        public T[] GetComponents<T>() { return Cast<T>(GetComponents(typeof(T))); }
        public Component[] GetComponents(Type type)
        {
            var result = new List<Component>();
            Collect(type, result, false, false);
            return result.ToArray();
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return Cast<T>(GetComponentsInChildren(typeof(T), includeInactive)); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var result = new List<Component>();
            Collect(type, result, true, includeInactive);
            return result.ToArray();
        }

        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
        public Component GetComponentInParent(Type type)
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                Component c = t.gameObject.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var result = new List<Component>();
            for (Transform t = transform; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy) t.gameObject.Collect(typeof(T), result, false, true);
            return Cast<T>(result.ToArray());
        }

        void Collect(Type type, List<Component> result, bool children, bool includeInactive)
        {
            if (children && !includeInactive && !activeInHierarchy) return;
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && !c.destroyed) result.Add(c);
            if (children)
                foreach (Transform child in transform.children) child.gameObject.Collect(type, result, true, includeInactive);
        }

        static T[] Cast<T>(Component[] items)
        {
            var result = new T[items.Length];
            for (int i = 0; i < items.Length; i++) result[i] = (T)(object)items[i];
            return result;
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed && Engine.CallMessage(mb, methodName, value)) received = true;
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }
        public bool CompareTag(string tag) { return go.CompareTag(tag); }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }

        /// Hook for stand-in components that keep a registry (physics, UI): called when added or cloned.
        internal virtual void OnAddedInternal() { }
        /// Called when the component (or its GameObject) is destroyed.
        internal virtual void OnDestroyedInternal() { }
        /// Resets engine-side state on a fresh MemberwiseClone.
        internal virtual void ResetForClone(GameObject owner) { go = owner; destroyed = false; }
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;

        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag == value) return;
                enabledFlag = value;
                if (this is MonoBehaviour mb) mb.Refresh();
            }
        }
        public bool isActiveAndEnabled { get { return enabledFlag && go != null && go.activeInHierarchy; } }
    }
}
