// Part of the stand-in for the Unity engine, written from what the game's scripts call.
// AnimationCurve (Hermite between keys), Animator with the host's small controller, legacy Animation.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }
        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] Keyframe[] m_Keys;

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
        public AnimationCurve() : this(new Keyframe[0]) { }

        public Keyframe[] keys
        {
            get => (Keyframe[])m_Keys.Clone();
            set { m_Keys = (Keyframe[])(value ?? new Keyframe[0]).Clone(); Array.Sort(m_Keys, (a, b) => a.time.CompareTo(b.time)); }
        }

        // Cubic Hermite between the two keys around t, with their tangents; clamped outside the keys.
        public float Evaluate(float time)
        {
            var k = m_Keys;
            if (k.Length == 0) return 0f;
            if (time <= k[0].time) return k[0].value;
            if (time >= k[k.Length - 1].time) return k[k.Length - 1].value;
            int i = 1;
            while (k[i].time < time) i++;
            Keyframe a = k[i - 1], b = k[i];
            float dt = b.time - a.time;
            if (dt <= 0) return b.value;
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
            float s = (time - a.time) / dt, s2 = s * s, s3 = s2 * s;
            return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * a.outTangent * dt
                 + (-2 * s3 + 3 * s2) * b.value + (s3 - s2) * b.inTangent * dt;
        }
    }

    // The states and transitions of an animator (the stand-in's own form of the engine's controller asset).
    public class RuntimeAnimatorController : Object
    {
        internal class State { public string name; public float length; public bool loop; public GameObject shows; public bool active; }
        internal class Transition { public string from, to, param; public bool value; public int kind; }   // kind: 0 bool, 1 trigger, 2 exit
        internal readonly List<State> states = new List<State>();
        internal readonly List<Transition> transitions = new List<Transition>();
        public string defaultState;

        public RuntimeAnimatorController AddState(string name, float length = 1f, bool loop = false)
        {
            states.Add(new State { name = name, length = length, loop = loop });
            defaultState ??= name;
            return this;
        }
        // A state whose clip sets an object's active flag: entering it shows or hides the object.
        public RuntimeAnimatorController AddState(string name, GameObject shows, bool active)
        {
            AddState(name);
            states[states.Count - 1].shows = shows;
            states[states.Count - 1].active = active;
            return this;
        }
        public RuntimeAnimatorController AddTransition(string from, string to, string boolParameter, bool value)
        {
            transitions.Add(new Transition { from = from, to = to, param = boolParameter, value = value, kind = 0 });
            return this;
        }
        public RuntimeAnimatorController AddTriggerTransition(string from, string to, string trigger)
        {
            transitions.Add(new Transition { from = from, to = to, param = trigger, kind = 1 });
            return this;
        }
        public RuntimeAnimatorController AddExitTransition(string from, string to)
        {
            transitions.Add(new Transition { from = from, to = to, kind = 2 });
            return this;
        }
        internal State Find(string name) => states.Find(s => s.name == name);
    }

    public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }

    public struct AnimatorStateInfo
    {
        internal string name;
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
        public bool IsName(string name) => name == this.name || name == "Base Layer." + this.name;
    }

    public class Animator : Behaviour
    {
        [SerializeField] RuntimeAnimatorController m_Controller;
        [SerializeField] AnimatorUpdateMode m_UpdateMode;
        [SerializeField] float m_Speed = 1f;
        readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
        RuntimeAnimatorController.State current, next;
        float time, nextTime;          // normalized times of the current state and of a cross-fade's target
        float fadeLeft;                // seconds left in a running cross-fade

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get => m_Controller;
            set { m_Controller = value; if (live) Restart(); }
        }
        public AnimatorUpdateMode updateMode { get => m_UpdateMode; set => m_UpdateMode = value; }
        public float speed { get => m_Speed; set => m_Speed = value; }

        public static int StringToHash(string name)
        {
            uint h = 2166136261;
            foreach (char c in name ?? "") h = (h ^ c) * 16777619;
            return (int)h;
        }

        internal override void EngineEnable() => Restart();
        void Restart()
        {
            parameters.Clear();
            next = null; fadeLeft = 0;
            Enter(m_Controller?.defaultState ?? "", 0f);
            Check();
        }
        /// <summary>
        /// A name the controller lacks gives a new one-second state here, so Play and CrossFade
        /// enter it anyway; Unity logs a warning that the state could not be found and leaves the
        /// animator as it was.
        /// </summary>
        RuntimeAnimatorController.State StateFor(string name) =>
            m_Controller?.Find(name) ?? new RuntimeAnimatorController.State { name = name, length = 1f };
        void Enter(string name, float normalizedTime)
        {
            // Entering a state only sets the active flag of its shows object; no clip is sampled,
            // unlike Unity, which drives the animated properties from the state's motion.
            current = StateFor(name); time = normalizedTime;
            if (current.shows != null) current.shows.SetActive(current.active);
        }

        // Fires the first transition whose conditions hold; repeats a few times for chains.
        void Check()
        {
            if (m_Controller == null || next != null || current == null) return;
            for (int guard = 0; guard < 8; guard++)
            {
                RuntimeAnimatorController.Transition fire = null;
                foreach (var t in m_Controller.transitions)
                {
                    if (t.from != null ? t.from != current.name : t.to == current.name) continue;
                    bool ok = t.kind == 2 ? time >= 1f
                        : t.kind == 1 ? parameters.TryGetValue(StringToHash(t.param), out var v) && v is Trigger tr && tr.set
                        : GetBool(t.param) == t.value;
                    if (ok) { fire = t; break; }
                }
                if (fire == null) return;
                if (fire.kind == 1) ((Trigger)parameters[StringToHash(fire.param)]).set = false;
                Enter(fire.to, 0f);
            }
        }

        internal override bool Ticks => true;
        internal override void Tick(float dt, float unscaledDt)
        {
            float d = (m_UpdateMode == AnimatorUpdateMode.UnscaledTime ? unscaledDt : dt) * m_Speed;
            if (current == null) return;
            time += current.length > 0 ? d / current.length : 0;
            if (next != null)
            {
                nextTime += next.length > 0 ? d / next.length : 0;
                fadeLeft -= d;
                if (fadeLeft <= 0) { current = next; time = nextTime; next = null; }
            }
            Check();
        }

        class Trigger { public bool set; }
        /// <summary>
        /// Any name is stored here and can fire transitions; Unity logs a warning for a parameter
        /// the controller does not declare and stores nothing.
        /// </summary>
        void SetParam(int id, object value) { parameters[id] = value; if (live) Check(); }
        T GetParam<T>(int id) => parameters.TryGetValue(id, out var v) && v is T t ? t : default;

        public void SetBool(string name, bool value) => SetParam(StringToHash(name), value);
        public void SetBool(int id, bool value) => SetParam(id, value);
        public bool GetBool(string name) => GetParam<bool>(StringToHash(name));
        public bool GetBool(int id) => GetParam<bool>(id);
        public void SetFloat(string name, float value) => SetParam(StringToHash(name), value);
        public void SetInteger(string name, int value) => SetParam(StringToHash(name), value);
        public void SetTrigger(string name) => SetTrigger(StringToHash(name));
        public void SetTrigger(int id) => SetParam(id, new Trigger { set = true });
        public void ResetTrigger(string name) => ResetTrigger(StringToHash(name));
        public void ResetTrigger(int id) { if (parameters.TryGetValue(id, out var v) && v is Trigger t) t.set = false; }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            if (!live) return;
            next = null; fadeLeft = 0;
            if (float.IsNegativeInfinity(normalizedTime)) normalizedTime = current != null && current.name == stateName ? time : 0f;
            Enter(stateName, normalizedTime);
        }

        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            if (!live) return;
            float seconds = normalizedTransitionDuration * (current?.length ?? 1f);
            if (seconds <= 0) { Play(stateName, layer, normalizedTime); return; }
            next = StateFor(stateName);
            nextTime = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
            fadeLeft = seconds;
        }

        public bool IsInTransition(int layerIndex) => next != null;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            var s = current ?? StateFor(m_Controller?.defaultState ?? "");
            return new AnimatorStateInfo { name = s.name, normalizedTime = time, length = s.length };
        }
    }

    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
    public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public class AnimationClip : Object
    {
        [SerializeField] float m_Length = 1f;
        public AnimationClip() { }
        public AnimationClip(string name, float length) { this.name = name; m_Length = length; }
        public float length => m_Length;
        public WrapMode wrapMode { get; set; }
    }

    // Legacy animation: plays named clips for their length (looping clips keep playing).
    public class Animation : Behaviour
    {
        [SerializeField] AnimationClip m_Animation;
        [SerializeField] List<AnimationClip> m_Clips = new List<AnimationClip>();
        [SerializeField] List<string> m_Names = new List<string>();
        [SerializeField] bool m_PlayAutomatically = true;
        [SerializeField] WrapMode m_WrapMode;
        string playing;
        float t;

        public AnimationClip clip { get => m_Animation; set => m_Animation = value; }
        public bool playAutomatically { get => m_PlayAutomatically; set => m_PlayAutomatically = value; }
        public WrapMode wrapMode { get => m_WrapMode; set => m_WrapMode = value; }
        public bool isPlaying => playing != null;
        public bool IsPlaying(string name) => playing == name;

        public void AddClip(AnimationClip clip, string newName)
        {
            int i = m_Names.IndexOf(newName);
            if (i >= 0) m_Clips[i] = clip; else { m_Names.Add(newName); m_Clips.Add(clip); }
            if (m_Animation == null) m_Animation = clip;
        }
        AnimationClip Get(string name) { int i = m_Names.IndexOf(name); return i >= 0 ? m_Clips[i] : null; }

        public bool Play() => Play(PlayMode.StopSameLayer);
        public bool Play(PlayMode mode)
        {
            if (m_Animation == null) return false;
            int i = m_Clips.IndexOf(m_Animation);
            return Play(i >= 0 ? m_Names[i] : m_Animation.name, mode);
        }
        public bool Play(string animation) => Play(animation, PlayMode.StopSameLayer);
        public bool Play(string animation, PlayMode mode)
        {
            if (!isActiveAndEnabled) return false;
            if (Get(animation) == null && (m_Animation == null || m_Animation.name != animation))
            {
                Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
                return false;
            }
            if (playing != animation) t = 0;
            playing = animation;
            return true;
        }
        public void Stop() { playing = null; t = 0; }
        public void Rewind() => t = 0;

        internal override void EngineEnable() { if (m_PlayAutomatically && m_Animation != null) Play(); }
        internal override void EngineDisable() => Stop();
        internal override bool Ticks => true;
        /// <summary>
        /// Only the clock advances: no curve of the clip is applied to the object, unlike Unity,
        /// which samples the playing clip every frame. A clip whose mode is not Loop, PingPong or
        /// ClampForever stops once t reaches its length.
        /// </summary>
        internal override void Tick(float dt, float unscaledDt)
        {
            if (playing == null) return;
            var c = Get(playing) ?? m_Animation;
            t += dt;
            var mode = c.wrapMode != WrapMode.Default ? c.wrapMode : m_WrapMode;
            if (t >= c.length && mode != WrapMode.Loop && mode != WrapMode.PingPong && mode != WrapMode.ClampForever) Stop();
        }
    }
}
