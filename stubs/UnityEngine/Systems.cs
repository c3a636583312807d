// Stand-in for Unity's engine services (time, input, physics, audio, PlayerPrefs, Resources,
// Application, Screen, WWW, the phone's Java bridge): only the members that the game calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Empty: Unity's Input.GetMouseButton* methods report a button only if the real mouse or a
    /// touch pressed it, but this stub answers only for button 0, from flags that the host sets.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public struct LayerMask { public int value; }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public enum RuntimePlatform { OSXPlayer = 1, IPhonePlayer = 8, Android = 11 }

    public static class Time
    {
        public static float deltaTime;
        public static float time;
    }

    public static class Input
    {
        public static bool GetMouseButtonDown(int button) => button == 0 && Engine.pointerDown;
        public static bool GetMouseButton(int button) => button == 0 && Engine.pointerHeld;
        public static bool GetMouseButtonUp(int button) => button == 0 && Engine.pointerUp;
        public static Vector3 mousePosition => Engine.pointerPosition;
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
    }

    public class Camera : Behaviour
    {
        public static Camera main => GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>();
        /// <summary>
        /// The screen position is ignored. The ray always starts at the camera and points along
        /// world forward, whereas Unity casts it through the given screen point.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position) => new Ray(transform.position, Vector3.forward);
    }

    /// <summary>No geometry: a ray hits the collider of the object that the host's pointer is on.</summary>
    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        public static bool Raycast(Ray ray, out RaycastHit hit) => Raycast(ray, out hit, Mathf.Infinity);
        /// <summary>
        /// The ray and maxDistance are ignored, and hit.point is the target object's origin rather
        /// than the surface point that Unity reports.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
        {
            hit = new RaycastHit();
            var target = Engine.PointerTarget;
            var collider = target != null && target.activeInHierarchy ? target.GetComponent<Collider>() : null;
            if (collider == null) return false;
            hit.collider = collider;
            hit.point = target.transform.position;
            return true;
        }
    }

    public class Collider : Component { public bool isTrigger; }
    public class MeshCollider : Collider { }
    public class BoxCollider : Collider { }
    public class MeshRenderer : Component { public bool enabled = true; }

    /// <summary>No collisions: moves its transform by velocity each frame while not kinematic.</summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float drag, mass = 1f;
        public bool useGravity, isKinematic;

        /// <summary>Force mode Force over one fixed step of 0.02 s.</summary>
        public void AddForce(Vector3 force) => velocity = velocity + force * (0.02f / mass);

        /// <summary>
        /// Drag is never applied here, unlike Unity, which slows a body by its drag on each physics
        /// step.
        /// </summary>
        internal void Step(float dt)
        {
            if (isKinematic) return;
            if (useGravity) velocity = velocity + Physics.gravity * dt;
            transform.localPosition = transform.localPosition + velocity * dt;
        }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        /// <summary>
        /// This only prints a line and plays nothing, unlike Unity.
        /// </summary>
        public void Play() => Engine.Print($"sound: {(clip == null ? "(none)" : clip.name)} on {name}{(mute ? " (muted)" : "")}");
    }

    public class ParticleSystem : Component
    {
        public void Play() => Engine.Print($"particles: {name}");
    }

    public class Texture : Object { public int width, height; }
    public class Texture2D : Texture { }
    public class RenderTexture : Texture { }

    public class Sprite : Object
    {
        public Texture2D texture;
        /// <summary>
        /// Rect and pivot are ignored, and the sprite shares the texture's name.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, name = texture.name };
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Print("log: " + message);
        public static void LogError(object message) => Engine.Print("error: " + message);
        /// <summary>
        /// This is empty, whereas Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 750 by 1334, while Unity reports the real screen size.
        /// </summary>
        public static int width => 750;
        public static int height => 1334;
    }

    public static class SystemInfo
    {
        /// <summary>The stand-in phone's identifier.</summary>
        public static string deviceUniqueIdentifier = "catdiary-standin-device";
    }

    public static class Application
    {
        public static string version = "1.0.0";
        /// <summary>
        /// Always Android here, while Unity reports the platform that is actually running.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static string temporaryCachePath
        {
            get { string p = Path.Combine(Path.GetTempPath(), "catdiary-cache"); Directory.CreateDirectory(p); return p; }
        }
        public static void OpenURL(string url) => Engine.Print("open url: " + url);
    }

    /// <summary>Reads a local file whole, so Dispose has nothing to release.</summary>
    public class WWW
    {
        public readonly byte[] bytes;
        public bool isDone => true;
        /// <summary>
        /// The argument is read at once as a local file path, while Unity's WWW fetches a URL in
        /// the background and isDone starts false.
        /// </summary>
        public WWW(string url) { bytes = File.ReadAllBytes(url); }
        public void Dispose() { }
    }

    /// <summary>
    /// Each key keeps its type; reading it as another type gives the default. Saved to a plain text
    /// file, one key a line: key, type and value separated by tabs.
    /// </summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, (string type, string value)> data = new Dictionary<string, (string, string)>();
        public static string FilePath;

        public static void LoadFile(string path)
        {
            FilePath = path;
            data.Clear();
            if (path == null || !File.Exists(path)) return;
            foreach (var line in File.ReadAllLines(path))
            {
                var parts = line.Split('\t');
                if (parts.Length >= 3) data[parts[0]] = (parts[1], string.Join("\t", parts.Skip(2)));
            }
        }

        public static void Save()
        {
            if (FilePath == null) return;
            File.WriteAllLines(FilePath, data.Select(p => $"{p.Key}\t{p.Value.type}\t{p.Value.value}"));
        }

        static string Get(string key, string type) => data.TryGetValue(key, out var v) && v.type == type ? v.value : null;
        public static int GetInt(string key, int defaultValue = 0) => Get(key, "int") is string s ? int.Parse(s, CultureInfo.InvariantCulture) : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => Get(key, "float") is string s ? float.Parse(s, CultureInfo.InvariantCulture) : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Get(key, "string") ?? defaultValue;
        public static void SetInt(string key, int value) => data[key] = ("int", value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => data[key] = ("float", value.ToString("R", CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => data[key] = ("string", value);
    }

    /// <summary>
    /// Reads Resources/&lt;path&gt;.png, .wav or .asset beside the program; prefabs are handed in by the host.
    /// A missing file gives null.
    /// </summary>
    public static class Resources
    {
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        public static Object Load(string path)
        {
            if (prefabs.TryGetValue(path, out var prefab)) return prefab;
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string name = Path.GetFileName(path);
            if (File.Exists(file + ".png"))
            {
                var head = new byte[24];
                using (var s = File.OpenRead(file + ".png")) s.Read(head, 0, 24);
                int Be(int i) => head[i] << 24 | head[i + 1] << 16 | head[i + 2] << 8 | head[i + 3];
                return new Texture2D { name = name, width = Be(16), height = Be(20) };
            }
            if (File.Exists(file + ".wav")) return new AudioClip(name);
            if (File.Exists(file + ".asset")) return new Spine.Unity.SkeletonDataAsset { name = name };
            return null;
        }
    }

    /// <summary>The phone's Java bridge, enough for PackageInfo.versionName, which is Application.version.</summary>
    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className) { }
        public T GetStatic<T>(string field) => Answer<T>(field);
        public T Call<T>(string method, params object[] args) => Answer<T>(method);
        public T Get<T>(string field) => Answer<T>(field);

        /// <summary>
        /// These are fixed answers in place of Java calls: any int is 1, and any string other than
        /// versionName is one constant.
        /// </summary>
        T Answer<T>(string member)
        {
            object value;
            if (typeof(T) == typeof(AndroidJavaObject)) value = new AndroidJavaObject(member);
            else if (typeof(T) == typeof(int)) value = 1;
            else if (member == "versionName") value = Application.version;
            else value = "jp.catdiary";
            return (T)value;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
