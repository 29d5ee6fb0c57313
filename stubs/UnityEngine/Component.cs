// Part of the stand-in for the Unity engine, written from what the game's scripts call.
// Component, Behaviour and MonoBehaviour (messages, coroutines, Invoke).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go?._transform;
        public override string name { get => go != null ? go.name : base.name; set { if (go != null) go.name = value; else base.name = value; } }
        internal override bool Alive => !destroyed && go is not null && !go.destroyed;

        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
        public void SendMessage(string methodName) => go.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => go.SendMessage(methodName, value);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => go.SendMessage(methodName, value, options);

        // Engine components that change with time (animators, audio, particles) override this.
        internal virtual void Tick(float dt, float unscaledDt) { }
        internal virtual bool Ticks => false;
        internal virtual void EngineActivated() { }   // its object became active in the hierarchy
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        internal bool awoken, live, started, startQueued;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (destroyed || go == null || !awoken || !go.activeInHierarchy) return;
                if (value) Runtime.Enable(this); else Runtime.Disable(this);
            }
        }
        public bool isActiveAndEnabled => live;

        // Hooks for the engine's own behaviours.
        internal virtual void EngineEnable() { }
        internal virtual void EngineDisable() { }
    }

    public class MonoBehaviour : Behaviour
    {
        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine) => StartCoroutine(routine, null);
        public Coroutine StartCoroutine(string methodName)
        {
            var m = Messages.Get(GetType(), methodName);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            var r = m.Invoke(this, null) as IEnumerator;
            return r == null ? null : StartCoroutine(r, methodName);
        }
        Coroutine StartCoroutine(IEnumerator routine, string methodName)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!Alive || !go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine, methodName);
            Runtime.coroutines.Add(c);
            Runtime.Advance(c);
            return c;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var c in Runtime.coroutines.ToArray()) if (c.owner == this && c.routine == routine) Runtime.Stop(c);
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null && routine.owner == this) Runtime.Stop(routine); }
        public void StopCoroutine(string methodName)
        {
            foreach (var c in Runtime.coroutines.ToArray()) if (c.owner == this && c.methodName == methodName) Runtime.Stop(c);
        }
        public void StopAllCoroutines()
        {
            foreach (var c in Runtime.coroutines.ToArray()) if (c.owner == this) Runtime.Stop(c);
        }

        public void Invoke(string methodName, float time) =>
            Runtime.invokes.Add(new Runtime.Invocation { owner = this, method = methodName, at = Runtime.time + Math.Max(0f, time) });
        public void CancelInvoke() => Runtime.invokes.RemoveAll(i => i.owner == this);
    }

    // Finds the methods that receive engine messages: private ones too, declared anywhere in the class chain.
    internal static class Messages
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();

        public static MethodInfo Get(Type type, string name, int args = 0)
        {
            if (cache.TryGetValue((type, name, args), out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && mi.GetParameters().Length == args && !mi.ContainsGenericParameters) { m = mi; break; }
            return cache[(type, name, args)] = m;
        }

        // SendMessage and StartCoroutine(string): a method taking the value, or taking nothing.
        public static MethodInfo Find(Type type, string name, object value)
        {
            var m = Get(type, name, 1);
            if (m != null && (value == null ? !m.GetParameters()[0].ParameterType.IsValueType : m.GetParameters()[0].ParameterType.IsInstanceOfType(value))) return m;
            return Get(type, name, 0);
        }
    }
}
