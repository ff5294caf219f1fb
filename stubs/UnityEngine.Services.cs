// Stand-in for the Unity engine's services and plain components (UnityEngine): time, screen,
// platform, log, PlayerPrefs kept in a file, Resources read from the shipped data files (art is a
// blank placeholder named after its path), and the components that only hold what they are given
// (Animator, Canvas, Camera, LineRenderer, TextMesh, AudioSource). Nothing is drawn or sounded.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get { return time; } }
        internal static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            deltaTime = dt;
            time += dt;
            frameCount++;
        }
    }

    public static class Screen
    {
        public static int width { get { return 720; } }
        public static int height { get { return 1280; } }
    }

    public enum RuntimePlatform
    {
        OSXEditor,
        WindowsEditor,
        IPhonePlayer,
        LinuxPlayer,
    }

    public enum SystemLanguage
    {
        Arabic,
        ChineseSimplified,
        English,
    }

    public static class Application
    {
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

        /// <summary>Read from the machine's locale (LC_ALL, then LANG).</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                string locale = Environment.GetEnvironmentVariable("LC_ALL");
                if (string.IsNullOrEmpty(locale)) locale = Environment.GetEnvironmentVariable("LANG") ?? "";
                if (locale.StartsWith("zh_CN") || locale.StartsWith("zh_SG") || locale.StartsWith("zh_Hans")) return SystemLanguage.ChineseSimplified;
                if (locale.StartsWith("ar")) return SystemLanguage.Arabic;
                return SystemLanguage.English;
            }
        }
    }

    /// <summary>The engine's console, printed to standard output.</summary>
    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine("log: " + message); }
        public static void LogWarning(object message) { Console.WriteLine("warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("error: " + message); }
    }

    /// <summary>
    /// Stored values, kept in a file (playerprefs.txt) in Folder; Save writes it, and the start
    /// saves again when it ends, as the engine does when a player quits.
    /// </summary>
    public static class PlayerPrefs
    {
        public static string Folder { get; set; } = "prefs";
        static Dictionary<string, string> values;

        static string FilePath { get { return Path.Combine(Folder, "playerprefs.txt"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                {
                    foreach (var line in File.ReadAllLines(FilePath))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
                    }
                }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue)
        {
            return Values.TryGetValue(key, out var v) && int.TryParse(v, out var i) ? i : defaultValue;
        }

        public static void SetInt(string key, int value) { Values[key] = value.ToString(); }

        public static string GetString(string key, string defaultValue)
        {
            return Values.TryGetValue(key, out var v) ? v : defaultValue;
        }

        public static void SetString(string key, string value) { Values[key] = value; }

        public static void Save()
        {
            Directory.CreateDirectory(Folder);
            File.WriteAllLines(FilePath, Values.Select(p => p.Key + "\t" + p.Value));
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Texture : Object { }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class AsyncOperation
    {
        internal int doneFrame;
        public bool isDone { get { return Time.frameCount >= doneFrame; } }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object loaded;
        public Object asset { get { return isDone ? loaded : null; } }
    }

    /// <summary>
    /// Assets by path: data files from the Resources folder shipped with the program, prefabs
    /// that the start registered, and blank placeholders for art and sound.
    /// </summary>
    public static class Resources
    {
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<string, Object> art = new Dictionary<string, Object>();

        public static void Register(string path, GameObject prefab) { prefabs[path] = prefab; }

        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(TextAsset))
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".xml");
                return File.Exists(file) ? (T)(Object)new TextAsset { name = path, text = File.ReadAllText(file) } : null;
            }
            if (typeof(T) == typeof(GameObject)) return prefabs.TryGetValue(path, out var prefab) ? (T)(Object)prefab : null;
            if (!art.TryGetValue(typeof(T).Name + path, out var asset))
            {
                asset = Activator.CreateInstance<T>();
                asset.name = path;
                art[typeof(T).Name + path] = asset;
            }
            return (T)asset;
        }

        /// <summary>Completes on the next frame.</summary>
        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            return new ResourceRequest { loaded = Load<T>(path), doneFrame = Time.frameCount + 1 };
        }

        public static void UnloadAsset(Object asset) { }
    }

    /// <summary>Plays animation states; nothing is drawn, so playing changes nothing.</summary>
    public class Animator : Behaviour
    {
        public void Play(string stateName) { }
        public void Play(string stateName, int layer, float normalizedTime) { }
    }

    public class Canvas : Behaviour
    {
        [SerializeField] bool sorting;
        public bool overrideSorting { get { return sorting; } set { sorting = value; } }
    }

    /// <summary>
    /// The main camera: the screen's centre is the world's origin, 100 pixels to a world unit.
    /// </summary>
    public class Camera : Behaviour
    {
        public static Camera main { get; private set; }

        public Camera()
        {
            main = this;
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return new Vector3((position.x - Screen.width / 2) / 100f, (position.y - Screen.height / 2) / 100f, position.z);
        }
    }

    public class LineRenderer : Component
    {
        public void SetPosition(int index, Vector3 position) { }
    }

    public class TextMesh : Component
    {
        [SerializeField] string value;
        public string text { get { return value; } set { this.value = value; } }
    }

    /// <summary>The sound device's stand-in: it remembers what plays.</summary>
    public class AudioSource : Behaviour
    {
        [SerializeField] AudioClip audioClip;
        public AudioClip clip { get { return audioClip; } set { audioClip = value; } }
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
    }

    public class GUISkin : Object { }

    /// <summary>Immediate-mode GUI; there is no renderer, so it draws nothing.</summary>
    public static class GUI
    {
        public static GUISkin skin { get; set; }
    }

    public static class GUILayout
    {
        public static Vector2 BeginScrollView(Vector2 scrollPosition) { return scrollPosition; }
        public static void EndScrollView() { }
        public static void Label(string text) { }
        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }
}
