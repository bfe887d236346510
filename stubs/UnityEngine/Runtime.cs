// Stand-in for the Unity engine's runtime services (UnityEngine): time, input, screen, application, log, prefs,
// scene loading and Social; written for this project, not Unity's code.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
    public static class Time {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float smoothDeltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1f;
    }

    public struct Touch {
        public int fingerId;
        public Vector2 position;
    }

    public static class Input {
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static readonly HashSet<string> down = new HashSet<string>();
        internal static bool mouseDown, mouseUp;
        internal static readonly List<Touch> touches = new List<Touch>();

        public static Vector3 mousePosition { get; internal set; }
        public static int touchCount { get { return touches.Count; } }

        public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float value) ? value : 0f; }
        public static bool GetButtonDown(string buttonName) { return down.Contains(buttonName); }
        /// <summary>
        /// Only the left button, 0, is ever reported here, unlike Unity, which also tracks the
        /// right and middle buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
        public static Touch GetTouch(int index) { return touches[index]; }

        internal static void EndFrame() {
            down.Clear();
            mouseDown = mouseUp = false;
        }

        internal static void Clear() {
            EndFrame();
            axes.Clear();
            touches.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public static class Screen {
        /// <summary>
        /// The size is fixed in this stub, unlike Unity, which reports the real window or display
        /// size.
        /// </summary>
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
    }

    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor }

    public static class Application {
        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }
        /// <summary>
        /// Always Android here, whatever the host runs on, unlike Unity, which reports the actual
        /// platform.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        /// <summary>
        /// Only logs the address, unlike Unity, which opens it.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("Application > open URL " + url); }
    }

    public static class Debug {
        public static void Log(object message) { Console.WriteLine(message); }
        /// <summary>
        /// Warnings and errors go to the console just as Log does, with no level marked, unlike
        /// Unity's separate log types.
        /// </summary>
        public static void LogWarning(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine(message); }
    }

    // Kept in a file as key=value lines; written on Save.
    public static class PlayerPrefs {
        static readonly Dictionary<string, int> values = new Dictionary<string, int>();
        static string path = Path.Combine(Path.GetTempPath(), "playerprefs.txt");
        static bool loaded;

        internal static void Open(string file) {
            path = file;
            loaded = false;
        }

        static Dictionary<string, int> Values() {
            if (!loaded) {
                loaded = true;
                values.Clear();
                if (File.Exists(path)) {
                    foreach (string line in File.ReadAllLines(path)) {
                        int split = line.LastIndexOf('=');
                        values[line.Substring(0, split)] = int.Parse(line.Substring(split + 1));
                    }
                }
            }
            return values;
        }

        public static int GetInt(string key, int defaultValue) { return Values().TryGetValue(key, out int value) ? value : defaultValue; }
        public static void SetInt(string key, int value) { Values()[key] = value; }
        public static void DeleteAll() { Values().Clear(); }

        public static void Save() {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, int> pair in Values()) lines.Add(pair.Key + "=" + pair.Value);
            File.WriteAllLines(path, lines);
        }
    }

    // Sign-in and leaderboards: a plain stand-in that signs a local user in and names on the log the UI it would show.
    public static class Social {
        public static readonly LocalUser localUser = new LocalUser();

        public static void ShowLeaderboardUI() { Debug.Log("Social > showing the leaderboard UI"); }
        public static void ShowAchievementsUI() { Debug.Log("Social > showing the achievements UI"); }

        public sealed class LocalUser {
            public bool authenticated { get; internal set; }
            public void Authenticate(Action<bool> callback) {
                Debug.Log("Social > local user signed in");
                authenticated = true;
                callback(true);
            }
        }
    }
}

namespace UnityEngine.SceneManagement {
    public static class SceneManager {
        public static void LoadScene(int sceneBuildIndex) { Host.pendingScene = sceneBuildIndex; }
    }
}
