// Stand-in for the game engine's services (UnityEngine.Debug, Time, Application, PlayerPrefs, Resources): console lines, a simulated clock and files of the host.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void Log(object message, Object context) => Console.WriteLine($"{message} ({context?.name})");
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarning(object message) => Console.WriteLine($"[warning] {message}");
        public static void LogError(object message) => Console.WriteLine($"[error] {message}");
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(Exception exception) => LogError($"{exception.GetType().Name}: {exception.Message} {exception.StackTrace?.Split('\n')[0].Trim()}");
        /// <summary>
        /// Only prints a line; Unity pauses the editor here.
        /// </summary>
        public static void Break() => Console.WriteLine("[break]");
    }

    public static class Time
    {
        public static float time => (float)Host.now;
        public static float deltaTime => (float)Host.FrameTime;
    }

    public static class Application
    {
        public static string persistentDataPath => Directory.CreateDirectory(
            Environment.GetEnvironmentVariable("HOST_DATA_DIR") is { Length: > 0 } dir
                ? dir
                : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "dungeon-host")).FullName;
    }

    // Kept in playerprefs.json under Application.persistentDataPath, written on every change.
    public static class PlayerPrefs
    {
        sealed class Data
        {
            public Dictionary<string, int> Ints { get; set; } = new();
            public Dictionary<string, string> Strings { get; set; } = new();
        }

        static Data data;
        static string dataPath;
        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        // Read again when the host's data folder changes.
        static Data Values => data != null && dataPath == FilePath
            ? data
            : data = (dataPath = FilePath) is var path && File.Exists(path)
                ? JsonSerializer.Deserialize<Data>(File.ReadAllText(path))
                : new Data();

        public static int GetInt(string key, int defaultValue = 0) => Values.Ints.GetValueOrDefault(key, defaultValue);
        public static string GetString(string key, string defaultValue = "") => Values.Strings.GetValueOrDefault(key, defaultValue);
        public static void SetInt(string key, int value) => Set(Values.Ints, key, value);
        public static void SetString(string key, string value) => Set(Values.Strings, key, value);
        public static bool HasKey(string key) => Values.Ints.ContainsKey(key) || Values.Strings.ContainsKey(key);
        public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));

        static void Set<T>(Dictionary<string, T> values, string key, T value)
        {
            Remove(key);
            values[key] = value;
            Save();
        }

        static void Remove(string key)
        {
            Values.Ints.Remove(key);
            Values.Strings.Remove(key);
        }
    }

    // Reads the folder Resources/ next to the entry assembly.
    public static class Resources
    {
        static readonly JsonSerializerOptions JsonOptions = new() { IncludeFields = true, Converters = { new JsonStringEnumConverter() } };

        // A TextAsset gets <path>.json or <path>.txt; a ScriptableObject a new instance whose public fields come from <path>.json;
        // art (Material, Sprite, …) a blank placeholder; anything else null.
        public static T Load<T>(string path) where T : Object
        {
            var type = typeof(T);
            var file = new[] { ".json", ".txt" }.Select(e => Path.Combine(AppContext.BaseDirectory, "Resources", path + e)).FirstOrDefault(File.Exists);
            Object asset = null;
            if (typeof(TextAsset).IsAssignableFrom(type))
            {
                asset = file == null ? null : new TextAsset(File.ReadAllText(file));
            }
            else if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                if (file?.EndsWith(".json") == true)
                {
                    asset = ScriptableObject.CreateInstance(type);
                    foreach (var p in JsonDocument.Parse(File.ReadAllText(file)).RootElement.EnumerateObject())
                    {
                        if (type.GetField(p.Name) is { } f)
                        {
                            f.SetValue(asset, p.Value.Deserialize(f.FieldType, JsonOptions));
                        }
                    }
                }
            }
            else if (!typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject) && !type.IsAbstract)
            {
                // Such a placeholder comes back even when no file exists, where Unity's
                // Resources.Load returns null for a missing path.
                asset = (Object)Activator.CreateInstance(type, true);
            }
            if (asset != null)
            {
                asset.name = Path.GetFileName(path);
            }
            return (T)asset;
        }

        /// <summary>
        /// Does nothing, unlike Unity, which frees the asset's loaded data.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }
    }
}
