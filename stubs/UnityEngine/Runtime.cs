// Stand-in for UnityEngine's runtime services and components that draw or play nothing here: Time, Application,
// Debug, Input, Screen, Resources, assets (TextAsset, Texture2D, Sprite, Material, Font, AudioClip), Animator,
// AudioSource, Camera, Canvas, CanvasGroup, Renderer, 2D physics parts, yield instructions, AssetBundle, JsonUtility.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }
        /// <summary>
        /// Unlike Unity, where unscaledDeltaTime ignores timeScale, this stub returns the scaled
        /// deltaTime, so a timeScale of 0 gives 0 here too.
        /// </summary>
        public static float unscaledDeltaTime { get { return deltaTime; } }
        public static float time { get; private set; }
        /// <summary>
        /// Unlike Unity's real clock, this returns the scaled game time that Advance accumulates,
        /// so it stops while timeScale is 0.
        /// </summary>
        public static float realtimeSinceStartup { get { return time; } }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        internal static void Advance(float dt) { deltaTime = dt * timeScale; time += deltaTime; frameCount++; }
        internal static void Reset() { deltaTime = 0; time = 0; frameCount = 0; timeScale = 1; }
    }

    public enum RuntimePlatform { WindowsPlayer = 2, Android = 11, IPhonePlayer = 8, LinuxPlayer = 13 }

    public static class Application
    {
        /// <summary>The folder the game keeps its files in (a setting of the player).</summary>
        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "game-data");
        /// <summary>
        /// Unlike Unity, where dataPath and streamingAssetsPath are separate folders, this stub
        /// gives both the same folder as persistentDataPath.
        /// </summary>
        public static string dataPath { get { return persistentDataPath; } }
        public static string streamingAssetsPath { get { return persistentDataPath; } }
        public static int targetFrameRate { get; set; } = 30;
        public static bool isPlaying { get { return true; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static string version { get { return "1.0"; } }
        public static bool quitRequested { get; private set; }
        /// <summary>
        /// This stub only records the request in quitRequested; the process keeps running, unlike
        /// Unity, which closes the player.
        /// </summary>
        public static void Quit() { quitRequested = true; }
    }

    public static class Debug
    {
        /// <summary>Where the log goes (standard error unless the player sets it).</summary>
        public static TextWriter Out = Console.Error;
        public static void Log(object message) { Out.WriteLine(message); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Out.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Out.WriteLine("Error: " + message); }
        public static void LogException(Exception e) { Out.WriteLine("Exception: " + e); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
    }

    public enum KeyCode { None = 0, Escape = 27, Space = 32, Return = 13 }

    public static class Input
    {
        /// <summary>Where the pointer is; the player moves it for clicks and drags.</summary>
        public static Vector3 mousePosition { get; set; }
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        /// <summary>
        /// This stub returns true for every frame the key stays in the set, unlike Unity, where
        /// GetKeyDown is true only on the frame the key is pressed.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
        public static bool GetKey(KeyCode key) { return keys.Contains(key); }
        /// <summary>
        /// All three mouse-button queries always return false in this stub, unlike Unity, which
        /// reports the real buttons.
        /// </summary>
        public static bool GetMouseButton(int button) { return false; }
        public static bool GetMouseButtonDown(int button) { return false; }
        public static bool GetMouseButtonUp(int button) { return false; }
    }

    public static class Screen
    {
        public static int width { get; set; } = 360;
        public static int height { get; set; } = 640;
    }

    public static class LayerMask
    {
        /// <summary>
        /// An unknown layer name gives 0 (Default) in this stub, unlike Unity, which returns -1.
        /// </summary>
        public static int NameToLayer(string name) { return name == "UI" ? 5 : 0; }
    }

    public static class RectTransformUtility
    {
        // screen points are the UI's own coordinates here
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 local)
        {
            // This stub ignores the camera and always succeeds, unlike Unity, which can return
            // false when the point does not reach the rectangle's plane.
            local = rect.InverseTransformPoint(screenPoint);
            return true;
        }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute { public RequireComponent(Type t) { } }

    // ---------------------------------------------------------------- yields

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public class AsyncOperation : YieldInstruction
    {
        internal string sceneName;
        internal float elapsed;
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    // ---------------------------------------------------------------- assets

    public static class Resources
    {
        /// <summary>A folder of real files that stand in for the project's Resources (text files only); may be null.</summary>
        public static string Folder;
        public static Object Load(string path) { return Engine.LoadAsset(path, typeof(Object)); }
        public static Object Load(string path, Type type) { return Engine.LoadAsset(path, type); }
        public static T Load<T>(string path) where T : Object { return (T)Engine.LoadAsset(path, typeof(T)); }
        public static void UnloadAsset(Object asset) { }
        internal static string ReadText(string path)
        {
            if (Folder == null) return string.Empty;
            foreach (var ext in new[] { "", ".txt", ".json", ".bytes" })
            {
                var f = Path.Combine(Folder, path + ext);
                if (File.Exists(f)) return File.ReadAllText(f);
            }
            return string.Empty;
        }
    }

    public class TextAsset : Object
    {
        readonly string _text;
        public TextAsset() : this(string.Empty) { }
        public TextAsset(string text) { _text = text ?? string.Empty; }
        public string text { get { return _text; } }
        public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(_text); } }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D() : this(1, 1) { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        /// <summary>Reads the size from a PNG's header; nothing is decoded.</summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
            width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            return true;
        }
        public void Apply() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture != null ? texture.name : string.Empty };
        }
    }

    public class Shader : Object
    {
        /// <summary>
        /// This stub returns a new shader for any name, unlike Unity, which returns null when no
        /// shader of that name exists.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Shader shader;
        public Material() { }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { color = source.color; shader = source.shader; name = source.name; }
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { return floats.TryGetValue(name, out var v) ? v : 0; }
    }

    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    public struct CharacterInfo
    {
        public int advance;
    }

    public class Font : Object
    {
        public void RequestCharactersInTexture(string characters, int size, FontStyle style) { }
        // a glyph is as wide as the font size, half of it for a Latin letter or a digit
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size)
        {
            info = new CharacterInfo { advance = ch < 0x2E80 ? size / 2 : size };
            return true;
        }
    }

    public class AudioClip : Object
    {
        /// <summary>Seconds; a placeholder clip lasts one second.</summary>
        public float length { get; set; } = 1f;
    }

    public class AssetBundle : Object
    {
        readonly Dictionary<string, string> files = new Dictionary<string, string>();
        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path)) return null;
            return new AssetBundle { name = Path.GetFileNameWithoutExtension(path) };
        }
        /// <summary>
        /// This stub never reads the bundle's file: it lists only the bundle's own name, and
        /// LoadAsset loads by name through Engine, not from the bundle.
        /// </summary>
        public string[] GetAllAssetNames() { return new[] { name }; }
        public Object LoadAsset(string name) { return Engine.LoadAsset(name, typeof(Object)); }
        public T LoadAsset<T>(string name) where T : Object { return (T)Engine.LoadAsset(name, typeof(T)); }
        public void Unload(bool unloadAllLoadedObjects) { }
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json)) return default(T);
            return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(json, new Newtonsoft.Json.JsonSerializerSettings
            { ContractResolver = new FieldsOnly() });
        }
        public static string ToJson(object obj)
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(obj, new Newtonsoft.Json.JsonSerializerSettings
            { ContractResolver = new FieldsOnly() });
        }
        // Unity serializes public fields only
        class FieldsOnly : Newtonsoft.Json.Serialization.DefaultContractResolver
        {
            /// <summary>
            /// Unlike Unity, private fields marked SerializeField are left out here, since only
            /// public instance fields are returned.
            /// </summary>
            protected override List<System.Reflection.MemberInfo> GetSerializableMembers(Type objectType)
            {
                return objectType.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public)
                    .Cast<System.Reflection.MemberInfo>().ToList();
            }
        }
    }

    // ---------------------------------------------------------------- components

    public class Camera : Behaviour
    {
        /// <summary>
        /// This stub returns any Camera it finds, unlike Unity, which returns the first enabled
        /// camera tagged MainCamera.
        /// </summary>
        public static Camera main { get { return Object.FindObjectOfType<Camera>(); } }
        public float orthographicSize = 5;
        public Vector3 ScreenToWorldPoint(Vector3 p) { return p; }
        public Vector3 WorldToScreenPoint(Vector3 p) { return p; }
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public class Canvas : Behaviour
    {
        public int sortingOrder;
        public bool overrideSorting;
        public string sortingLayerName = "Default";
        public RenderMode renderMode = RenderMode.ScreenSpaceCamera;
        public Camera worldCamera;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    public class Renderer : Component
    {
        Material _material;
        public bool enabled = true;
        public Material material { get { return _material ?? (_material = new Material()); } set { _material = value; } }
        /// <summary>
        /// In Unity, reading material gives a per-renderer copy that is separate from
        /// sharedMaterial; in this stub both properties share one object.
        /// </summary>
        public Material sharedMaterial { get { return material; } set { material = value; } }
        public int sortingOrder;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
    }
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
    }
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;
    }

    /// <summary>
    /// Plays placeholder clips: a state lasts Engine.ClipLength seconds, then its end event reaches the game's
    /// animation-event relay on the same object. Play restarts; SetTrigger moves on to a new clip.
    /// </summary>
    public class Animator : Behaviour, ITickable
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        float t;
        bool playing, live;
        public string state { get; private set; } = string.Empty;
        public float speed = 1;

        // shown: a placeholder's animator starts its default clip again, as an animator does when enabled
        internal void Begin()
        {
            if (live) return;
            live = true;
            if (gameObject.placeholder) Restart(string.Empty);
        }
        internal void End() { live = false; playing = false; }
        void Restart(string s) { state = s ?? string.Empty; t = 0; playing = true; }
        public void Play(string stateName) { live = true; Restart(stateName); }
        // leaves the recorder's playback mode only: the states play on
        public void StopPlayback() { }
        public void Play(string stateName, int layer) { Play(stateName); }
        public void Play(string stateName, int layer, float normalizedTime) { Play(stateName); }
        public void SetTrigger(string name) { parameters[name] = true; live = true; Restart(name); }
        public void ResetTrigger(string name) { parameters.Remove(name); }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) { return parameters.TryGetValue(name, out var v) && v is bool b && b; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        public int GetInteger(string name) { return parameters.TryGetValue(name, out var v) && v is int i ? i : 0; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public float GetFloat(string name) { return parameters.TryGetValue(name, out var v) && v is float f ? f : 0; }

        public void Tick(float dt)
        {
            if (!playing) return;
            t += dt * speed;
            if (t < Engine.ClipLength) return;
            playing = false;
            if (Engine.AnimationRelay == null) return;
            int value = Engine.ClipEventValue(this, state);
            foreach (var c in gameObject.components.ToList())
                if (Engine.AnimationRelay.IsInstanceOfType(c) && !c.destroyed)
                    Engine.CallMessage(c, Engine.AnimationRelayMethod, value);
        }
    }

    /// <summary>Plays nothing aloud: keeps what is playing, for how long, and at what volume.</summary>
    public class AudioSource : Behaviour, ITickable
    {
        float t;
        public AudioClip clip;
        public bool loop;
        public float volume = 1;
        public bool mute;
        public bool playOnAwake = true;
        public bool isPlaying { get; private set; }
        /// <summary>The clips started on this source, in order (names).</summary>
        public readonly List<string> played = new List<string>();
        public void Play()
        {
            if (clip == null) return;
            t = 0;
            isPlaying = true;
            played.Add(clip.name);
        }
        public void PlayOneShot(AudioClip c) { if (c != null) played.Add(c.name); }
        public void PlayOneShot(AudioClip c, float volumeScale) { PlayOneShot(c); }
        public void Stop() { isPlaying = false; }
        public void Pause() { isPlaying = false; }
        public void Tick(float dt)
        {
            if (!isPlaying || loop || clip == null) return;
            t += dt;
            if (t >= clip.length) isPlaying = false;
        }
    }
}
