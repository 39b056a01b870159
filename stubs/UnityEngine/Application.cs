// Stands in for the engine (Unity): Time, Debug, Application, PlayerPrefs (a JSON file in the data folder), Resources
// (files under the resources folder), assets (TextAsset, Sprite, Texture2D as blank placeholders) and WWW.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// realtimeSinceStartup counts from the initialization of the Time class, not from
        /// application start as in Unity.
        /// </summary>
        static readonly Stopwatch _clock = Stopwatch.StartNew();

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        public static float realtimeSinceStartup => (float)_clock.Elapsed.TotalSeconds;

        /// <summary>
        /// time, deltaTime and frameCount move only when Advance is called, not on their own each
        /// frame as in Unity.
        /// </summary>
        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Out.WriteLine(message);
        public static void LogWarning(object message) => Console.Out.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogException(Exception exception) => Console.Error.WriteLine("Exception: " + exception);
        public static void Assert(bool condition) { if (!condition) LogError("Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) LogError("Assertion failed: " + message); }
    }

    public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, IPhonePlayer = 8, Android = 11, WebGLPlayer = 17 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }
    public enum SystemLanguage { English = 10, French = 14, German = 15, Spanish = 34 }

    public static class Application
    {
        internal static string LastUrl;
        internal static bool QuitRequested;

        public static string persistentDataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Directory.GetCurrentDirectory(), ".gamedata");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// These answers are fixed whatever the machine; Unity reports the actual device's
        /// platform, network, language and identifier.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        public static bool isPlaying => true;
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        public static string bundleIdentifier => "com.example.game";
        public static int targetFrameRate { get; set; } = -1;
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;
        public static void OpenURL(string url) => LastUrl = url;
        public static void Quit() => QuitRequested = true;
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> _values;
        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        static Dictionary<string, object> Values =>
            _values ??= File.Exists(FilePath)
                ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath))
                : new Dictionary<string, object>();

        /// <summary>
        /// Each change is written to disk at once, whereas Unity keeps changes in memory until Save
        /// or quit.
        /// </summary>
        static void Set(string key, object value) { Values[key] = value; Save(); }

        public static void SetInt(string key, int value) => Set(key, (long)value);
        public static void SetString(string key, string value) => Set(key, value);
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && v is long l ? (int)l : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
        public static void Save() => File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values));
    }

    public class TextAsset : Object
    {
        readonly byte[] _bytes;
        internal TextAsset(byte[] bytes) { _bytes = bytes; }
        public byte[] bytes => _bytes;
        public string text => System.Text.Encoding.UTF8.GetString(_bytes);
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        /// <summary>
        /// Always clear here, whatever the texture; textures hold no pixels in this stub.
        /// </summary>
        public Color GetPixel(int x, int y) => Color.clear;
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public Rect textureRect => rect;
        public Vector4 border { get; set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture.name };

        internal static Sprite Blank(string name) => new Sprite { texture = new Texture2D(1, 1) { name = name }, rect = new Rect(0f, 0f, 1f, 1f), pivot = new Vector2(0.5f, 0.5f), name = name };
    }

    public static class Resources
    {
        static string Root
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("GAME_RESOURCES_PATH");
                return string.IsNullOrEmpty(path) ? Path.Combine(AppContext.BaseDirectory, "Resources") : path;
            }
        }

        public static T Load<T>(string path) where T : Object
        {
            var name = Path.GetFileName(path);
            if (typeof(T) == typeof(TextAsset))
            {
                foreach (var ext in new[] { ".json", ".txt", ".bytes" })
                {
                    var file = Path.Combine(Root, path + ext);
                    if (File.Exists(file)) return (T)(Object)new TextAsset(File.ReadAllBytes(file)) { name = name };
                }
                return null;
            }
            // Any path gives a blank sprite or texture, even where no file exists, whereas Unity
            // returns null for a missing asset.
            if (typeof(T) == typeof(Sprite)) return (T)(Object)Sprite.Blank(name);
            if (typeof(T) == typeof(Texture2D)) return (T)(Object)new Texture2D(1, 1) { name = name };
            return null;
        }

        public static T[] FindObjectsOfTypeAll<T>() where T : Object =>
            World.AllRoots().ToList().SelectMany(r => GameObject.Tree(r, true)).SelectMany(g => g._components).OfType<T>().ToArray();
    }

    // Downloads on a worker thread; a coroutine yields it until done.
    public class WWW : CustomYieldInstruction
    {
        static readonly HttpClient _http = new HttpClient();
        readonly Task<byte[]> _task;

        public WWW(string url) { this.url = url; _task = Task.Run(() => _http.GetByteArrayAsync(url)); }

        public string url { get; }
        public bool isDone => _task.IsCompleted;
        public override bool keepWaiting => !isDone;
        public string error => _task.IsFaulted ? _task.Exception.GetBaseException().Message : null;
        public byte[] bytes => _task.IsCompletedSuccessfully ? _task.Result : new byte[0];

        public void LoadImageIntoTexture(Texture2D texture)
        {
            // The texture gets only the image's size; no pixels are loaded, unlike Unity.
            var size = ImageSize(bytes);
            if (size == null) return;
            texture.width = size.Value.w;
            texture.height = size.Value.h;
        }

        public static string EscapeURL(string s) => Uri.EscapeDataString(s).Replace("%20", "+");

        // Width and height from a PNG or JPEG header.
        static (int w, int h)? ImageSize(byte[] b)
        {
            if (b.Length > 24 && b[0] == 0x89 && b[1] == 'P')
                return ((b[16] << 24) | (b[17] << 16) | (b[18] << 8) | b[19], (b[20] << 24) | (b[21] << 16) | (b[22] << 8) | b[23]);
            if (b.Length < 4 || b[0] != 0xFF || b[1] != 0xD8) return null;
            for (int i = 2; i + 9 < b.Length;)
            {
                if (b[i] != 0xFF) { i++; continue; }
                int marker = b[i + 1], len = (b[i + 2] << 8) | b[i + 3];
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    return ((b[i + 7] << 8) | b[i + 8], (b[i + 5] << 8) | b[i + 6]);
                i += 2 + len;
            }
            return null;
        }
    }
}
