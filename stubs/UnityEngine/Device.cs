// Stand-in for the Unity engine: device services (Application, PlayerPrefs, Random, Time, Screen, Debug, Analytics).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        Android = 11
    }

    /// <summary>
    /// The app runs as an Android player. The data path comes from GAME_DATA_DIR (default
    /// ./gamedata), read at first use and created if missing.
    /// </summary>
    public static class Application
    {
        private static string s_dataPath;

        /// <summary>
        /// This is always Android, whatever the host is, and isEditor is always false; Unity
        /// reports the platform the player actually runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

        public static bool isEditor { get { return false; } }

        public static string persistentDataPath
        {
            get
            {
                if (s_dataPath == null)
                {
                    string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                    if (string.IsNullOrEmpty(dir))
                        dir = Path.Combine(Directory.GetCurrentDirectory(), "gamedata");
                    s_dataPath = Path.GetFullPath(dir);
                }
                Directory.CreateDirectory(s_dataPath);
                return s_dataPath;
            }
        }

        public static void OpenURL(string url)
        {
            // This only prints the address, whereas Unity hands it to the system to open.
            Console.Out.WriteLine("[url] " + url);
        }
    }

    /// <summary>
    /// String preferences kept in playerprefs.txt under the data path, written on every change
    /// and read back at the next start.
    /// </summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> s_values;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (s_values == null)
                {
                    s_values = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                    {
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            int tab = line.IndexOf('\t');
                            if (tab > 0)
                                s_values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
                        }
                    }
                }
                return s_values;
            }
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value ?? string.Empty;
            Save();
        }

        public static string GetString(string key)
        {
            return GetString(key, string.Empty);
        }

        public static string GetString(string key, string defaultValue)
        {
            return Values.TryGetValue(key, out string value) ? value : defaultValue;
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void Save()
        {
            StringBuilder text = new StringBuilder();
            foreach (KeyValuePair<string, string> pair in Values)
                text.Append(Escape(pair.Key)).Append('\t').Append(Escape(pair.Value)).Append('\n');
            File.WriteAllText(FilePath, text.ToString());
        }

        private static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        private static string Unescape(string s)
        {
            StringBuilder result = new StringBuilder(s.Length);
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    char next = s[++i];
                    result.Append(next == 't' ? '\t' : next == 'n' ? '\n' : next == 'r' ? '\r' : next);
                }
                else
                    result.Append(s[i]);
            }
            return result.ToString();
        }
    }

    /// <summary>
    /// One System.Random seeded from GAME_SEED (default 1) at first use, so runs repeat.
    /// </summary>
    public static class Random
    {
        private static System.Random s_random;

        private static System.Random Source
        {
            get
            {
                if (s_random == null)
                {
                    int seed;
                    // Unity seeds its generator differently on each run unless InitState is
                    // called, but here an unset or unreadable GAME_SEED always gives the same
                    // sequence.
                    if (!int.TryParse(Environment.GetEnvironmentVariable("GAME_SEED"), NumberStyles.Integer, CultureInfo.InvariantCulture, out seed))
                        seed = 1;
                    s_random = new System.Random(seed);
                }
                return s_random;
            }
        }

        /// <summary>
        /// Both ends included.
        /// </summary>
        public static float Range(float min, float max)
        {
            float t = Source.Next(0, (1 << 24) + 1) / (float)(1 << 24);
            return min + (max - min) * t;
        }

        /// <summary>
        /// Upper bound left out: Range(0, 100) gives 0..99. Equal bounds give min.
        /// </summary>
        public static int Range(int min, int max)
        {
            if (min == max)
                return min;
            if (min < max)
                return Source.Next(min, max);
            return Source.Next(max + 1, min + 1);
        }
    }

    /// <summary>
    /// Every frame is one fixed step of 0.02 s, so game time is frames x 0.02.
    /// </summary>
    public static class Time
    {
        /// <summary>
        /// Both values are fixed, so deltaTime never varies between frames; in Unity,
        /// fixedDeltaTime can be set and deltaTime is the real length of each frame.
        /// </summary>
        public static float fixedDeltaTime { get { return 0.02f; } }

        public static float deltaTime { get { return fixedDeltaTime; } }
    }

    public static class Screen
    {
        /// <summary>
        /// This is a fixed 720 x 1280 portrait size; Unity reports the size of the actual display.
        /// </summary>
        public static int width { get { return 720; } }

        public static int height { get { return 1280; } }
    }

    /// <summary>
    /// Each message prints as one line: [log] message.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message)
        {
            Print(message);
        }

        private static void Print(object message)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.Out.WriteLine("[log] " + EngineCore.OneLine(text));
        }
    }
}

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        /// <summary>
        /// Prints [analytics] name key=value,key=value (values in invariant culture).
        /// </summary>
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            // This only prints the event and returns nothing, whereas Unity's CustomEvent sends
            // the event to the Analytics service and returns an AnalyticsResult.
            StringBuilder line = new StringBuilder("[analytics] ").Append(customEventName);
            if (eventData != null && eventData.Count > 0)
            {
                List<string> parts = new List<string>();
                foreach (KeyValuePair<string, object> pair in eventData)
                    parts.Add(pair.Key + "=" + Convert.ToString(pair.Value, CultureInfo.InvariantCulture));
                line.Append(' ').Append(string.Join(",", parts));
            }
            Console.Out.WriteLine(EngineCore.OneLine(line.ToString()));
        }
    }
}
