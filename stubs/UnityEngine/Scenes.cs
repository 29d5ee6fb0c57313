// Part of the stand-in for the Unity engine, written from what the game's scripts call.
// Scenes: the host's builders by build index, SceneManager, AsyncOperation.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal int sceneIndex = -1;
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal int index;
        internal string sceneName;
        public int buildIndex => index;
        public string name => sceneName;
    }

    public static class SceneManager
    {
        internal static readonly Dictionary<int, (string name, Action build)> builders = new Dictionary<int, (string, Action)>();
        internal static Scene active = new Scene { index = -1, sceneName = "" };
        static int pendingLoad = -1;
        static readonly List<AsyncOperation> asyncLoads = new List<AsyncOperation>();

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => active;

        // During a frame the load happens at the end of it; outside a frame (the host) at once.
        public static void LoadScene(int sceneBuildIndex)
        {
            if (Runtime.inFrame) pendingLoad = sceneBuildIndex; else Load(sceneBuildIndex);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            // Progress starts at 0.9, and nothing loads until the start of a frame in which
            // activation is allowed, when the whole scene is built in one step. In Unity, progress
            // climbs from 0 while the scene loads and stays at 0.9 only while allowSceneActivation
            // is false.
            var op = new AsyncOperation { sceneIndex = sceneBuildIndex, progress = 0.9f };
            asyncLoads.Add(op);
            return op;
        }

        internal static void Reset()
        {
            builders.Clear();
            active = new Scene { index = -1, sceneName = "" };
            pendingLoad = -1;
            asyncLoads.Clear();
            sceneLoaded = null;
        }

        internal static void LoadPending()
        {
            if (pendingLoad < 0) return;
            int i = pendingLoad;
            pendingLoad = -1;
            Load(i);
        }

        // Start of a frame: async loads whose activation is allowed happen now.
        internal static bool ActivatePending()
        {
            bool any = false;
            foreach (var op in asyncLoads.ToArray())
            {
                if (!op.allowSceneActivation) continue;
                asyncLoads.Remove(op);
                Load(op.sceneIndex);
                op.progress = 1f;
                op.isDone = true;
                any = true;
            }
            return any;
        }

        static void Load(int index)
        {
            if (!builders.TryGetValue(index, out var entry))
            {
                Debug.LogError("Scene with build index " + index + " couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (var go in Runtime.objects.ToArray())
                if (!go.destroyed && go._transform.parentT == null && !go.keep && go != Engine.prefabRoot)
                    Runtime.DestroyNow(go);
            Runtime.Compact();
            active = new Scene { index = index, sceneName = entry.name };
            Runtime.building = true;
            try { entry.build?.Invoke(); }
            catch (Exception e) { Debug.LogException(e); }
            finally { Runtime.building = false; }
            Runtime.WakePending();
            if (sceneLoaded == null) return;
            foreach (Action<Scene, LoadSceneMode> h in sceneLoaded.GetInvocationList())
            {
                try { h(active, LoadSceneMode.Single); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }
}
