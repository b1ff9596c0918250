// Stand-in for the game engine's static services (UnityEngine): time, input, screen, application,
// saved preferences, logging, random numbers and the scene manager.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale { get; set; } = 1;
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static int frameCount { get; private set; }
        internal static void Reset() { timeScale = 1; deltaTime = 0; time = 0; frameCount = 0; }
        internal static void Advance()
        {
            frameCount++;
            // Each frame counts as exactly 1/60 s times timeScale, where Unity measures the real
            // time between frames.
            deltaTime = timeScale / 60f;
            time += deltaTime;
        }
    }

    public enum KeyCode { None, Escape }

    public static class Input
    {
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static bool mouseHeld, mouseDown;
        public static bool multiTouchEnabled { get; set; } = true;
        public static Vector3 mousePosition { get; internal set; }
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static bool GetMouseButton(int button) => button == 0 && mouseHeld;
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;

        internal static void SetKey(KeyCode key, bool pressed) => (pressed ? down : up).Add(key);
        internal static void Press(Vector3 at) { mousePosition = at; mouseHeld = mouseDown = true; }
        internal static void Lift() => mouseHeld = false;
        internal static void EndFrame() { down.Clear(); up.Clear(); mouseDown = false; }
        internal static void Reset() { EndFrame(); mouseHeld = false; mousePosition = Vector3.zero; multiTouchEnabled = true; }
    }

    public enum ScreenOrientation { Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, Landscape = LandscapeLeft }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080, where Unity reports the real window or display size.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
        public static ScreenOrientation orientation => ScreenOrientation.LandscapeLeft;
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; }
    }

    public static class Caching
    {
        /// <summary>
        /// Deletes nothing, where Unity removes the cached downloads.
        /// </summary>
        public static bool CleanCache() => true;
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static string persistentDataPath { get; private set; }
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        static NetworkReachability reachability;
        public static NetworkReachability internetReachability
        {
            get
            {
                Engine.MainThreadOnly("get_internetReachability");
                return reachability;
            }
        }
        public static int targetFrameRate { get; set; }

        internal static void Reset(string dataDir, string package, bool online)
        {
            Directory.CreateDirectory(dataDir);
            persistentDataPath = dataDir;
            SetNetwork(online);
            PlayerPrefs.Load();
            lock (AndroidJavaObject.Installed)
            {
                AndroidJavaObject.Installed.Clear();
                AndroidJavaObject.Installed.Add(package);
            }
        }

        internal static void SetNetwork(bool on) =>
            reachability = on ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;

        public static void LoadLevel(int index) => SceneManagement.SceneManager.LoadScene(index);
        /// <summary>
        /// Only prints the address, where Unity opens it in the browser.
        /// </summary>
        public static void OpenURL(string url) => Engine.Print("url", url);
        public static void Quit()
        {
            Engine.Print("log", "Application.Quit");
            Engine.QuitRequested = true;
        }
    }

    /// <summary>Saved integers, kept in a file in persistentDataPath and written on each set.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> values = new Dictionary<string, int>();
        static string File => Path.Combine(Application.persistentDataPath, "playerprefs.txt");

        internal static void Load()
        {
            lock (values)
            {
                values.Clear();
                if (!System.IO.File.Exists(File)) return;
                foreach (var line in System.IO.File.ReadAllLines(File))
                {
                    int eq = line.LastIndexOf('=');
                    if (eq > 0 && int.TryParse(line.Substring(eq + 1), out var v)) values[line.Substring(0, eq)] = v;
                }
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            Engine.MainThreadOnly("GetInt");
            lock (values) return values.TryGetValue(key ?? "", out var v) ? v : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Engine.MainThreadOnly("SetInt");
            lock (values)
            {
                values[key] = value;
                // Rewrites the whole file on every set, where Unity writes on Save or on quitting.
                System.IO.File.WriteAllLines(File, values.Select(p => p.Key + "=" + p.Value));
            }
        }
    }

    public class Logger
    {
        public bool logEnabled { get; set; } = true;
    }

    public static class Debug
    {
        public static Logger logger { get; } = new Logger();
        public static void Log(object message) { if (logger.logEnabled) Engine.Print("log", message?.ToString()); }
        public static void LogError(object message) { if (logger.logEnabled) Engine.Print("error", message?.ToString()); }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int min, int max) { lock (random) return max <= min ? min : random.Next(min, max); }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.ActiveScene };
        internal static void LoadScene(int index) => Engine.pendingScene = index;
    }
}
