// Part of the stand-in for the Unity engine, written from what the game's scripts call.
// GameObject: components, active state, layer, tag, SendMessage.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform _transform;
        internal bool activeFlag = true;
        internal bool keep;   // root kept by DontDestroyOnLoad
        /// <summary>
        /// Any number is stored here; Unity reports an error when a layer outside 0 to 31 is set.
        /// </summary>
        public int layer;
        /// <summary>
        /// Any string is stored here; Unity throws when the tag has not been defined in the
        /// project's tag list.
        /// </summary>
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, null, false) { }
        public GameObject(string name, params Type[] components) : this(name, null, false)
        {
            foreach (var t in components) AddComponent(t);
        }
        internal GameObject(string name, Transform parent, bool rect)
        {
            this.name = name;
            _transform = rect ? new RectTransform() : new Transform();
            _transform.go = this;
            components.Add(_transform);
            Runtime.objects.Add(this);
            if (parent != null) _transform.SetParentRaw(parent);
        }

        public Transform transform => _transform;
        public GameObject gameObject => this;
        public bool activeSelf => activeFlag;
        public bool activeInHierarchy
        {
            get
            {
                for (var t = _transform; t != null; t = t.parentT)
                    if (!t.go.activeFlag) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (value == activeFlag || destroyed) return;
            bool was = activeInHierarchy;
            activeFlag = value;
            bool now = activeInHierarchy;
            if (was == now) return;
            if (now) Runtime.Activate(this); else Runtime.Deactivate(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return _transform;
            if (type == typeof(RectTransform))
            {
                if (!(_transform is RectTransform)) _transform.ReplaceWithRect();
                return _transform;
            }
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var r in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (r != null && GetComponent(r) == null) AddComponent(r);
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            Runtime.ComponentAdded(c);
            return c;
        }
        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }
        public T[] GetComponents<T>() => Collect<T>(this, false, true, false);
        public Component[] GetComponents(Type type) => (Component[])CollectOf(type, false, true, false);

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) { var a = Collect<T>(this, includeInactive, false, true); return a.Length > 0 ? a[0] : default; }
        public Component GetComponentInChildren(Type type) { var a = CollectOf(type, false, false, true); return a.Length > 0 ? (Component)a.GetValue(0) : null; }
        public T[] GetComponentsInChildren<T>() => Collect<T>(this, false, false, false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => Collect<T>(this, includeInactive, false, false);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => (Component[])CollectOf(type, includeInactive, false, false);

        public T GetComponentInParent<T>()
        {
            for (var t = _transform; t != null; t = t.parentT)
            {
                if (!t.go.activeInHierarchy) continue;
                foreach (var c in t.go.components) if (c is T x && !c.destroyed) return x;
            }
            return default;
        }
        public Component GetComponentInParent(Type type)
        {
            for (var t = _transform; t != null; t = t.parentT)
                if (t.go.activeInHierarchy && t.go.GetComponent(type) is Component c) return c;
            return null;
        }

        Array CollectOf(Type type, bool inactive, bool selfOnly, bool first)
        {
            var list = new List<Component>();
            Walk(this, inactive, selfOnly, first, c => type.IsInstanceOfType(c), list);
            var a = Array.CreateInstance(type, list.Count);
            for (int i = 0; i < list.Count; i++) a.SetValue(list[i], i);
            return a;
        }
        static T[] Collect<T>(GameObject root, bool inactive, bool selfOnly, bool first)
        {
            var list = new List<Component>();
            Walk(root, inactive, selfOnly, first, c => c is T, list);
            var a = new T[list.Count];
            for (int i = 0; i < a.Length; i++) a[i] = (T)(object)list[i];
            return a;
        }
        static bool Walk(GameObject go, bool inactive, bool selfOnly, bool first, Predicate<Component> match, List<Component> list)
        {
            if (!selfOnly && !inactive && !go.activeInHierarchy) return false;
            foreach (var c in go.components)
                if (!c.destroyed && match(c)) { list.Add(c); if (first) return true; }
            if (selfOnly) return false;
            foreach (var child in go._transform.children)
                if (Walk(child.go, inactive, false, first, match, list)) return true;
            return false;
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!activeInHierarchy) return;
            bool received = false;
            foreach (var c in components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || c.destroyed) continue;
                MethodInfo m = Messages.Find(c.GetType(), methodName, value);
                if (m == null) continue;
                received = true;
                Runtime.Call(mb, m, m.GetParameters().Length == 0 ? null : new[] { value });
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }
}
