// Stand-in for the Unity engine's value types, statics, assets and plain components. Nothing is
// rendered or played: components keep the state that scripts set and read.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero { get { return new Vector2(0, 0); } }
        public static Vector2 one { get { return new Vector2(1, 1); } }
        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
        public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
        public override string ToString() { return string.Format("({0:0.##}, {1:0.##})", x, y); }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        /// <summary>
        /// t is not clamped here, so values outside 0..1 extrapolate, while Unity's Vector3.Lerp
        /// clamps t to 0..1.
        /// </summary>
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * t; }
        public override string ToString() { return string.Format("({0:0.##}, {1:0.##}, {2:0.##})", x, y, z); }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white { get { return new Color(1, 1, 1); } }
        public static Color black { get { return new Color(0, 0, 0); } }
        public static Color clear { get { return new Color(0, 0, 0, 0); } }
        public override string ToString() { return string.Format("RGBA({0:0.##}, {1:0.##}, {2:0.##}, {3:0.##})", r, g, b, a); }
    }

    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public static float Max(float a, float b) { return Math.Max(a, b); }
        public static int Max(int a, int b) { return Math.Max(a, b); }
        public static float Min(float a, float b) { return Math.Min(a, b); }
        public static int Min(int a, int b) { return Math.Min(a, b); }
        public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
        public static int Clamp(int v, int min, int max) { return v < min ? min : v > max ? max : v; }
        public static float Clamp01(float v) { return Clamp(v, 0, 1); }
        public static float Abs(float v) { return Math.Abs(v); }
        public static int CeilToInt(float v) { return (int)Math.Ceiling(v); }
        public static int FloorToInt(float v) { return (int)Math.Floor(v); }
        public static int RoundToInt(float v) { return (int)Math.Round(v); }
        public static float Repeat(float t, float length) { return Clamp(t - (float)Math.Floor(t / length) * length, 0, length); }
        public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
        public static float Sin(float f) { return (float)Math.Sin(f); }
        public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
        public static float Log10(float f) { return (float)Math.Log10(f); }
    }

    /// <summary>Time advances with the host's frames, not the wall clock.</summary>
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        /// <summary>
        /// There is no time scale, so unscaledDeltaTime equals deltaTime. realtimeSinceStartup
        /// follows the host's frame time rather than the real clock.
        /// </summary>
        public static float unscaledDeltaTime { get { return deltaTime; } }
        public static float realtimeSinceStartup { get { return time; } }
        public static int frameCount { get; private set; }
        internal static void _Reset() { time = deltaTime = 0; frameCount = 0; }
        internal static void _Advance(float dt) { deltaTime = dt; time += dt; frameCount++; }
    }

    public class Logger { public bool logEnabled = true; }

    public static class Debug
    {
        public static readonly Logger unityLogger = new Logger();
        public static void Log(object message) { if (unityLogger.logEnabled) Console.Error.WriteLine(message); }
        public static void LogWarning(object message) { Log(message); }
        public static void LogError(object message) { Log(message); }
        public static void LogException(Exception e) { Log(e); }
    }

    public static class Screen
    {
        public static int width { get; internal set; }
        public static int height { get; internal set; }
        static Screen() { width = 1080; height = 1920; }
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
        /// <summary>
        /// A fixed name, whereas Unity returns the product name from the player settings.
        /// </summary>
        public static string productName { get { return "UnityGame"; } }
        /// <summary>The host's writable folder: PERSISTENT_DATA_PATH, else "data" beside the program.</summary>
        public static string persistentDataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
                Directory.CreateDirectory(path);
                return path;
            }
        }
    }

    /// <summary>
    /// Nothing reads this here, and frames keep using targetFrameRate, whereas in Unity a
    /// vSyncCount above 0 makes targetFrameRate ignored.
    /// </summary>
    public static class QualitySettings { public static int vSyncCount = 1; }

    public static class Input
    {
        internal static bool _Down;
        public static bool GetMouseButtonDown(int button) { return button == 0 && _Down; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float _Seconds;
        public WaitForSeconds(float seconds) { _Seconds = seconds; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() { return new T(); }
    }

    public class TextAsset : Object { public string text { get; set; } }
    public class Font : Object { }
    public class Sprite : Object { }
    public class AudioClip : Object { }

    public static class Resources
    {
        /// <summary>Reads Resources/&lt;path&gt;.* beside the program as a TextAsset.</summary>
        public static T Load<T>(string path) where T : Object
        {
            var dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources");
            var file = Directory.Exists(dir) ? Directory.GetFiles(dir, path + ".*").FirstOrDefault() : null;
            if (file == null || typeof(T) != typeof(TextAsset)) return null;
            return new TextAsset { name = path, text = File.ReadAllText(file) } as T;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Vector2> _Offsets = new Dictionary<string, Vector2>();
        public Vector2 GetTextureOffset(string n) { Vector2 v; return _Offsets.TryGetValue(n, out v) ? v : Vector2.zero; }
        public void SetTextureOffset(string n, Vector2 v) { _Offsets[n] = v; }
    }

    public class MeshRenderer : Behaviour
    {
        Material _Material;
        /// <summary>The renderer's own copy of its material, made on first access.</summary>
        public Material material { get { return _Material ?? (_Material = new Material()); } set { _Material = value; } }
    }

    public class CircleCollider2D : Behaviour { public float radius = 0.5f; }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool interactable = true, blocksRaycasts = true;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop is called, while in Unity it turns false when a
        /// non-looping clip ends.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    /// <summary>Controller asset data: the default state and the state each trigger enters.</summary>
    public class RuntimeAnimatorController : Object
    {
        public string DefaultState = "Default";
        public Dictionary<string, string> Transitions = new Dictionary<string, string>();
    }

    public struct AnimatorStateInfo
    {
        internal string _Name;
        public bool IsName(string n) { return _Name == n; }
    }

    /// <summary>Plays no clips: a trigger moves it to the state its controller maps it to.</summary>
    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        string _State;
        string State { get { return _State ?? (runtimeAnimatorController != null ? runtimeAnimatorController.DefaultState : null); } }
        internal override void OnEnabledChanged() { _State = null; }
        public void SetTrigger(string trigger)
        {
            string next;
            if (enabled && runtimeAnimatorController != null && runtimeAnimatorController.Transitions.TryGetValue(trigger, out next)) _State = next;
        }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return new AnimatorStateInfo { _Name = State }; }
    }

    public class Camera : Behaviour
    {
        public int cullingMask = -1;
        public float orthographicSize = 5;
        public static Camera main
        {
            // Any active object tagged MainCamera counts, so this can give null or a disabled
            // Camera, while Unity's Camera.main only returns an enabled camera.
            get { var go = GameObject.FindGameObjectWithTag("MainCamera"); return go ? go.GetComponent<Camera>() : null; }
        }
        /// <summary>Orthographic: viewport (0..1) to world around the camera's position.</summary>
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            var halfH = orthographicSize;
            var halfW = halfH * Screen.width / Screen.height;
            var p = transform.position;
            return new Vector3(p.x + (v.x * 2 - 1) * halfW, p.y + (v.y * 2 - 1) * halfH, v.z);
        }
    }

    public enum AndroidActivityIndicatorStyle { DontShow = -1, Large = 0, InversedLarge = 1, Small = 2, InversedSmall = 3 }

    /// <summary>The device's activity indicator: nothing is drawn.</summary>
    public static class Handheld
    {
        public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style) { }
        public static void StartActivityIndicator() { }
        public static void StopActivityIndicator() { }
    }
}
