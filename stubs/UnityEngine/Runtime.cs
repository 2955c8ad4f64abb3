// Stand-in for the game engine's API (UnityEngine, UnityEngine.SceneManagement): time, input, player
// preferences kept in a file, application, screen, scene loading, immediate-mode GUI labels.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// Every frame advances exactly 1/60 s of unscaled time, and realtimeSinceStartup follows
        /// it too. Unity measures real elapsed time for each frame.
        /// </summary>
        const float frameStep = 1f / 60f;
        static bool inFixed;
        static float fixedAccum;
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup => unscaledTime;
        public static float unscaledDeltaTime => frameStep;
        public static float deltaTime => inFixed ? fixedDeltaTime : frameStep * timeScale;
        public static int frameCount { get; private set; }

        internal static void Reset() { time = unscaledTime = fixedAccum = 0; frameCount = 0; timeScale = 1; inFixed = false; }
        internal static void BeginFrame() { frameCount++; unscaledTime += frameStep; time += frameStep * timeScale; fixedAccum += frameStep * timeScale; }
        internal static bool NextFixedStep()
        {
            if (fixedAccum < fixedDeltaTime - 1e-6f) return false;
            fixedAccum -= fixedDeltaTime;
            inFixed = true;
            return true;
        }
        internal static void EndFixed() => inFixed = false;
    }

    public enum KeyCode { None, Space, UpArrow, DownArrow, LeftArrow, RightArrow, RightShift, LeftShift, Escape, Return }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly List<(KeyCode key, bool press)> pending = new List<(KeyCode, bool)>();
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        /// <summary>
        /// Keys change only through Press and Release, queued here and applied at the next
        /// Input.BeginFrame. Unity reads the actual devices.
        /// </summary>
        internal static void Press(KeyCode key) => pending.Add((key, true));
        internal static void Release(KeyCode key) => pending.Add((key, false));
        internal static void BeginFrame()
        {
            foreach (var (key, press) in pending)
            {
                if (press && held.Add(key)) down.Add(key);
                if (!press && held.Remove(key)) up.Add(key);
            }
            pending.Clear();
        }
        internal static void EndFrame() { down.Clear(); up.Clear(); }
        internal static void Reset() { held.Clear(); pending.Clear(); EndFrame(); }
    }

    public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer, OSXPlayer, WindowsPlayer }

    public static class Application
    {
        static string dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify), "game-data");
        /// <summary>As the engine's, the folder exists whenever the path is read.</summary>
        public static string persistentDataPath { get { Directory.CreateDirectory(dataPath); return dataPath; } set => dataPath = value; }
        public static string version = "1.0";
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static int targetFrameRate;
        public static void OpenURL(string url)
        {
            // Nothing is opened. The URL is only added to Host.openedUrls and printed, where Unity
            // hands it to the system browser.
            Host.openedUrls.Add(url);
            Console.WriteLine("OpenURL: " + url);
        }
    }

    public static class Screen
    {
        public static int width = 1280, height = 720;
    }

    /// <summary>Keeps ints, floats and strings and writes them to a file under persistentDataPath on every change.</summary>
    public static class PlayerPrefs
    {
        class Store { public Dictionary<string, int> ints { get; set; } = new(); public Dictionary<string, float> floats { get; set; } = new(); public Dictionary<string, string> strings { get; set; } = new(); }
        static Store store;
        static string loadedFrom;
        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        static Store Data
        {
            get
            {
                if (store == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();
                }
                return store;
            }
        }

        internal static void Reload() => store = null;
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Data));
        }
        static void Set<T>(Dictionary<string, T> into, string key, T value) { DeleteKey(key); into[key] = value; Save(); }

        public static void SetInt(string key, int value) => Set(Data.ints, key, value);
        public static void SetFloat(string key, float value) => Set(Data.floats, key, value);
        public static void SetString(string key, string value) => Set(Data.strings, key, value);
        public static int GetInt(string key, int defaultValue = 0) => Data.ints.TryGetValue(key, out int v) ? v : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => Data.floats.TryGetValue(key, out float v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Data.strings.TryGetValue(key, out string v) ? v : defaultValue;
        public static bool HasKey(string key) => Data.ints.ContainsKey(key) || Data.floats.ContainsKey(key) || Data.strings.ContainsKey(key);
        public static void DeleteKey(string key) { Data.ints.Remove(key); Data.floats.Remove(key); Data.strings.Remove(key); }
        public static void DeleteAll() { store = new Store(); Save(); }
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class GUIStyleState { public Color textColor; }
    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        /// <summary>
        /// Nothing is drawn. Only the text is appended to Host.guiLabels, and the position and
        /// style are ignored.
        /// </summary>
        public static void Label(Rect position, string text, GUIStyle style) => Host.guiLabels.Add(text);
        public static void Label(Rect position, string text) => Host.guiLabels.Add(text);
    }

    public static class WWW
    {
        public static string EscapeURL(string s) => System.Net.WebUtility.UrlEncode(s);
    }

    public class AsyncOperation : YieldInstruction
    {
        readonly string scene;
        int frames;
        public bool allowSceneActivation = true;
        public float progress { get; private set; }
        public bool isDone { get; private set; }
        internal AsyncOperation(string scene) { this.scene = scene; Host.loads.Add(this); }

        /// <summary>Loading takes three frames; activation waits at 0.9 until it is allowed.</summary>
        internal void Tick()
        {
            if (progress < 0.9f) { frames++; progress = frames >= 3 ? 0.9f : frames * 0.3f; return; }
            if (!allowSceneActivation) return;
            Host.loads.Remove(this);
            Host.LoadNow(scene);
            progress = 1f;
            isDone = true;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Host.LoadScene(sceneName);
        public static AsyncOperation LoadSceneAsync(string sceneName) => new AsyncOperation(sceneName);
        public static Scene GetActiveScene() => new Scene { name = Host.activeScene };
    }
}
