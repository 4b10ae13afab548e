// Stand-in for the Unity engine's runtime services: time, coroutines' yield instructions, legacy
// input, PlayerPrefs kept in a file, Resources read from the build output, the log, the screen, and
// renderers, animators, particles and audio that keep their state and draw or play nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using StandIn;

namespace UnityEngine
{
    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message) { }
    }

    public static class Time
    {
        public static float timeScale { get; set; } = 1;
        /// <summary>Scaled frame time; the fixed step inside FixedUpdate and physics messages.</summary>
        public static float deltaTime => Engine.inFixed ? Engine.FixedStep : Engine.delta;
        public static float fixedDeltaTime => Engine.FixedStep;
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal object wait;
        internal double until;
        internal int frame;
        internal bool done;
    }

    public enum KeyCode { Space }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static bool mouseDown;
        static Vector2 mouse, mouseDelta;

        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
        /// <summary>
        /// Both calls read the same flag, which EndFrame clears, so a held button counts only in
        /// the frame its press was fed; Unity's GetMouseButton stays true while the button is down.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && mouseDown;
        public static Vector3 mousePosition => mouse;
        /// <summary>
        /// Any other axis name gives 0, where Unity reads the axis set in its input settings and
        /// throws for an unknown one.
        /// </summary>
        public static float GetAxis(string axisName) =>
            axisName == "Mouse X" ? mouseDelta.x * 0.1f : axisName == "Mouse Y" ? mouseDelta.y * 0.1f : 0;

        internal static void Move(Vector2 position)
        {
            mouseDelta += position - mouse;
            mouse = position;
        }

        internal static void EndFrame()
        {
            keysDown.Clear();
            mouseDown = false;
            mouseDelta = Vector2.zero;
        }

        internal static void Clear()
        {
            EndFrame();
            mouse = Vector2.zero;
        }
    }

    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static Store store;
        static Store Data => store ??= File.Exists(Engine.PrefsPath)
            ? JsonSerializer.Deserialize<Store>(File.ReadAllText(Engine.PrefsPath)) : new Store();

        public static int GetInt(string key, int defaultValue = 0) => Data.ints.TryGetValue(key, out int v) ? v : defaultValue;
        public static void SetInt(string key, int value) => Data.ints[key] = value;
        public static string GetString(string key, string defaultValue = "") => Data.strings.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetString(string key, string value) => Data.strings[key] = value;
        /// <summary>
        /// Values reach the file only through Save; Unity also writes them when the application
        /// quits.
        /// </summary>
        public static void Save() => File.WriteAllText(Engine.PrefsPath, JsonSerializer.Serialize(Data));

        /// <summary>Forgets what was read, so the file is read again on the next call.</summary>
        internal static void Clear() => store = null;
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        /// <summary>Reads text files from the Resources folder beside the build output.</summary>
        public static T Load<T>(string path) where T : Object
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            string file = Directory.Exists(folder)
                ? Directory.GetFiles(folder).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path)) : null;
            // Only TextAsset loads; any other type gives null here, where Unity loads any asset
            // kind from Resources.
            if (file == null || typeof(T) != typeof(TextAsset)) return null;
            return (T)(Object)new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Write(message?.ToString());
        public static void LogWarning(object message) => Engine.Write("Warning: " + message);
        public static void LogError(object message) => Engine.Write("Error: " + message);
    }

    public static class Gizmos
    {
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public enum FullScreenMode { ExclusiveFullScreen, FullScreenWindow, MaximizedWindow, Windowed }

    public struct Resolution
    {
        public int width, height, refreshRate;
    }

    /// <summary>A plain display: a fixed list of modes, the current one 1920x1080 at 60 Hz.</summary>
    public static class Screen
    {
        static readonly int[][] modes = { new[] { 1280, 720 }, new[] { 1366, 768 }, new[] { 1600, 900 }, new[] { 1920, 1080 }, new[] { 1920, 1200 }, new[] { 2560, 1440 } };

        public static Resolution[] resolutions =>
            modes.Select(m => new Resolution { width = m[0], height = m[1], refreshRate = 60 }).ToArray();
        public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = refreshRate };
        public static int width { get; private set; }
        public static int height { get; private set; }
        static int refreshRate;
        public static FullScreenMode fullScreenMode { get; set; }
        public static bool fullScreen { get; set; }

        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode, int preferredRefreshRate = 60)
        {
            Screen.width = width;
            Screen.height = height;
            refreshRate = preferredRefreshRate;
            fullScreenMode = fullscreenMode;
        }

        internal static void Clear()
        {
            SetResolution(1920, 1080, FullScreenMode.FullScreenWindow);
            fullScreen = true;
        }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; }
    }

    public static class Cursor
    {
        public static bool visible { get; set; }
    }

    /// <summary>An orthographic camera; screen points are pixels from the bottom left.</summary>
    public class Camera : Behaviour
    {
        /// <summary>
        /// Fixed at 5, where Unity's camera has a settable orthographicSize; both conversions below
        /// also ignore the camera's rotation, which Unity applies.
        /// </summary>
        const float orthographicSize = 5;

        public static Camera main => Engine.Find<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));

        float PixelsPerUnit => Screen.height / (2 * orthographicSize);

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 d = position - transform.position;
            return new Vector3(d.x * PixelsPerUnit + Screen.width / 2f, d.y * PixelsPerUnit + Screen.height / 2f, d.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) => transform.position + new Vector3(
            (position.x - Screen.width / 2f) / PixelsPerUnit, (position.y - Screen.height / 2f) / PixelsPerUnit, position.z);
    }

    public class Sprite : Object { }
    public class AudioClip : Object { }
    public class RuntimeAnimatorController : Object { }
    public class Material : Object { }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX, flipY;
        /// <summary>A sprite is one unit square, scaled with its object.</summary>
        public Bounds bounds => new Bounds { size = sprite == null ? Vector3.zero : transform.lossyScale };
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1;
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        readonly Dictionary<int, float> layers = new Dictionary<int, float>();

        public void SetBool(string name, bool value) => parameters[name] = value;
        /// <summary>
        /// Nothing clears a trigger here, while Unity resets it once a transition consumes it.
        /// </summary>
        public void SetTrigger(string name) => parameters[name] = true;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public void SetLayerWeight(int layerIndex, float weight) => layers[layerIndex] = weight;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && v is true;
        /// <summary>
        /// An unset layer gives 0, including layer 0, which Unity always weighs at 1.
        /// </summary>
        public float GetLayerWeight(int layerIndex) => layers.TryGetValue(layerIndex, out float w) ? w : 0;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = clip != null;
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip clip) => Engine.Sounds.Add(clip?.name);
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal Scene(string name, int buildIndex) { this.name = name; this.buildIndex = buildIndex; }
        public string name { get; }
        public int buildIndex { get; }
    }

    public static class SceneManager
    {
        public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static Scene GetActiveScene() => Engine.active;
        /// <summary>The scene is swapped at the end of the frame.</summary>
        public static void LoadScene(string sceneName) => Engine.Request(sceneName);
        public static void LoadScene(int sceneBuildIndex) => Engine.Request(sceneBuildIndex);
        internal static void Loaded(Scene scene) => sceneLoaded?.Invoke(scene, LoadSceneMode.Single);
        internal static void Clear() => sceneLoaded = null;
    }
}

namespace UnityEngine.InputSystem
{
    public class InputValue
    {
        readonly object value;
        internal InputValue(object value) { this.value = value; }
        public T Get<T>() => (T)value;
        /// <summary>
        /// Only a boolean true counts; Unity's isPressed reads the value as a float and compares it
        /// with the button press threshold.
        /// </summary>
        public bool isPressed => value is bool pressed && pressed;
    }
}

namespace UnityEngine.Localization
{
    public struct LocaleIdentifier
    {
        public string Code { get; internal set; }
    }

    public class Locale
    {
        public LocaleIdentifier Identifier { get; internal set; }
        public string LocaleName { get; internal set; }
    }
}

namespace UnityEngine.Localization.Settings
{
    /// <summary>The locales the project settings list (StandIn.Engine.Locales).</summary>
    public class AvailableLocales
    {
        public Locale GetLocale(string code) => Engine.Locales.Contains(code)
            ? new Locale { Identifier = new LocaleIdentifier { Code = code }, LocaleName = $"{new System.Globalization.CultureInfo(code).EnglishName} ({code})" }
            : null;
    }

    public static class LocalizationSettings
    {
        public static AvailableLocales AvailableLocales { get; } = new AvailableLocales();
    }
}
