// Stand-in for the Unity engine (UnityEngine): time, log, PlayerPrefs kept in a file, application and
// device facts, input set by the host, yield instructions, scenes, Resources, JsonUtility and WWW.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup => unscaledTime;
        public static int frameCount { get; private set; }
        internal static void Reset() { timeScale = 1f; time = deltaTime = unscaledTime = unscaledDeltaTime = 0; frameCount = 0; }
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
        /// <summary>
        /// Fixed to false here; Unity answers true in the editor and in development builds.
        /// </summary>
        public static bool isDebugBuild => false;
        public static void Log(object message) => System.Console.WriteLine(message);
        public static void LogWarning(object message) => System.Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => System.Console.WriteLine("Error: " + message);
    }

    /// <summary>PlayerPrefs persisted to playerprefs.json in the folder named by GAME_DATA_DIR (default: ./data).</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> values = new Dictionary<string, JsonElement>();
        static bool dirty;
        public static string DataFolder => Environment.GetEnvironmentVariable("GAME_DATA_DIR") ?? Path.Combine(Directory.GetCurrentDirectory(), "data");
        static string FilePath => Path.Combine(DataFolder, "playerprefs.json");

        internal static void Reload()
        {
            values = File.Exists(FilePath)
                ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
                : new Dictionary<string, JsonElement>();
            dirty = false;
        }
        internal static void Flush() { if (dirty) Save(); }
        public static void Save()
        {
            Directory.CreateDirectory(DataFolder);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
            dirty = false;
        }
        static void Set(string key, object v) { values[key] = JsonSerializer.SerializeToElement(v); dirty = true; }

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);
        public static int GetInt(string key, int defaultValue = 0) =>
            values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number && v.TryGetInt32(out var i) ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) =>
            values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? v.GetSingle() : defaultValue;
        public static string GetString(string key, string defaultValue = "") =>
            values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteKey(string key) { values.Remove(key); dirty = true; }
        public static void DeleteAll() { values.Clear(); dirty = true; }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum SystemLanguage { English = 10, Unknown = 42 }
    public enum RuntimePlatform { Android = 11 }

    /// <summary>
    /// Every value here is fixed, whatever machine runs it: version 1.0, Android, English and a
    /// local network.
    /// </summary>
    public static class Application
    {
        public static string version => "1.0";
        public static bool isEditor => false;
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int targetFrameRate { get; set; } = -1;
        public static string persistentDataPath => PlayerPrefs.DataFolder;
        public static void OpenURL(string url) => System.Console.WriteLine("OpenURL: " + url);
        /// <summary>
        /// Unity closes the player here; this only prints and sets a flag on Engine.
        /// </summary>
        public static void Quit() { System.Console.WriteLine("Application.Quit"); Engine.QuitRequested = true; }
    }

    public static class Screen
    {
        /// <summary>
        /// Width and height can be set here, while Unity's are read-only; the safe area is always
        /// the whole screen.
        /// </summary>
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static Rect safeArea => new Rect(0, 0, width, height);
    }

    public static class SystemInfo
    {
        public static string deviceModel => "Stand-in device";
        public static string deviceUniqueIdentifier => "stand-in-device";
        public static int graphicsDeviceID => 0;
        public static string graphicsDeviceName => "Stand-in GPU";
        public static int systemMemorySize => 4096;
    }

    public enum KeyCode { None = 0, Escape = 27 }

    public static class Input
    {
        public static Vector3 mousePosition => Engine.input.mousePosition;
        /// <summary>
        /// Only button 0 ever reads as pressed here, where Unity also reports the right and middle
        /// buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && Engine.input.mouseDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && Engine.input.mouseUp;
        public static bool GetMouseButton(int button) => button == 0 && Engine.input.mouseHeld;
        public static bool GetKeyDown(KeyCode key) => Engine.input.keyDown == key;
        public static bool GetKeyUp(KeyCode key) => Engine.input.keyUp == key;
    }

    public static class Random
    {
        /// <summary>
        /// Seeded with 1, so each run draws the same numbers until InitState is called; Unity seeds
        /// itself differently at each start.
        /// </summary>
        static System.Random rng = new System.Random(1);
        public static void InitState(int seed) => rng = new System.Random(seed);
        public static float value => (float)rng.NextDouble();
        public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
        /// <summary>
        /// NextDouble stays below 1, so max itself never comes out, while Unity's float Range can
        /// return max.
        /// </summary>
        public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)] public class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float h) { } }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string h) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string t) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TextAreaAttribute : Attribute { public TextAreaAttribute() { } public TextAreaAttribute(int a, int b) { } }
    [AttributeUsage(AttributeTargets.Method)] public class ContextMenu : Attribute { public ContextMenu(string n) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public class RequireComponent : Attribute { public RequireComponent(Type t) { } }
    [AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public class DisallowMultipleComponent : Attribute { }

    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction { internal bool done; }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public class CustomYieldInstruction : IEnumerator
    {
        public virtual bool keepWaiting => false;
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; private set; }
        public float progress { get; private set; }
        public bool allowSceneActivation { get; set; } = true;
        public event Action<AsyncOperation> completed;
        internal void Complete() { isDone = true; progress = 1f; completed?.Invoke(this); }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; } = "";
        public byte[] bytes => Encoding.UTF8.GetBytes(text);
    }

    /// <summary>
    /// Resources: a TextAsset is read from the Resources folder beside the program (copied there from
    /// src/Resources), as path plus .txt, .json, .xml or .csv. Art and clips are not shipped: any
    /// other asset is a blank placeholder named after the path.
    /// </summary>
    public static class Resources
    {
        public static string Folder => Path.Combine(AppContext.BaseDirectory, "Resources");
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        /// <summary>
        /// With no type this builds an AudioClip placeholder, where Unity loads whatever asset lies
        /// at the path.
        /// </summary>
        public static Object Load(string path) => Load(path, typeof(AudioClip));
        public static Object Load(string path, Type type)
        {
            if (type == typeof(TextAsset))
            {
                var file = new[] { ".txt", ".json", ".xml", ".csv" }.Select(e => Path.Combine(Folder, path + e)).FirstOrDefault(File.Exists);
                return file == null ? null : new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
            }
            var o = (Object)Activator.CreateInstance(type, true);
            o.name = Path.GetFileName(path);
            return o;
        }
        public static void UnloadAsset(Object asset) { }
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Complete(); return op; }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// System.Text.Json with fields included also writes public properties, which Unity's
        /// JsonUtility leaves out, and skips private [SerializeField] fields, which Unity writes.
        /// </summary>
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
    }

    public class WWWForm
    {
        internal readonly Dictionary<string, string> fields = new Dictionary<string, string>();
        public void AddField(string fieldName, string value) => fields[fieldName] = value;
        public void AddField(string fieldName, int value) => fields[fieldName] = value.ToString();
        public byte[] data => Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value))));
    }

    /// <summary>
    /// WWW: file:// URLs are read from disk; http://127.0.0.1 and http://localhost are asked for real;
    /// any other address answers a network error, as this machine has no network.
    /// </summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Task task;
        public string url { get; }
        public string error { get; private set; }
        public byte[] bytes { get; private set; } = new byte[0];
        public string text => Encoding.UTF8.GetString(bytes);
        public bool isDone => task == null || task.IsCompleted;
        public override bool keepWaiting => !isDone;
        /// <summary>
        /// Never filled here; Unity's WWW lists the response's headers.
        /// </summary>
        public Dictionary<string, string> responseHeaders { get; } = new Dictionary<string, string>();

        public WWW(string url) : this(url, (byte[])null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            if (url.StartsWith("file://"))
            {
                // A relative file URL is read beside the program (the stand-ins' data files are copied there).
                var path = Path.Combine(AppContext.BaseDirectory, Uri.UnescapeDataString(url.Substring("file://".Length)));
                if (File.Exists(path)) bytes = File.ReadAllBytes(path); else error = "Couldn't open file " + path;
                return;
            }
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || !(uri.Host == "127.0.0.1" || uri.Host == "localhost"))
            {
                error = "Cannot resolve destination host";
                return;
            }
            task = Task.Run(async () =>
            {
                try
                {
                    var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, uri);
                    if (postData != null)
                    {
                        req.Content = new ByteArrayContent(postData);
                        if (headers != null && headers.TryGetValue("Content-Type", out var ct)) req.Content.Headers.TryAddWithoutValidation("Content-Type", ct);
                    }
                    if (headers != null)
                        foreach (var h in headers.Where(h => h.Key != "Content-Type")) req.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    var resp = await client.SendAsync(req);
                    bytes = await resp.Content.ReadAsByteArrayAsync();
                    if (!resp.IsSuccessStatusCode) error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                }
                catch (Exception ex) { error = ex.Message; }
            });
            // The constructor waits for the answer, so isDone is already true when it returns;
            // Unity's WWW downloads in the background.
            task.Wait();
        }

        public static string EscapeURL(string s) => Uri.EscapeDataString(s);
        public void Dispose() { }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        readonly int handle;
        public string name { get; }
        internal Scene(string name, int handle) { this.name = name; this.handle = handle; }
        public bool isLoaded => Engine.loadedScenes.Contains(this);
        public bool IsValid() => handle != 0;
        public static bool operator ==(Scene a, Scene b) => a.handle == b.handle;
        public static bool operator !=(Scene a, Scene b) => a.handle != b.handle;
        public override bool Equals(object o) => o is Scene s && s.handle == handle;
        public override int GetHashCode() => handle;
    }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        internal static void RaiseLoaded(Scene s, LoadSceneMode m) => sceneLoaded?.Invoke(s, m);
        public static int sceneCount => Engine.loadedScenes.Count;
        public static Scene GetActiveScene() => Engine.activeScene;
        /// <summary>
        /// Accepts any scene and always answers true; Unity refuses, with false, a scene that is
        /// not loaded.
        /// </summary>
        public static bool SetActiveScene(Scene scene) { Engine.activeScene = scene; return true; }
        public static Scene GetSceneByName(string name) => Engine.loadedScenes.FirstOrDefault(s => s.name == name);
        public static Scene GetSceneAt(int index) => Engine.loadedScenes[index];
        public static void LoadScene(string name, LoadSceneMode mode = LoadSceneMode.Single) => LoadSceneAsync(name, mode);
        public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var op = new AsyncOperation();
            Engine.StartLoad(name, mode, op);
            return op;
        }
        public static AsyncOperation UnloadSceneAsync(string name) => UnloadSceneAsync(GetSceneByName(name));
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            var op = new AsyncOperation();
            Engine.StartUnload(scene, op);
            return op;
        }
    }
}
