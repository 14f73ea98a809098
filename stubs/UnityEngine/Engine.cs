// Stand-in for the Unity engine's services (UnityEngine): input fed by the host, screen, application, log,
// saved prefs kept in PlayerPrefs.json in the current folder, JSON, web requests, physics raycasts on box
// colliders, cameras, audio, IMGUI, the social platform hook and scene events. Nothing is drawn or played:
// what would show is printed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public enum KeyCode
    {
        None, Escape, Space, A, C, D, E, I, K, P, Q, R, S, U, W,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Keypad4, Keypad5, Keypad6, Keypad8, UpArrow, DownArrow, LeftArrow, RightArrow,
        LeftShift, RightShift, LeftControl, RightControl
    }

    public static class Input
    {
        static HashSet<KeyCode> keys = new HashSet<KeyCode>(), lastKeys = new HashSet<KeyCode>();
        static bool[] buttons = new bool[3], lastButtons = new bool[3];
        public static Vector3 mousePosition;

        public static bool GetKey(KeyCode key) => keys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key) && !lastKeys.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !keys.Contains(key) && lastKeys.Contains(key);
        public static bool GetMouseButton(int button) => buttons[button];
        public static bool GetMouseButtonDown(int button) => buttons[button] && !lastButtons[button];
        public static bool GetMouseButtonUp(int button) => !buttons[button] && lastButtons[button];

        /// <summary>The host holds or releases a key or a mouse button for the frames that follow.</summary>
        public static void SetKey(KeyCode key, bool down) { if (down) keys.Add(key); else keys.Remove(key); }
        public static void SetMouseButton(int button, bool down) { buttons[button] = down; }

        /// <summary>
        /// GetKeyDown, GetKeyUp and the mouse Down and Up checks compare against the snapshot taken
        /// here, so they report a press or release only if the host calls EndFrame once per frame,
        /// which Unity does on its own.
        /// </summary>
        internal static void EndFrame() { lastKeys = new HashSet<KeyCode>(keys); lastButtons = (bool[])buttons.Clone(); }
        internal static void Reset() { keys.Clear(); lastKeys.Clear(); buttons = new bool[3]; lastButtons = new bool[3]; }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed sizes that the host may overwrite, where Unity reports the real window and
        /// display.
        /// </summary>
        public static int width = 1280, height = 720;
        public static float dpi = 160;
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static int targetFrameRate;
        public static string bundleIdentifier = "com.cynevik.mahjong";
        public static string version = "1.0";
        public static string unityVersion = "stand-in";
        /// <summary>
        /// Always NotReachable here, whatever the machine's network, unlike Unity, which reports
        /// the device's actual connection.
        /// </summary>
        public static NetworkReachability internetReachability => NetworkReachability.NotReachable;
        public static readonly List<string> openedUrls = new List<string>();

        public static void OpenURL(string url) { openedUrls.Add(url); Console.WriteLine("[url] " + url); }
        public static void Quit() { PlayerLoop.Quit(); PlayerPrefs.Save(); }
        internal static void Log(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);
        internal static void ResetListeners() => logMessageReceived = null;
    }

    public static class Debug
    {
        static void Write(LogType type, string message, string stackTrace = "")
        {
            Console.WriteLine("[" + type.ToString().ToLower() + "] " + message);
            Application.Log(message, stackTrace, type);
        }
        public static void Log(object message) => Write(LogType.Log, message + "");
        public static void LogWarning(object message) => Write(LogType.Warning, message + "");
        public static void LogError(object message) => Write(LogType.Error, message + "");
        public static void LogException(Exception e) => Write(LogType.Exception, e.GetType().Name + ": " + e.Message, e.StackTrace);
    }

    public static class PlayerPrefs
    {
        const string File = "PlayerPrefs.json";
        static Dictionary<string, object> saved;
        static Dictionary<string, object> values => saved ??= !System.IO.File.Exists(File) ? new Dictionary<string, object>()
            : JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(System.IO.File.ReadAllText(File))
                .ToDictionary(p => p.Key, p => p.Value.ValueKind == JsonValueKind.Number ? (object)p.Value.GetInt32() : p.Value.GetString());
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetString(string key, string value) => values[key] = value;
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void Save() => System.IO.File.WriteAllText(File, JsonSerializer.Serialize(values));
        public static void DeleteAll() => values.Clear();
    }

    public static class JsonUtility
    {
        /// <summary>
        /// System.Text.Json here also fills public properties, which JsonUtility skips because it
        /// reads fields only.
        /// </summary>
        public static T FromJson<T>(string json) =>
            string.IsNullOrEmpty(json) ? default : JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true });
    }

    public class WWW : IDisposable
    {
        internal readonly Task request;
        public string text, error;

        public WWW(string url)
        {
            // The download starts at once on a thread-pool task that the host waits on through
            // request, unlike Unity's WWW, which a coroutine yields until it is done.
            request = Task.Run(async () =>
            {
                try
                {
                    using (var client = new HttpClient())
                    {
                        var response = await client.GetAsync(url);
                        text = await response.Content.ReadAsStringAsync();
                        if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
                catch (Exception e) { error = e.Message; }
            });
        }

        public void Dispose() => request.Dispose();
    }

    public static class SystemInfo
    {
        public static string deviceModel => RuntimeInformation.OSArchitecture + " PC";
        public static string deviceName => Environment.MachineName;
        public static string operatingSystem => RuntimeInformation.OSDescription;
        public static int processorCount => Environment.ProcessorCount;
        /// <summary>
        /// Fixed at zero here, like the graphics values below, while Unity reports the real
        /// hardware.
        /// </summary>
        public static int processorFrequency => 0;
        public static string processorType => RuntimeInformation.ProcessArchitecture.ToString();
        public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20);
        public static string graphicsDeviceVendor => "none";
        public static int graphicsMemorySize => 0;
        public static int graphicsShaderLevel => 0;
        public static int maxTextureSize => 0;
    }

    public struct LayerMask
    {
        static readonly List<string> names = new List<string>();
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
        /// <summary>
        /// Any name not seen before gets the next free number from 8 upward, so this never fails,
        /// unlike Unity, which gives -1 for a layer the project does not define.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            if (!names.Contains(layerName)) names.Add(layerName);
            return 8 + names.IndexOf(layerName);
        }
    }

    public class Collider : Component { public bool enabled = true; }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        internal Vector3[] Corners()
        {
            var t = transform;
            var h = Vector3.Scale(size / 2, t.lossyScale);
            var result = new List<Vector3>();
            foreach (var x in new[] { -1, 1 }) foreach (var y in new[] { -1, 1 }) foreach (var z in new[] { -1, 1 })
                result.Add(t.position + t.rotation * new Vector3(h.x * x, h.y * y, h.z * z));
            return result.ToArray();
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
    }

    public static class Physics
    {
        /// <summary>The nearest active box collider on a layer of the mask; a box the ray starts in is not hit.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            // Only box colliders are tested, while Unity's raycast hits every collider type.
            foreach (var box in Object.FindObjectsOfType<BoxCollider>())
            {
                if (!box.enabled || (layerMask & (1 << box.gameObject.layer)) == 0) continue;
                var t = box.transform;
                var inverse = Quaternion.Inverse(t.rotation);
                var s = t.lossyScale;
                var o = inverse * (ray.origin - t.position);
                var d = inverse * ray.direction;
                float[] origin = { o.x / s.x, o.y / s.y, o.z / s.z }, dir = { d.x / s.x, d.y / s.y, d.z / s.z }, half = { box.size.x / 2, box.size.y / 2, box.size.z / 2 };
                float near = float.NegativeInfinity, far = float.PositiveInfinity;
                for (int i = 0; i < 3; i++)
                {
                    if (Math.Abs(dir[i]) < 1e-9f)
                    {
                        if (Math.Abs(origin[i]) > half[i]) far = -1;
                        continue;
                    }
                    float a = (-half[i] - origin[i]) / dir[i], b = (half[i] - origin[i]) / dir[i];
                    near = Math.Max(near, Math.Min(a, b));
                    far = Math.Min(far, Math.Max(a, b));
                }
                if (far < near || near < 0 || near > maxDistance || (hitInfo.collider != null && near >= hitInfo.distance)) continue;
                hitInfo = new RaycastHit { collider = box, distance = near };
            }
            return hitInfo.collider != null;
        }
    }

    public class Material : Object
    {
        public Material(string name) { this.name = name; }
    }

    public class Renderer : Component
    {
        public Material material;

        public Bounds bounds
        {
            get
            {
                // Bounds come from the BoxCollider on the same object rather than from a mesh, so
                // a renderer without one throws here.
                var corners = GetComponent<BoxCollider>().Corners();
                return new Bounds { min = corners.Aggregate(Vector3.Min), max = corners.Aggregate(Vector3.Max) };
            }
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public float aspect => (float)Screen.width / Screen.height;

        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");

        Vector3 View(Vector3 screen)
        {
            var h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector3((2 * screen.x / Screen.width - 1) * h * aspect, (2 * screen.y / Screen.height - 1) * h, 1);
        }

        public Ray ScreenPointToRay(Vector3 position) => new Ray(transform.position, transform.rotation * View(position));
        public Vector3 ScreenToWorldPoint(Vector3 position) => transform.position + transform.rotation * (View(position) * position.z);
        public Vector3 ScreenToViewportPoint(Vector3 position) => new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            var h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector3((p.x / (p.z * h * aspect) + 1) / 2 * Screen.width, (p.y / (p.z * h) + 1) / 2 * Screen.height, p.z);
        }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public static readonly List<string> played = new List<string>();
        public AudioClip clip;
        public float volume = 1, minDistance = 1, maxDistance = 500;
        public bool loop, ignoreListenerVolume;

        public void Play() => Record(clip);
        public void PlayOneShot(AudioClip oneShot) => Record(oneShot);
        static void Record(AudioClip c) { played.Add(c.name); Console.WriteLine("[sound] " + c.name); }
    }

    public class Texture2D : Object { }
    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public static class GUI
    {
        internal static readonly List<string> labels = new List<string>();
        public static IReadOnlyList<string> shownLabels => labels;

        /// <summary>True in the frame the mouse button is released inside the rect (GUI rects count y from the top).</summary>
        public static bool Button(Rect position, string text) =>
            Input.GetMouseButtonUp(0) && position.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y));

        public static void Label(Rect position, string text) => labels.Add(text);
    }

    public static class Social
    {
        /// <summary>
        /// Null until something assigns it, so the calls below throw before that, while Unity
        /// starts with a built-in local platform.
        /// </summary>
        public static SocialPlatforms.ISocialPlatform Active;
        public static SocialPlatforms.ILocalUser localUser => Active.localUser;
        public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) => Active.ReportProgress(achievementID, progress, callback);
        public static void ShowLeaderboardUI() => Active.ShowLeaderboardUI();
        public static void ShowAchievementsUI() => Active.ShowAchievementsUI();
    }

    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    /// <summary>
    /// The type is discarded here, so nothing is added with this component, unlike Unity, which
    /// adds the named component along with it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)] public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        string userName { get; }
        Texture2D image { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ShowLeaderboardUI();
        void ShowAchievementsUI();
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        static Scene active;
        public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static Scene GetActiveScene() => active;
        internal static void ResetListeners() => sceneLoaded = null;

        /// <summary>The host tells that it has built the scene of that name.</summary>
        public static void Loaded(string name, int buildIndex)
        {
            active = new Scene { name = name, buildIndex = buildIndex };
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }
    }
}
