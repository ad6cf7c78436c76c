// Stand-in of the Unity engine: Application, PlayerPrefs (a real file), Resources, SystemInfo, Debug, WWW.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class Application
    {
        /// <summary>
        /// Settable here and fixed at ReachableViaLocalAreaNetwork until a test changes it; in
        /// Unity it is read-only and reports the device's connection.
        /// </summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int loadedLevel { get { return Engine.loadedLevel; } }
        public static string loadedLevelName { get { return Engine.loadedLevelName; } }

        /// <summary>The folder named by PERSISTENT_DATA_PATH, else one under the user's local application data; created if missing.</summary>
        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GameStandIn");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        /// <summary>The load happens at the end of the frame.</summary>
        public static void LoadLevel(string name) { int i = Engine.SceneIndex(name); if (i >= 0) Engine.QueueLevel(i); }
        public static void LoadLevel(int index) { Engine.QueueLevel(index); }
        /// <summary>Loads at the end of the first frame in which allowSceneActivation is true.</summary>
        public static AsyncOperation LoadLevelAsync(string name)
        {
            var op = new AsyncOperation { sceneIndex = Engine.SceneIndex(name) };
            if (op.sceneIndex >= 0) Engine.QueueLoad(op);
            return op;
        }
        /// <summary>
        /// Only prints the address; Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) { Engine.Print("OpenURL: " + url); }
        /// <summary>
        /// Unity closes the player; here a flag stops Engine.Run before its next frame, while the
        /// current frame still finishes.
        /// </summary>
        public static void Quit() { Engine.Print("Quit"); Engine.quit = true; }
    }

    /// <summary>Kept in PlayerPrefs.txt in Application.persistentDataPath (one "kind key value" line each, tab separated).</summary>
    public class PlayerPrefs
    {
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, string> Load()
        {
            var d = new Dictionary<string, string>();
            if (!File.Exists(FilePath)) return d;
            foreach (string line in File.ReadAllLines(FilePath, Encoding.UTF8))
            {
                string[] p = line.Split('\t');
                if (p.Length == 3) d[Unescape(p[1])] = p[0] + "\t" + Unescape(p[2]);
            }
            return d;
        }
        static void Store(string key, string kind, string value)
        {
            Dictionary<string, string> d = Load();
            d[key] = kind + "\t" + value;
            var sb = new StringBuilder();
            foreach (var e in d)
            {
                int tab = e.Value.IndexOf('\t');
                sb.Append(e.Value.Substring(0, tab)).Append('\t').Append(Escape(e.Key)).Append('\t').Append(Escape(e.Value.Substring(tab + 1))).Append('\n');
            }
            File.WriteAllText(FilePath, sb.ToString(), Encoding.UTF8);
        }
        static string Get(string key, string kind)
        {
            string v;
            if (!Load().TryGetValue(key, out v) || !v.StartsWith(kind + "\t")) return null;
            return v.Substring(kind.Length + 1);
        }
        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { string v = Get(key, "int"); return v == null ? defaultValue : int.Parse(v); }
        public static void SetInt(string key, int value) { Store(key, "int", value.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(key, "string") ?? defaultValue; }
        public static void SetString(string key, string value) { Store(key, "string", value ?? ""); }
        public static bool HasKey(string key) { return Load().ContainsKey(key); }
        /// <summary>
        /// Empty here because every Set writes the file at once; Unity writes changed prefs to disk
        /// on Save or on quitting.
        /// </summary>
        public static void Save() { }
    }

    public class Resources
    {
        static readonly Dictionary<string, GameObject> loaded = new Dictionary<string, GameObject>();
        internal static void Reset() { loaded.Clear(); }

        /// <summary>A blank placeholder prefab named after the path. The game loads only its trails, so it carries a TrailRenderer.</summary>
        public static Object Load(string path)
        {
            GameObject go;
            if (loaded.TryGetValue(path, out go) && go) return go;
            // Never null: an unknown path still yields a fresh placeholder, where Unity returns
            // null for a path with no asset.
            go = new GameObject(path.Substring(path.LastIndexOf('/') + 1), typeof(Transform), true);
            go.asset = true;
            go.AddComponent<TrailRenderer>();
            loaded[path] = go;
            return go;
        }
    }

    public class SystemInfo
    {
        public static string deviceModel { get { return "Stand-in device"; } }
        public static string operatingSystem { get { return "Android OS (stand-in)"; } }
    }

    public class Debug
    {
        public static void Log(object message) { Engine.Print(message == null ? "Null" : message.ToString()); }
        public static void LogWarning(object message) { Engine.Print("Warning: " + (message == null ? "Null" : message.ToString())); }
        public static void LogError(object message) { Engine.Print("Error: " + (message == null ? "Null" : message.ToString())); }
    }

    public class WWW : IDisposable
    {
        /// <summary>Spaces become '+', other reserved characters %XX.</summary>
        public static string EscapeURL(string s) { return System.Net.WebUtility.UrlEncode(s); }
        public void Dispose() { }
    }
}
