// Stand-in for Unity's engine services (UnityEngine, UnityEngine.SceneManagement): scenes, Resources, Application, Time, Input, Debug, PlayerPrefs, Screen.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
        public string name { get; internal set; }
    }

    // A load takes effect at the start of the next frame.
    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { buildIndex = UnityHost.activeScene, name = UnityHost.activeScene >= 0 ? UnityHost.scenes[UnityHost.activeScene].name : "" };
        public static void LoadScene(string sceneName) => LoadSceneAsync(sceneName);
        public static void LoadScene(int sceneBuildIndex) => LoadSceneAsync(sceneBuildIndex);
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(UnityHost.scenes.FindIndex(s => s.name == sceneName), sceneName);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync(sceneBuildIndex, "#" + sceneBuildIndex);

        static AsyncOperation LoadSceneAsync(int index, string what)
        {
            var op = new AsyncOperation();
            if (index < 0 || index >= UnityHost.scenes.Count)
            {
                Debug.LogError("No scene " + what + " in the build settings.");
                return op;
            }
            UnityHost.pendingScene = index;
            UnityHost.loads.Add(op);
            return op;
        }
    }
}

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly List<(string path, Object asset)> assets = new List<(string, Object)>();

        public static Object Load(string path) => Load<Object>(path);
        public static T Load<T>(string path) where T : Object =>
            assets.Where(a => string.Equals(a.path, path, StringComparison.OrdinalIgnoreCase)).Select(a => a.asset).OfType<T>().FirstOrDefault();

        // Every asset of type T under the folder ("" for all).
        public static T[] LoadAll<T>(string path) where T : Object
        {
            path = path.Trim('/');
            return assets.Where(a => path == "" || a.path.Equals(path, StringComparison.OrdinalIgnoreCase) || a.path.StartsWith(path + "/", StringComparison.OrdinalIgnoreCase))
                .Select(a => a.asset).OfType<T>().ToArray();
        }

        // Scene objects (inactive ones too) and loaded assets.
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => Object.Live(true).Concat(assets.Select(a => a.asset)).OfType<T>().Distinct().ToArray();
    }

    public static class Application
    {
        /// <summary>
        /// Unity chooses this folder per platform and product. Here it defaults to a fixed folder
        /// under the system temp path.
        /// </summary>
        public static string persistentDataPath { get; internal set; } = Path.Combine(Path.GetTempPath(), "UnityPlayer");
        public static int targetFrameRate { get; set; } = -1;
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 1080 by 1920 whatever the console or window. Unity reports the real
        /// screen or window size in pixels.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    // Each frame lasts a fixed 1/60 s of game time.
    public static class Time
    {
        internal static double now;
        internal static int frames;
        public static float timeScale { get; set; } = 1f;
        public static float deltaTime => timeScale / 60f;
    }

    public struct Touch { }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        internal static Vector3 mouse;
        public static Vector3 mousePosition => mouse;
        /// <summary>
        /// Always empty, so no touch is ever seen. Unity lists the touches active in the current
        /// frame.
        /// </summary>
        public static Touch[] touches => new Touch[0];
        public static bool GetKey(KeyCode key) => held.Contains(key);
        /// <summary>
        /// This is the same test as GetKey, true on every frame the key is held. Unity's GetKeyDown
        /// is true only on the frame the key went down.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) => held.Contains(key);
    }

    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete, UpArrow, DownArrow, RightArrow, LeftArrow,
        RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt
    }

    // Prints to standard output and raises UnityHost.Logged.
    public static class Debug
    {
        public static void Log(object message) => UnityHost.Write(message?.ToString() ?? "Null");
        public static void LogWarning(object message) => UnityHost.Write("Warning: " + (message?.ToString() ?? "Null"));
        public static void LogError(object message) => UnityHost.Write("Error: " + (message?.ToString() ?? "Null"));
        public static void Break() { }
    }

    // Kept in a file under persistentDataPath, written on every change.
    public static class PlayerPrefs
    {
        static Dictionary<string, string[]> prefs;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, string[]> Prefs
        {
            get
            {
                if (prefs == null)
                    prefs = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath)) : new Dictionary<string, string[]>();
                return prefs;
            }
        }

        internal static void Forget() { prefs = null; }

        static string Get(string key, string type) => Prefs.TryGetValue(key, out var v) && v[0] == type ? v[1] : null;

        static void Set(string key, string type, string value)
        {
            Prefs[key] = new[] { type, value };
            Save();
        }

        public static int GetInt(string key, int defaultValue = 0) => Get(key, "i") is string s ? int.Parse(s) : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Get(key, "s") ?? defaultValue;
        public static void SetInt(string key, int value) => Set(key, "i", value.ToString());
        public static void SetString(string key, string value) => Set(key, "s", value ?? "");

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs));
        }
    }
}
