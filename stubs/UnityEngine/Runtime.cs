// Part of the stand-in for the Unity engine, written from what the game's scripts call.
// The engine's core: live objects, the messages' lifecycle, coroutines, deferred destroys, the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Runtime
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
        internal static readonly List<Component> tickers = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(Object obj, double at)> pendingDestroy = new List<(Object, double)>();
        internal static readonly List<Behaviour> pendingStart = new List<Behaviour>();
        internal static readonly List<Component> pendingAwake = new List<Component>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static bool building, inFrame;
        internal static double time, unscaledTime, fixedTime;
        internal static int frameCount;

        internal class Invocation { public MonoBehaviour owner; public string method; public double at; }

        // ---- lifecycle ----

        internal static void ComponentAdded(Component c)
        {
            if (c is Behaviour b) behaviours.Add(b);
            if (c.Ticks) tickers.Add(c);
            if (!c.go.activeInHierarchy) return;
            if (building) pendingAwake.Add(c); else Wake(c);
        }

        internal static void Wake(Component c)
        {
            if (!c.Alive || !c.go.activeInHierarchy) return;
            if (!(c is Behaviour b)) { c.EngineActivated(); return; }
            if (!b.awoken)
            {
                b.awoken = true;
                if (b is MonoBehaviour) Send(b, "Awake");
            }
            if (b.Alive && b.enabled && !b.live && b.go.activeInHierarchy) Enable(b);
        }

        internal static void Enable(Behaviour b)
        {
            b.live = true;
            b.EngineEnable();
            if (!(b is MonoBehaviour)) return;
            Send(b, "OnEnable");
            if (!b.started && !b.startQueued) { b.startQueued = true; pendingStart.Add(b); }
        }

        internal static void Disable(Behaviour b)
        {
            if (!b.live) return;
            b.live = false;
            if (b is MonoBehaviour) Send(b, "OnDisable");
            b.EngineDisable();
        }

        internal static void Activate(GameObject go)
        {
            if (building) { Subtree(go, g => { if (g.activeFlag) pendingAwake.AddRange(g.components); }); return; }
            foreach (var c in go.components.ToArray()) { if (!go.activeInHierarchy) return; Wake(c); }
            foreach (var t in go._transform.children.ToArray())
                if (t.go.activeFlag && go.activeInHierarchy) Activate(t.go);
        }

        internal static void Deactivate(GameObject go)
        {
            Subtree(go, g =>
            {
                foreach (var c in g.components.ToArray())
                    if (c is Behaviour b) { Disable(b); if (b is MonoBehaviour mb) StopAll(mb); }
            });
        }

        // Awake and OnEnable wait until a scene builder has returned, then run in creation order.
        internal static void WakePending()
        {
            var list = pendingAwake.OrderBy(c => c.go.GetInstanceID()).ToList();
            pendingAwake.Clear();
            foreach (var c in list) Wake(c);
        }

        internal static void Subtree(GameObject go, Action<GameObject> f)
        {
            f(go);
            foreach (var t in go._transform.children.ToArray()) Subtree(t.go, f);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                var all = new List<GameObject>();
                Subtree(go, all.Add);
                foreach (var g in all) foreach (var c in g.components.ToArray()) if (c is Behaviour b) Disable(b);
                foreach (var g in all) foreach (var c in g.components.ToArray()) if (c is Behaviour b && b.awoken && !c.destroyed) Destroyed(b);
                foreach (var g in all) { foreach (var c in g.components) c.destroyed = true; g.destroyed = true; }
                go._transform.SetParentRaw(null);
            }
            else if (obj is Transform) Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
            else if (obj is Component c)
            {
                if (c is Behaviour b) { Disable(b); if (b.awoken) Destroyed(b); }
                c.destroyed = true;
                c.go.components.Remove(c);
            }
            else obj.destroyed = true;
            coroutines.RemoveAll(k => { if (k.owner.Alive) return false; k.done = true; return true; });
            invokes.RemoveAll(i => !i.owner.Alive);
        }
        static void Destroyed(Behaviour b)
        {
            if (b is MonoBehaviour) Send(b, "OnDestroy");
        }

        internal static void Compact()
        {
            objects.RemoveAll(o => o.destroyed);
            behaviours.RemoveAll(o => !o.Alive);
            tickers.RemoveAll(o => !o.Alive);
        }

        internal static int RootIndex(GameObject go) => objects.Where(o => !o.destroyed && o._transform.parentT == null).ToList().IndexOf(go);

        // ---- messages ----

        internal static void Send(Behaviour b, string message, object[] args = null)
        {
            var m = Messages.Get(b.GetType(), message, args?.Length ?? 0);
            if (m != null) Call(b, m, args);
        }

        internal static void Call(Behaviour target, MethodInfo m, object[] args)
        {
            try
            {
                // Any message whose method returns an IEnumerator is started as a coroutine here,
                // while the engine does so for Start but not for per-frame messages such as
                // Update.
                if (m.Invoke(target, args) is IEnumerator e && target is MonoBehaviour mb && mb.Alive && mb.go.activeInHierarchy)
                    mb.StartCoroutine(e);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
        }

        // Runs the message on every live behaviour that has it (in creation order).
        static void Broadcast(string message, bool startedOnly)
        {
            foreach (var b in behaviours.ToArray())
            {
                if (!b.live || !(b is MonoBehaviour) || (startedOnly && !b.started) || !b.Alive) continue;
                var m = Messages.Get(b.GetType(), message);
                if (m != null) Call(b, m, null);
            }
        }

        // ---- coroutines ----

        internal static void Advance(Coroutine c)
        {
            if (c.done) return;
            bool more; object cur = null;
            try { more = c.routine.MoveNext(); if (more) cur = c.routine.Current; }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (c.done) return;
            if (!more) { Finish(c); return; }
            c.frame = frameCount;
            c.wait = Coroutine.Wait.Frame;
            switch (cur)
            {
                case WaitForSeconds w: c.wait = Coroutine.Wait.Time; c.until = time + w.seconds; break;
                case WaitForSecondsRealtime w: c.wait = Coroutine.Wait.Realtime; c.until = unscaledTime + w.seconds; break;
                case WaitForEndOfFrame _: c.wait = Coroutine.Wait.EndOfFrame; break;
                case WaitForFixedUpdate _: c.wait = Coroutine.Wait.Fixed; break;
                case AsyncOperation a: c.wait = Coroutine.Wait.Until; c.ready = () => a.isDone; break;
                case WWW w: c.wait = Coroutine.Wait.Until; c.ready = () => w.isDone; break;
                case Coroutine k: WaitFor(c, k); break;
                case IEnumerator e:
                    var n = new Coroutine(c.owner, e, null);
                    c.nested = n;
                    coroutines.Add(n);
                    Advance(n);
                    WaitFor(c, n);
                    break;
            }
        }
        static void WaitFor(Coroutine c, Coroutine k)
        {
            if (k.done) return;   // already over: go on next frame
            c.wait = Coroutine.Wait.Child;
            k.waiters.Add(c);
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            coroutines.Remove(c);
            foreach (var w in c.waiters) if (!w.done && w.wait == Coroutine.Wait.Child) Advance(w);
        }

        internal static void Stop(Coroutine c)
        {
            if (c.done) return;
            c.done = true;
            coroutines.Remove(c);
            if (c.nested != null) Stop(c.nested);
        }
        internal static void StopAll(MonoBehaviour mb)
        {
            foreach (var c in coroutines.ToArray()) if (c.owner == mb) Stop(c);
        }

        static void Resume(Func<Coroutine, bool> ready)
        {
            foreach (var c in coroutines.ToArray())
                if (!c.done && c.owner.Alive && ready(c)) Advance(c);
        }

        // ---- the frame ----

        internal static void Step()
        {
            float dt = Engine.frameStep;
            frameCount++;
            unscaledTime += dt;
            Time.unscaledDeltaTime = dt;
            Time.deltaTime = dt * Time.timeScale;
            time += Time.deltaTime;
            inFrame = true;
            try
            {
                Input.NextFrame();
                RunStarts();
                if (SceneManager.ActivatePending()) RunStarts();

                float fixedDt = Time.fixedDeltaTime;
                // No limit like the engine's maximum allowed timestep is applied, so a long frame
                // runs as many fixed steps as fit into the elapsed time.
                while (fixedDt > 0 && fixedTime + fixedDt <= time)
                {
                    fixedTime += fixedDt;
                    Time.inFixed = true;
                    Broadcast("FixedUpdate", true);
                    Resume(c => c.wait == Coroutine.Wait.Fixed);
                    Time.inFixed = false;
                }

                Broadcast("Update", true);
                RunInvokes();
                Resume(c => c.frame < frameCount && (c.wait == Coroutine.Wait.Frame
                    || (c.wait == Coroutine.Wait.Time && time >= c.until)
                    || (c.wait == Coroutine.Wait.Realtime && unscaledTime >= c.until)
                    || (c.wait == Coroutine.Wait.Until && c.ready())));
                foreach (var t in tickers.ToArray())
                    if (t.Alive && t.go.activeInHierarchy && (!(t is Behaviour b) || b.live)) t.Tick(Time.deltaTime, dt);
                Broadcast("LateUpdate", true);
                // OnGUI runs once per frame here, while the engine calls it once per GUI event, at
                // least twice a frame for layout and repaint.
                Broadcast("OnGUI", true);
                GUI.pressed.Clear();
                Resume(c => c.wait == Coroutine.Wait.EndOfFrame);
                // Deferred destroys run after end-of-frame coroutines here, while the engine
                // finishes them after the Update loop and before rendering.
                RunDestroys();
                SceneManager.LoadPending();
                Compact();
            }
            finally { inFrame = false; }
        }

        static void RunStarts()
        {
            while (pendingStart.Count > 0)
            {
                var list = pendingStart.ToArray();
                pendingStart.Clear();
                foreach (var b in list)
                {
                    b.startQueued = false;
                    if (!b.Alive || !b.live || b.started) continue;
                    b.started = true;
                    Send(b, "Start");
                }
            }
        }

        static void RunInvokes()
        {
            foreach (var i in invokes.Where(i => i.at <= time).OrderBy(i => i.at).ToArray())
            {
                if (!invokes.Contains(i)) continue;
                invokes.Remove(i);
                var m = Messages.Get(i.owner.GetType(), i.method);
                if (m == null) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
                else Call(i.owner, m, null);
            }
        }

        static void RunDestroys()
        {
            var due = pendingDestroy.Where(p => p.at <= time).ToList();
            pendingDestroy.RemoveAll(p => p.at <= time);
            foreach (var p in due) DestroyNow(p.obj);
        }

        internal static void ApplicationMessage(string message, object[] args)
        {
            foreach (var b in behaviours.ToArray())
                if (b is MonoBehaviour && b.Alive && b.awoken && b.go.activeInHierarchy) Send(b, message, args);
        }
    }
}
