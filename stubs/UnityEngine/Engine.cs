// Part of the stand-in for the Unity engine, written from what the game's scripts call.
// Engine: the host's side of the stand-in (not Unity's API): frames, prefabs, scenes, resources, input.
using System;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public static float frameStep = 1f / 30f;
        public static bool quitRequested;
        public static string lastOpenedURL;
        public static bool logEnabled = true;
        internal static GameObject prefabRoot;

        public static Transform PrefabRoot
        {
            get
            {
                if (prefabRoot == null)
                {
                    prefabRoot = new GameObject("Prefabs");
                    prefabRoot.activeFlag = false;
                }
                return prefabRoot.transform;
            }
        }

        public static GameObject CreatePrefab(string name) => new GameObject(name, PrefabRoot, false);
        public static GameObject CreateChild(GameObject parent, string name, bool rect = true) => new GameObject(name, parent.transform, rect);

        public static void RegisterScene(int buildIndex, string name, Action build) => SceneManager.builders[buildIndex] = (name, build);
        public static void RegisterResource(string path, Object asset) => Resources.registered[path] = asset;

        public static void Step() => Runtime.Step();
        public static void Step(int frames) { for (int i = 0; i < frames; i++) Runtime.Step(); }
        public static void Wait(float seconds)
        {
            double end = Runtime.unscaledTime + seconds - 1e-6;
            while (Runtime.unscaledTime < end) Runtime.Step();
        }

        public static void SetButton(string name, bool held) => Input.Set(name, held);
        public static void SetMouse(Vector3 position, bool held) => Input.SetMouse(position, held);
        public static void PressGUIButton(string label) => GUI.pressed.Add(label);

        // Runs as inside a frame: a scene load asked for by a handler waits for the end of the next frame.
        static void AsInFrame(Action a)
        {
            bool was = Runtime.inFrame;
            Runtime.inFrame = true;
            try { a(); } finally { Runtime.inFrame = was; }
        }

        public static void Click(GameObject target)
        {
            if (target == null || !target.activeInHierarchy) return;
            AsInFrame(() =>
            {
                var data = new PointerEventData(EventSystem.current) { position = Input.mousePosition };
                data.pointerPress = ExecuteEvents.Execute<IPointerDownHandler>(target, data, (h, d) => h.OnPointerDown((PointerEventData)d));
                ExecuteEvents.Execute<IPointerUpHandler>(target, data, (h, d) => h.OnPointerUp((PointerEventData)d));
                ExecuteEvents.Execute<IPointerClickHandler>(target, data, (h, d) => h.OnPointerClick((PointerEventData)d));
                if (target && target.GetComponent<Collider2D>() != null)
                    foreach (var c in target.GetComponents<MonoBehaviour>())
                        if (c.live) Runtime.Send(c, "OnMouseDown");
            });
        }

        public static void SetFocus(bool focused) => AsInFrame(() =>
        {
            Runtime.ApplicationMessage("OnApplicationFocus", new object[] { focused });
            Runtime.ApplicationMessage("OnApplicationPause", new object[] { !focused });
        });

        public static void Reset()
        {
            // Until none is left: an OnDestroy may make a new object (a singleton it reaches for).
            GameObject[] roots;
            while ((roots = Runtime.objects.Where(go => !go.destroyed && go._transform.parentT == null).ToArray()).Length > 0)
                foreach (var go in roots) Runtime.DestroyNow(go);
            Runtime.objects.Clear(); Runtime.behaviours.Clear(); Runtime.tickers.Clear();
            Runtime.coroutines.Clear(); Runtime.pendingDestroy.Clear(); Runtime.pendingStart.Clear();
            Runtime.pendingAwake.Clear(); Runtime.invokes.Clear();
            Runtime.building = Runtime.inFrame = false;
            Runtime.time = Runtime.unscaledTime = Runtime.fixedTime = 0;
            Runtime.frameCount = 0;
            Time.Reset();
            Input.Reset();
            PlayerPrefs.ClearCache();
            SceneManager.Reset();
            Resources.registered.Clear();
            GUI.pressed.Clear();
            EventSystem.current = null;
            RenderTexture.active = null;
            Microphone.Reset();
            UnityEngine.Random.Reseed(0);
            prefabRoot = null;
            frameStep = 1f / 30f;
            quitRequested = false;
            lastOpenedURL = null;
        }
    }
}
