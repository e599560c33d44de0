// Stand-in for the Unity engine (not rebuilt): Time, Input, Screen, Camera, Debug, audio, sprites, renderers, materials, textures, analytics
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public static class Time
    {
        internal static double now, unscaledNow;
        internal static float dt, udt;
        internal static bool inFixed;
        public static float deltaTime => inFixed ? fixedDeltaTime : dt;
        public static float unscaledDeltaTime => udt;
        public static float time => (float)now;
        public static float fixedDeltaTime { get; set; } = EngineHost.FrameSeconds;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
    }

    // Mouse button 0 only; the host sets pointer and button, edges are seen on the next frame.
    public static class Input
    {
        internal static Vector3 pointer;
        internal static bool hostDown, held, down, up;
        internal static void Latch() { bool was = held; held = hostDown; down = held && !was; up = !held && was; }
        public static Vector3 mousePosition => pointer;
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1080;
        public static int height { get; internal set; } = 1920;
        /// <summary>
        /// Takes effect at once in this stub and ignores fullscreen, unlike Unity, which applies
        /// the change at the end of the frame.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
    }

    public sealed class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;
        public int cullingMask = -1;
        public RenderTexture targetTexture;

        public static Camera main
        {
            get
            {
                foreach (var go in Runtime.all)
                    if (go.tag == "MainCamera" && go.activeInHierarchy) { var c = go.GetComponent<Camera>(); if (c != null && c.m_enabled) return c; }
                return null;
            }
        }
        float Unit => orthographicSize / (Screen.height / 2f);
        // Orthographic around the camera's position: the screen's height spans 2 * orthographicSize.
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * Unit, c.y + (p.y - Screen.height / 2f) * Unit, c.z + p.z);
        }
        /// <summary>
        /// Empty in this stub, unlike Unity, which renders the camera.
        /// </summary>
        public void Render() { }
    }

    public static class Debug
    {
        public static bool isDebugBuild => EngineHost.IsDebugBuild;
        static string S(object m) => m == null ? "Null" : Convert.ToString(m, CultureInfo.InvariantCulture);
        public static void Log(object message) => EngineHost.Print("[log] " + S(message));
        /// <summary>
        /// Warnings print with the same "[log]" prefix as Log in this stub, unlike Unity, which
        /// records them as warnings.
        /// </summary>
        public static void LogWarning(object message) => EngineHost.Print("[log] " + S(message));
        public static void LogError(object message) => EngineHost.Print("[error] " + S(message));
        public static void LogException(Exception exception) => EngineHost.Print("[error] " + exception.GetType().Name + ": " + exception.Message);
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public sealed class RenderTexture : Texture
    {
        public int depth;
        public static RenderTexture active { get; set; }
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
        /// <summary>
        /// Allocates a new texture each call and ReleaseTemporary does nothing in this stub, unlike
        /// Unity, which pools temporary textures.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0) => new RenderTexture(width, height, depthBuffer);
        public static void ReleaseTemporary(RenderTexture temp) { }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        internal Sprite() { }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
            => new Sprite { texture = texture, rect = rect, m_name = texture != null ? texture.name : "" };
    }

    public sealed class Shader : Object
    {
        Shader() { }
        /// <summary>
        /// Returns a new Shader for any name in this stub, unlike Unity, which gives null for a
        /// shader it cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { m_name = name };
    }

    public class Material : Object
    {
        public Shader shader;
        public Color color = Color.white;
        [NonSerialized] readonly Dictionary<string, object> props = new Dictionary<string, object>();
        Material() { }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; color = source.color; m_name = source.m_name; foreach (var kv in source.props) props[kv.Key] = kv.Value; }
        public void SetTexture(string name, Texture value) => props[name] = value;
        public Texture GetTexture(string name) => props.TryGetValue(name, out var v) ? v as Texture : null;
        public void SetColor(string name, Color value) { if (name == "_Color") color = value; else props[name] = value; }
    }

    public static class GL
    {
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor, float depth = 1f) { }
    }

    public static class Graphics
    {
        /// <summary>
        /// Both overloads are empty in this stub, unlike Unity, which copies the source into dest.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1) { }
    }

    public static class GUILayout
    {
        public static void Space(float pixels) { }
    }

    public sealed class AudioClip : Object
    {
        public float length { get; private set; }
        AudioClip() { }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { m_name = name, length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
    }

    // What is played is logged as "[sound] <clip> <volume>", unless the source is muted.
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, mute;
        public float volume = 1f;
        [NonSerialized] bool playing;
        /// <summary>
        /// Stays true after Play until Pause or Stop in this stub, unlike Unity, where a
        /// non-looping clip stops playing when it ends.
        /// </summary>
        public bool isPlaying => playing;

        static void Sound(AudioClip c, float v) => EngineHost.Print("[sound] " + c.name + " " + v.ToString(CultureInfo.InvariantCulture));
        public void Play()
        {
            if (clip == null) return;
            playing = true;
            if (!mute) Sound(clip, volume);
        }
        public void Pause() => playing = false;
        public void Stop() => playing = false;
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip == null) { Debug.LogError("PlayOneShot was called with a null AudioClip."); return; }
            if (!mute) Sound(clip, volume * volumeScale);
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public sealed class LineRenderer : Renderer
    {
        [SerializeField] Vector3[] positions = new Vector3[0];
        public int positionCount { get => positions.Length; set { var p = positions; Array.Resize(ref p, Math.Max(0, value)); positions = p; } }
        public void SetVertexCount(int count) => positionCount = count;
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public Vector3 GetPosition(int index) => positions[index];
    }

    public sealed class ParticleSystem : Component
    {
        public bool loop = true;
        [NonSerialized] bool playing;
        public bool isPlaying => playing;
        public int particleCount { get; private set; }
        public void Play(bool withChildren = true) => playing = true;
        public void Stop(bool withChildren = true) => playing = false;
        /// <summary>
        /// Only adds to the count in this stub, which never falls, unlike Unity, where emitted
        /// particles die.
        /// </summary>
        public void Emit(int count) => particleCount += count;
    }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public int sortingOrder;
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class AnalyticsEvent
    {
        static AnalyticsResult Send(string evt, string level) { EngineHost.Print("[analytics] " + evt + " " + level); return AnalyticsResult.Ok; }
        /// <summary>
        /// Prints one line and ignores eventData in this stub, unlike Unity, which sends the event
        /// to its analytics service.
        /// </summary>
        public static AnalyticsResult LevelStart(string levelName, IDictionary<string, object> eventData = null) => Send("level_start", levelName);
        public static AnalyticsResult LevelComplete(string levelName, IDictionary<string, object> eventData = null) => Send("level_complete", levelName);
        public static AnalyticsResult LevelFail(string levelName, IDictionary<string, object> eventData = null) => Send("level_fail", levelName);
        public static AnalyticsResult LevelSkip(string levelName, IDictionary<string, object> eventData = null) => Send("level_skip", levelName);
    }
}
