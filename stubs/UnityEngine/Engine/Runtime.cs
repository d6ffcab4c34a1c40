// Stand-in for the engine's runtime services and plain components: Time, Debug, Application,
// Screen, QualitySettings, Input, Camera, renderers and assets (placeholders with a name),
// AudioSource (plays nothing), Animator (keeps parameters), Resources, JsonUtility, yield
// instructions and SceneManagement.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; } = 0.02f;
        public static float timeScale { get; set; } = 1;
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static void Log(object message) => Host.Log(message?.ToString());
        public static void Log(object message, Object context) => Log(message);
        public static void LogError(object message) => Host.Log("Error: " + message);
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogException(Exception e) => Host.ReportError(e, null);
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
    }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                string p = Host.PersistentDataPath ?? Environment.GetEnvironmentVariable("GAME_DATA_PATH") ??
                    Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", identifier);
                Directory.CreateDirectory(p);
                return p;
            }
        }
        public static string identifier { get; set; } = "com.game.farming";
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static readonly List<string> OpenedUrls = new List<string>();
        public static void OpenURL(string url) { OpenedUrls.Add(url); Host.Log("[open url] " + url); }
    }

    public struct Resolution
    {
        public int width, height, refreshRate;
        public override string ToString() => width + " x " + height;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };
        /// <summary>
        /// The fullscreen argument is ignored in this stub, unlike Unity, which also switches
        /// fullscreen mode; only the stored width and height change.
        /// </summary>
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; }
        internal static void Reset() { width = 1280; height = 720; }
    }

    public static class QualitySettings
    {
        static int level = 3;
        public static string[] names => new[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
        public static int GetQualityLevel() => level;
        public static void SetQualityLevel(int index) => level = Mathf.Clamp(index, 0, names.Length - 1);
        /// <summary>
        /// applyExpensiveChanges is ignored in this stub, while Unity uses it to decide whether
        /// costly settings such as anti-aliasing change at once.
        /// </summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) => SetQualityLevel(index);
        internal static void Reset() => level = 3;
    }


    public static class Input
    {
        public static float GetAxis(string axisName) => Host.GetAxis(axisName);
        /// <summary>
        /// Raw input gives the same value as GetAxis in this stub, unlike Unity, where GetAxis is
        /// smoothed and GetAxisRaw is not.
        /// </summary>
        public static float GetAxisRaw(string axisName) => Host.GetAxis(axisName);
    }

    // ---- assets: placeholders with a name ----
    public class Texture : Object { public int width, height; }
    public class Texture2D : Texture
    {
        public Texture2D(int w, int h) { width = w; height = h; }
    }
    public class Sprite : Object
    {
        public Texture2D texture;
        public static Sprite Create(string name) => new Sprite { name = name };
    }
    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        public Material(string name) { this.name = name; }
        public Material(Material source) { name = source.name; color = source.color; mainTexture = source.mainTexture; }
    }
    public class AudioClip : Object
    {
        public float length = 1f;
        public static AudioClip Create(string name) => new AudioClip { name = name };
    }
    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
        public override string ToString() => text;
    }

    // ---- components ----
    public class Renderer : Component
    {
        [SerializeField] Material[] mats = new Material[0];
        public bool enabled = true;
        public Material sharedMaterial { get => mats.Length > 0 ? mats[0] : null; set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; } }
        public Material material { get => sharedMaterial; set => sharedMaterial = value; }
        public Material[] materials { get => (Material[])mats.Clone(); set => mats = (Material[])value.Clone(); }
        /// <summary>
        /// Bounds come from the transform's position and scale in this stub, while Unity computes
        /// them from the rendered geometry.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
    }
    public class MeshRenderer : Renderer { }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public bool orthographic;
        public float aspect = 16f / 9f;
        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
    }

    public class AudioListener : Behaviour { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1f;
        public bool isPlaying { get; private set; }
        public AudioClip lastPlayed { get; private set; }
        public void Play() { isPlaying = clip != null; lastPlayed = clip; }
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip c) { lastPlayed = c; }
        public void PlayOneShot(AudioClip c, float volumeScale) { lastPlayed = c; }
    }

    public struct AnimatorStateInfo
    {
        internal string stateName;
        public float normalizedTime;
        /// <summary>
        /// The length is fixed at one second in this stub, unlike Unity, which gives the current
        /// state's real length.
        /// </summary>
        public float length => 1f;
        public bool IsName(string n) => stateName == n;
        public int shortNameHash => Animator.StringToHash(stateName);
        // As the engine hashes the state's path on the base layer.
        public int fullPathHash => Animator.StringToHash("Base Layer." + stateName);
    }

    public class Animator : Behaviour
    {
        [NonSerialized] public readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        [NonSerialized] public readonly List<string> triggers = new List<string>();
        public float speed = 1f;
        string state = "idle";
        // Unity's name hash: CRC-32 of the string.
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            return (int)~crc;
        }
        public void SetBool(string n, bool v) => parameters[n] = v;
        public bool GetBool(string n) => parameters.TryGetValue(n, out object v) && (bool)v;
        public void SetFloat(string n, float v) => parameters[n] = v;
        /// <summary>
        /// Damping is ignored here: the value is set at once, while Unity eases toward it over
        /// dampTime.
        /// </summary>
        public void SetFloat(string n, float v, float dampTime, float deltaTime) => parameters[n] = v;
        public void SetTrigger(string n) { triggers.Add(n); parameters[n] = true; }
        public void ResetTrigger(string n) => parameters[n] = false;
        public void Play(string stateName) => state = stateName;
        public void Play(string stateName, int layer, float normalizedTime = 0) => state = stateName;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new AnimatorStateInfo { stateName = state, normalizedTime = Time.time };
    }

    public class Canvas : Behaviour { }

    // ---- yield instructions ----
    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>A scene load in progress: its progress climbs over a few frames, then the scene is built.</summary>
    public class AsyncOperation : YieldInstruction
    {
        internal string sceneName;
        int frames;
        public float progress { get; private set; }
        public bool isDone { get; private set; }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
        public event Action<AsyncOperation> completed;
        internal void Step()
        {
            frames++;
            progress = Math.Min(0.9f, frames * 0.3f);
            if (frames >= 3 && allowSceneActivation)
            {
                progress = 1f;
                isDone = true;
                Host.CompleteOperation(this);
                completed?.Invoke(this);
            }
        }
    }

    public static class Resources
    {
        public static T[] LoadAll<T>(string path) where T : Object =>
            typeof(T) == typeof(GameObject) || typeof(T) == typeof(Object) ? Host.Prefabs(path).Cast<T>().ToArray() : new T[0];
        public static Object[] LoadAll(string path) => Host.Prefabs(path);

        // Files under the game's Resources folder (copied next to the assemblies) are its text assets.
        public static T Load<T>(string path) where T : Object
        {
            string name = Path.GetFileName(path), folder = Path.GetDirectoryName(path) ?? "";
            GameObject prefab = Host.Prefabs(folder).FirstOrDefault(p => p.name == name);
            if (prefab is T t) return t;
            // Other asset types such as Sprite or AudioClip give null in this stub, while Unity
            // loads them from Resources.
            if (typeof(T) != typeof(TextAsset) && typeof(T) != typeof(Object)) return null;
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", folder);
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, name + ".*").FirstOrDefault() : null;
            return file == null ? null : new TextAsset(File.ReadAllText(file)) { name = name } as T;
        }
        public static Object Load(string path) => Load<Object>(path);
    }

    public static class JsonUtility
    {
        /// <summary>
        /// System.Text.Json with IncludeFields writes public fields and properties, unlike Unity's
        /// JsonUtility, which writes public and [SerializeField] fields but no properties.
        /// </summary>
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint) =>
            JsonSerializer.Serialize(obj, obj.GetType(), new JsonSerializerOptions(options) { WriteIndented = prettyPrint });
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
        public static object FromJson(string json, Type type) => JsonSerializer.Deserialize(json, type, options);
    }

}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public bool isLoaded => true;
        /// <summary>
        /// Every scene reports build index 0 in this stub, while Unity gives the scene's index in
        /// the build settings.
        /// </summary>
        public int buildIndex => 0;
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = Host.activeScene };
        public static void LoadScene(string sceneName) => Host.RequestScene(sceneName, null);
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            Host.RequestScene(sceneName, op);
            return op;
        }
    }
}
