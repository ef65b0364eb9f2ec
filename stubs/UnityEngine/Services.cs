// Stand-in for Unity's static services: PlayerPrefs, Debug, Analytics, Random, Application, Screen, Input, WWW,
// Resources, SceneManager, Social and the serialization attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// Kept in memory, read from one file at first use and written to it on Save. The file is
    /// $PLAYERPREFS_PATH, or .playerprefs in the user's home.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> _values;

        static string FilePath => Environment.GetEnvironmentVariable("PLAYERPREFS_PATH")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".playerprefs");

        static Dictionary<string, object> Values
        {
            get
            {
                if (_values == null)
                {
                    _values = new Dictionary<string, object>();
                    if (File.Exists(FilePath))
                    {
                        foreach (var parts in File.ReadAllLines(FilePath).Select(line => line.Split('\t', 3)).Where(p => p.Length == 3))
                            _values[parts[0]] = parts[1] == "int" ? int.Parse(parts[2]) : (object)parts[2];
                    }
                }
                return _values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;

        public static void SetInt(string key, int value) => Values[key] = value;

        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;

        public static void SetString(string key, string value) => Values[key] = value;

        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static void DeleteAll() => _values = new Dictionary<string, object>();

        public static void Save()
        {
            File.WriteAllLines(FilePath, Values.Select(p => $"{p.Key}\t{(p.Value is int ? "int" : "string")}\t{p.Value}"));
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Random
    {
        static System.Random _random = new System.Random();

        public static void InitState(int seed) => _random = new System.Random(seed);

        /// The maximum is excluded; an empty range gives min.
        public static int Range(int min, int max) => max <= min ? min : _random.Next(min, max);
    }

    public enum RuntimePlatform
    {
        LinuxPlayer,
        Android
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
        public static string version = "1.0";
        public static string identifier = "";

        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;

        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        /// There is no browser here: the address is printed.
        public static void OpenURL(string url) => Console.WriteLine("open URL: " + url);
    }

    public static class Screen
    {
        public static int width = 1080;
        public static int height = 1920;
    }

    public static class Input
    {
        public static Vector3 mousePosition;
        public static bool multiTouchEnabled = true;
    }

    /// Reads a local file at once; the text is empty when the file is missing.
    public class WWW
    {
        public WWW(string url)
        {
            text = File.Exists(url) ? File.ReadAllText(url) : "";
        }

        public bool isDone => true;

        public string text { get; }
    }

    public static class Resources
    {
        /// What the player registered under path: for a component type, that component of the registered object.
        public static T Load<T>(string path) where T : Object
        {
            if (!Player.resources.TryGetValue(path, out var asset))
                return null;
            return asset is GameObject go && typeof(Component).IsAssignableFrom(typeof(T)) ? go.GetComponent<T>() : asset as T;
        }
    }

    public static class Social
    {
        public static SocialPlatforms.ISocialPlatform Active { get; set; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field)]
    public class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName)
        {
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ISocialPlatform
    {
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// The named scene is built at the end of the frame, after every object not kept is destroyed.
        public static void LoadScene(string sceneName) => Player.pendingScene = sceneName;
    }
}

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData = null)
        {
            var properties = eventData == null ? "" : " " + string.Join(", ", eventData.Select(p => $"{p.Key}={p.Value}"));
            Console.WriteLine($"analytics: {customEventName}{properties}");
        }
    }
}
