// Stand-in for Unity's UnityEngine (not the engine): the device side. Debug (to the console), PlayerPrefs (a plain text
// file in the data folder), Application, Handheld, Screen (a phone in portrait) and Input (driven by Press/Release).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.Out.WriteLine(message ?? "Null");
        public static void LogWarning(object message) => Console.Out.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Out.WriteLine("Error: " + message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogException(Exception exception) => LogError(exception);
    }

    // Kept in memory, loaded lazily from <persistentDataPath>/playerprefs.txt (one `key<TAB>type<TAB>value` a line,
    // tabs, newlines and backslashes escaped) and written by Save.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> data;

        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.txt");

        static Dictionary<string, object> Data
        {
            get
            {
                if (data != null) return data;
                data = new Dictionary<string, object>();
                if (!File.Exists(FilePath)) return data;
                foreach (string line in File.ReadAllLines(FilePath))
                {
                    string[] p = line.Split('\t');
                    if (p.Length != 3) continue;
                    string key = Unescape(p[0]), v = Unescape(p[2]);
                    if (p[1] == "string") data[key] = v;
                    else if (p[1] == "int" && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) data[key] = i;
                }
                return data;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => Data.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Data.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => Data[key] = value;
        public static void SetString(string key, string value) => Data[key] = value ?? "";
        public static void DeleteAll() => Data.Clear();

        // Forgets what is in memory; the next read loads the file again (tests).
        public static void Reload() => data = null;

        /// <summary>
        /// Only this call writes the file. Unity also writes PlayerPrefs to disk when the
        /// application quits, which nothing here does, so unsaved values are lost when the process
        /// ends.
        /// </summary>
        public static void Save()
        {
            var sb = new StringBuilder();
            foreach (var kv in Data)
            {
                string type = kv.Value is int ? "int" : "string";
                string value = Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                sb.Append(Escape(kv.Key)).Append('\t').Append(type).Append('\t').Append(Escape(value)).Append('\n');
            }
            File.WriteAllText(FilePath, sb.ToString());
        }

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");

        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) sb.Append(s[i]);
                else
                {
                    char c = s[++i];
                    sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
                }
            }
            return sb.ToString();
        }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        /// <summary>
        /// A writable static field with a fixed starting value here. In Unity it is a read-only
        /// property that reports the device's actual network state.
        /// </summary>
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>
        /// A fixed name here. In Unity it comes from the project's Player Settings.
        /// </summary>
        public static string productName => "Drift";

        // GAME_DATA_DIR, else ~/.local/share/drift-game; created on use.
        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "drift-game");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);
    }

    public static class Handheld
    {
        /// <summary>
        /// Only logs; nothing vibrates.
        /// </summary>
        public static void Vibrate() => Debug.Log("Handheld.Vibrate");
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 1080 by 1920 portrait screen. Unity reports the real and changeable resolution.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    // Mouse button 0 and one touch at the middle of the screen. Press and Release (stand-in helpers, called between
    // frames) take effect for the next frame: down/up for that frame only, the touch Began (then Stationary) or
    // Ended (then gone).
    public static class Input
    {
        static bool held, down, up;
        static TouchPhase? touch;

        /// <summary>
        /// The pointer is always at the centre of the screen, whatever is pressed, unlike Unity,
        /// which reports where it really is.
        /// </summary>
        public static Vector3 mousePosition => new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        public static int touchCount => touch.HasValue ? 1 : 0;

        public static Touch GetTouch(int index)
        {
            if (index != 0 || touch == null) throw new ArgumentException("Index out of bounds.");
            return new Touch { position = mousePosition, phase = touch.Value };
        }

        public static void Press()
        {
            if (held) return;
            held = down = true;
            touch = TouchPhase.Began;
        }

        public static void Release()
        {
            if (!held) return;
            held = false;
            up = true;
            touch = TouchPhase.Ended;
        }

        internal static void EndFrame()
        {
            down = up = false;
            if (touch == TouchPhase.Began) touch = TouchPhase.Stationary;
            else if (touch == TouchPhase.Ended) touch = null;
        }

        internal static void Reset()
        {
            held = down = up = false;
            touch = null;
        }
    }
}
