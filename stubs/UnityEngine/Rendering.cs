// A stand-in for the Unity engine (rendering, light, camera, cursor, audio, saved prefs), not the engine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Shader : Object
    {
        /// <summary>
        /// Never returns null, unlike Unity, whose Shader.Find gives null for a name it has no
        /// shader for.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public sealed class Sprite : Object { }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        public Shader shader;
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            mainTexture = source.mainTexture;
            shader = source.shader;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] sharedMaterials = new Material[0];
        [NonSerialized] private bool _instanced;

        /// <summary>As in the engine, reading the materials gives this renderer its own copies.</summary>
        public Material[] materials
        {
            get
            {
                if (!_instanced)
                {
                    sharedMaterials = sharedMaterials.Select(m => m == null ? null : new Material(m)).ToArray();
                    _instanced = true;
                }
                return sharedMaterials;
            }
            set
            {
                sharedMaterials = value;
                _instanced = true;
            }
        }

        public Material material
        {
            get => materials.FirstOrDefault();
            set => materials = new[] { value };
        }
    }

    public class MeshRenderer : Renderer { }

    public sealed class Light : Behaviour
    {
        public Color color = Color.white;
    }

    public sealed class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        public static Camera main => Engine.Active<Camera>().FirstOrDefault(c => c.isActiveAndEnabled && c.CompareTag("MainCamera"));

        /// <summary>A perspective ray through a point of the fixed-size screen.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            float half = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
            float aspect = (float)Screen.width / Screen.height;
            float x = (position.x / Screen.width * 2f - 1f) * half * aspect;
            float y = (position.y / Screen.height * 2f - 1f) * half;
            return new Ray(transform.position, transform.TransformDirection(new Vector3(x, y, 1f)));
        }
    }

    public sealed class Screen
    {
        /// <summary>
        /// Fixed at 1280 x 720, where Unity reports the real size of the display or window.
        /// </summary>
        public static int width => 1280;
        public static int height => 720;
    }

    public enum CursorMode { Auto = 0, ForceSoftware = 1 }

    public sealed class Cursor
    {
        /// <summary>Stand-in only: the cursor texture last set.</summary>
        public static Texture2D Current { get; private set; }
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { Current = texture; }
    }

    public sealed class AudioClip : Object { }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        [NonSerialized] private bool _playing;
        public bool isPlaying => _playing;
        /// <summary>
        /// isPlaying stays true until Stop is called, where Unity clears it when the clip ends.
        /// </summary>
        public void Play() { _playing = clip != null; }
        public void Stop() { _playing = false; }
    }

    public sealed class PlayerPrefs
    {
        private static readonly Dictionary<string, object> Values = new Dictionary<string, object>();
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static void SetInt(string key, int value) { Values[key] = value; }
        public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static void SetFloat(string key, float value) { Values[key] = value; }
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetString(string key, string value) { Values[key] = value; }
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteAll() { Values.Clear(); }
        /// <summary>
        /// Does nothing: the values stay in memory only, where Unity keeps them in persistent
        /// storage across runs.
        /// </summary>
        public static void Save() { }
    }
}
