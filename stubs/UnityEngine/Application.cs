// Part of the stand-in for the Unity engine, written from what the game's scripts call.
// Application, Debug, PlayerPrefs, Resources, TextAsset, Screen, SystemInfo, LayerMask.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8,
        Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17, tvOS = 31
    }

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Application
    {
        static string _dataPath, _persistentDataPath;

        public static string dataPath
        {
            // Unity's dataPath is read-only, but here it can be set. When it is not set, it comes
            // from the nearest folder holding Assets/Resources, searching upward from the working
            // directory and then from the base directory.
            get => _dataPath ??= FindDataPath();
            set => _dataPath = value;
        }
        public static string persistentDataPath
        {
            get
            {
                if (_persistentDataPath == null)
                {
                    // Unity's persistentDataPath is read-only and differs per product. Here it can
                    // be set, and otherwise it is a fixed folder under the system temp path,
                    // created on first read.
                    _persistentDataPath = Path.Combine(Path.GetTempPath(), "unity-standin", "persistent");
                    Directory.CreateDirectory(_persistentDataPath);
                }
                return _persistentDataPath;
            }
            set => _persistentDataPath = value;
        }
        static string FindDataPath()
        {
            foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                    if (Directory.Exists(Path.Combine(d.FullName, "Assets", "Resources"))) return Path.Combine(d.FullName, "Assets");
            return Path.GetFullPath("Assets");
        }

        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxEditor;
        /// <summary>
        /// isEditor and isPlaying are both fixed to true, whereas Unity reports the actual state.
        /// </summary>
        public static bool isEditor => true;
        public static bool isPlaying => true;
        public static int targetFrameRate { get; set; } = -1;
        public static string version => "1.0";

        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void RaiseLog(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);

        public static void OpenURL(string url)
        {
            // Only prints and records the URL. Unlike Unity, nothing is opened.
            Console.WriteLine("OpenURL: " + url);
            Engine.lastOpenedURL = url;
        }
        public static void Quit()
        {
            // A Unity player closes here. This stub only sends OnApplicationQuit and sets
            // Engine.quitRequested, and the process keeps running.
            Runtime.ApplicationMessage("OnApplicationQuit", null);
            Engine.quitRequested = true;
        }

        public static void LoadLevel(int index) => SceneManagement.SceneManager.LoadScene(index);
        public static AsyncOperation LoadLevelAsync(int index) => SceneManagement.SceneManager.LoadSceneAsync(index);
    }

    public static class Debug
    {
        public static bool isDebugBuild => true;
        static void Write(string line, string message, string stack, LogType type)
        {
            if (Engine.logEnabled) Console.WriteLine(line);
            Application.RaiseLog(message, stack, type);
        }
        static string Text(object m) => m == null ? "Null" : m.ToString();
        public static void Log(object message) => Write(Text(message), Text(message), "", LogType.Log);
        public static void LogWarning(object message) => Write("Warning: " + Text(message), Text(message), "", LogType.Warning);
        public static void LogError(object message) => Write("Error: " + Text(message), Text(message), "", LogType.Error);
        public static void LogException(Exception exception)
        {
            string m = exception.GetType().Name + ": " + exception.Message;
            string stack = exception.StackTrace ?? "";
            // The printed line names where it was thrown, the first frame of the stack.
            string where = stack.Split('\n')[0].Trim();
            Write("Exception: " + m + (where.Length > 0 ? " (" + where + ")" : ""), m, stack, LogType.Exception);
        }
        public static void Assert(bool condition) { if (!condition) Write("Error: Assertion failed", "Assertion failed", "", LogType.Assert); }
    }

    // Stored as JSON in PlayerPrefs.json under persistentDataPath, written on every change.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs;
        static string loadedFrom;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        static Dictionary<string, object> Prefs
        {
            get
            {
                string path = FilePath;
                if (prefs != null && loadedFrom == path) return prefs;
                prefs = new Dictionary<string, object>();
                loadedFrom = path;
                if (File.Exists(path))
                    foreach (var p in JObject.Parse(File.ReadAllText(path)).Properties())
                    {
                        var a = (JArray)p.Value;
                        string t = (string)a[0];
                        prefs[p.Name] = t == "i" ? (object)(int)a[1] : t == "f" ? (object)(float)a[1] : (string)a[1];
                    }
                return prefs;
            }
        }
        internal static void ClearCache() { prefs = null; loadedFrom = null; }

        static void Set(string key, object value) { Prefs[key] = value; Save(); }
        static T Get<T>(string key, T def) => Prefs.TryGetValue(key, out var v) && v is T t ? t : def;

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static float GetFloat(string key, float defaultValue = 0f) => Get(key, defaultValue);
        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        public static void DeleteKey(string key) { if (Prefs.Remove(key)) Save(); }
        public static void DeleteAll() { Prefs.Clear(); Save(); }
        public static void Save()
        {
            var o = new JObject();
            foreach (var kv in Prefs)
                o[kv.Key] = new JArray(kv.Value is int ? "i" : kv.Value is float ? "f" : "s", JToken.FromObject(kv.Value));
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, o.ToString());
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset() : this("") { }
        public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text); }
        internal TextAsset(byte[] bytes) { data = bytes; }
        public string text => Encoding.UTF8.GetString(data.AsSpan(data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0));
        public byte[] bytes => data;
        public override string ToString() => text;
    }

    // Assets the host registered by name, else text files under Assets/Resources (read each time).
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
        static readonly string[] textExtensions = { ".txt", ".json", ".xml", ".bytes", ".csv" };

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (registered.TryGetValue(path, out var asset) && asset)
            {
                if (systemTypeInstance.IsInstanceOfType(asset)) return asset;
                if (asset is GameObject go && typeof(Component).IsAssignableFrom(systemTypeInstance)) return go.GetComponent(systemTypeInstance);
                return null;
            }
            // Without a registered asset, only a TextAsset or a base type of it can be loaded, and
            // only from text files. Unity's Resources.Load also loads other assets such as prefabs
            // and textures.
            if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return null;
            string basePath = Path.Combine(Application.dataPath, "Resources", path);
            foreach (var ext in textExtensions)
                if (File.Exists(basePath + ext))
                    return new TextAsset(File.ReadAllBytes(basePath + ext)) { name = Path.GetFileName(path) };
            return null;
        }
        /// <summary>
        /// Frees nothing and hands back an operation that is already done.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true, progress = 1f };
    }

    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }

    public static class Screen
    {
        /// <summary>
        /// The screen is a fixed 1920×1080, whereas Unity reports the current screen or window
        /// size.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static bool autorotateToPortrait { get; set; } = true;
        public static bool autorotateToPortraitUpsideDown { get; set; } = true;
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;
    }

    public static class SystemInfo
    {
        public static string deviceModel => "Stand-in PC";
        public static string deviceUniqueIdentifier
        {
            get
            {
                using var sha = System.Security.Cryptography.SHA1.Create();
                return Convert.ToHexString(sha.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant();
            }
        }
    }

    public struct LayerMask
    {
        static readonly string[] builtIn = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };
        /// <summary>
        /// Only the built-in layer names are known, so a layer added in project settings gives -1
        /// here, where Unity returns its index.
        /// </summary>
        public static int NameToLayer(string layerName) => layerName == null ? -1 : Array.IndexOf(builtIn, layerName);
    }
}
