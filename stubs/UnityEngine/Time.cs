// Part of the stand-in for the Unity engine, written from what the game's scripts call.
// Time (simulated: each frame adds Engine.frameStep) and Input (fed by the host).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        internal static bool inFixed;
        static float _deltaTime;
        public static float time => (float)Runtime.time;
        public static float deltaTime { get => inFixed ? fixedDeltaTime : _deltaTime; internal set => _deltaTime = value; }
        public static float unscaledTime => (float)Runtime.unscaledTime;
        public static float unscaledDeltaTime { get; internal set; }
        public static float realtimeSinceStartup => (float)Runtime.unscaledTime;
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount => Runtime.frameCount;
        internal static void Reset() { _deltaTime = 0; unscaledDeltaTime = 0; timeScale = 1f; fixedDeltaTime = 0.02f; inFixed = false; }
    }

    public static class Input
    {
        // Each button keeps the states the host asked for; one is taken per frame, so a press and
        // release between two frames still gives a down frame and an up frame.
        class Button { public readonly Queue<bool> queued = new Queue<bool>(); public bool last, held, down, up; }
        static readonly Dictionary<string, Button> buttons = new Dictionary<string, Button>();
        static Vector3 mouse;

        static Button Get(string name)
        {
            if (!buttons.TryGetValue(name, out var b)) buttons[name] = b = new Button();
            return b;
        }
        internal static void Set(string name, bool held)
        {
            var b = Get(name);
            if (b.last == held) return;
            b.last = held;
            b.queued.Enqueue(held);
        }
        internal static void SetMouse(Vector3 position, bool held) { mouse = position; Set("\0mouse0", held); }
        internal static void NextFrame()
        {
            foreach (var b in buttons.Values)
            {
                bool was = b.held;
                if (b.queued.Count > 0) b.held = b.queued.Dequeue();
                b.down = b.held && !was;
                b.up = !b.held && was;
            }
        }
        internal static void Reset() { buttons.Clear(); mouse = Vector3.zero; }

        public static bool GetButton(string buttonName) => buttons.TryGetValue(buttonName, out var b) && b.held;
        public static bool GetButtonDown(string buttonName) => buttons.TryGetValue(buttonName, out var b) && b.down;
        public static bool GetButtonUp(string buttonName) => buttons.TryGetValue(buttonName, out var b) && b.up;
        public static Vector3 mousePosition => mouse;
        public static bool GetMouseButton(int button) => GetButton("\0mouse" + button);
        public static bool GetMouseButtonDown(int button) => GetButtonDown("\0mouse" + button);
        public static bool GetMouseButtonUp(int button) => GetButtonUp("\0mouse" + button);
    }
}
