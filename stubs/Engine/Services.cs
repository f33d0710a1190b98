// Stand-in for Unity's engine services (Time, Input, PlayerPrefs, Resources, Application, Screen,
// SystemInfo, QualitySettings, Caching, Debug, Mathf, Random, SceneManager). Plain and in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public sealed class Gyroscope { public bool enabled { get; set; } }

    public static class Input
    {
        static readonly Gyroscope _gyro = new Gyroscope();
        public static Gyroscope gyro { get { return _gyro; } }
        public static bool GetKeyDown(KeyCode key) { return EngineLoop.keysDown.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return EngineLoop.keysUp.Contains(key); }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in this dictionary and vanish when the process ends, unlike Unity,
        /// which saves PlayerPrefs to disk between runs.
        /// </summary>
        static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

        public static bool HasKey(string key) { return prefs.ContainsKey(key); }
        public static void DeleteAll() { prefs.Clear(); }
        public static void SetInt(string key, int value) { prefs[key] = value; }
        public static void SetFloat(string key, float value) { prefs[key] = value; }
        public static void SetString(string key, string value) { prefs[key] = value; }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { object v; return prefs.TryGetValue(key, out v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key) { object v; return prefs.TryGetValue(key, out v) && v is float f ? f : 0f; }
        public static string GetString(string key) { object v; return prefs.TryGetValue(key, out v) && v is string s ? s : string.Empty; }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        /// <summary>A registered prefab, else Resources/&lt;path&gt;.png|.wav|.mat in the output folder; null when none.</summary>
        public static Object Load(string path)
        {
            GameObject prefab = EngineLoop.FindPrefab(path);
            if (prefab != null) return prefab;
            Object asset;
            if (cache.TryGetValue(path, out asset)) return asset;
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string assetName = Path.GetFileName(path);
            if (File.Exists(file + ".png")) asset = Texture2D.FromPng(File.ReadAllBytes(file + ".png"));
            else if (File.Exists(file + ".wav")) asset = AudioClip.FromWav(File.ReadAllBytes(file + ".wav"));
            else if (File.Exists(file + ".mat")) asset = new Material(Shader.Find("Standard"));
            if (asset == null) return null;
            asset.name = assetName;
            cache[path] = asset;
            return asset;
        }
    }

    public static class Application
    {
        public static string loadedLevelName { get; internal set; } = string.Empty;
        public static int loadedLevel { get; internal set; } = -1;
        /// <summary>
        /// Always reports LinuxPlayer, whereas Unity reports the platform actually running.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static string dataPath { get { return AppContext.BaseDirectory; } }
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }

        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Path.GetTempPath(), "game-persistent-data");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        public static void LoadLevel(int index) { EngineLoop.RequestLoad(EngineLoop.SceneName(index)); }
        public static void LoadLevel(string name) { EngineLoop.RequestLoad(name); }

        /// <summary>
        /// Only logs and records the URL and opens nothing, unlike Unity, which hands it to the
        /// system browser.
        /// </summary>
        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL: " + url);
            EngineLoop.OpenedURL = url;
        }

        /// <summary>Writes a blank PNG of the screen's size under persistentDataPath, as on a phone.</summary>
        public static void CaptureScreenshot(string filename)
        {
            File.WriteAllBytes(Path.Combine(persistentDataPath, filename), Texture2D.BlankPng(Screen.width, Screen.height));
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Width and height are fixed at 1280 by 720 here, while Unity reports the real display or
        /// window size.
        /// </summary>
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
        public static int sleepTimeout { get; set; }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Always false here, while Unity reports whether the device actually has a gyroscope.
        /// </summary>
        public static bool supportsGyroscope { get { return false; } }

        public static string deviceUniqueIdentifier
        {
            get
            {
                string id = Environment.GetEnvironmentVariable("DEVICE_ID");
                if (!string.IsNullOrEmpty(id)) return id;
                string seed = Environment.MachineName;
                if (File.Exists("/etc/machine-id")) seed += File.ReadAllText("/etc/machine-id").Trim();
                byte[] hash = System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(seed));
                return Convert.ToHexString(hash).ToLowerInvariant();
            }
        }
    }

    public static class QualitySettings
    {
        internal static int level;
        public static void SetQualityLevel(int index) { level = index; }
        public static int GetQualityLevel() { return level; }
    }

    public static class Caching
    {
        public static bool CleanCache() { WWW.cache.Clear(); return true; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Out.WriteLine(message); }
        public static void LogError(object message) { EngineLoop.LogScriptError(message == null ? "Null" : message.ToString()); }
    }

    public static class Mathf
    {
        public static int Min(int a, int b) { return Math.Min(a, b); }
        public static float Clamp(float v, float min, float max) { return Math.Max(min, Math.Min(max, v)); }
        public static float Clamp01(float v) { return Clamp(v, 0f, 1f); }
        public static float MoveTowards(float current, float target, float maxDelta)
        {
            if (Math.Abs(target - current) <= maxDelta) return target;
            return current + Math.Sign(target - current) * maxDelta;
        }
    }

    public static class Random
    {
        /// <summary>
        /// A fixed seed of 1 gives the same sequence every run, unlike Unity, which seeds
        /// differently each run.
        /// </summary>
        static System.Random rng = new System.Random(1);
        internal static void Reset() { rng = new System.Random(1); }
        public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { EngineLoop.RequestLoad(sceneName); }
    }
}
