// Stand-in for the Unity engine (UnityEngine): rendering, animation and audio. Nothing is drawn or
// played: the objects hold their values, and what has a time (Animation, AudioSource) advances it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Shader : Object
    {
        /// <summary>
        /// Always returns a new shader that carries the given name; Unity returns null when no
        /// shader of that name exists.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Texture : Object
    {
        public int width { get; set; } = 2;
        public int height { get; set; } = 2;
        public TextureWrapMode wrapMode { get; set; }
    }
    public enum TextureWrapMode { Repeat, Clamp }
    public enum TextureFormat { RGB24 = 3, ARGB32 = 5 }
    public enum RenderTextureFormat { ARGB32 = 0, Default = 7 }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
        internal Texture2D() { }
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
        /// <summary>
        /// Returns an empty array, whereas Unity returns the texture's pixels encoded as PNG.
        /// </summary>
        public byte[] EncodeToPNG() => new byte[0];
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { }
        internal RenderTexture() { }
        public static RenderTexture active { get; set; }
        public void Release() { }
        public bool Create() => true;
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; set; }
        public Rect rect { get; set; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; name = source.name; foreach (var kv in source.props) props[kv.Key] = kv.Value; }
        internal Material() { }
        public Shader shader { get; set; }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public Vector2 mainTextureScale { get => GetTextureScale("_MainTex"); set => SetTextureScale("_MainTex", value); }
        public Vector2 mainTextureOffset { get => GetTextureOffset("_MainTex"); set => SetTextureOffset("_MainTex", value); }
        public int renderQueue { get; set; } = 2000;
        T Get<T>(string key, T def) => props.TryGetValue(key, out var v) && v is T t ? t : def;
        public void SetColor(string name, Color value) => props[name] = value;
        public Color GetColor(string name) => Get(name, Color.white);
        public void SetFloat(string name, float value) => props[name] = value;
        public float GetFloat(string name) => Get(name, 0f);
        public void SetTexture(string name, Texture value) => props[name] = value;
        public Texture GetTexture(string name) => Get<Texture>(name, null);
        public void SetTextureScale(string name, Vector2 value) => props[name + "_ST_scale"] = value;
        public Vector2 GetTextureScale(string name) => Get(name + "_ST_scale", Vector2.one);
        public void SetTextureOffset(string name, Vector2 value) => props[name + "_ST_offset"] = value;
        public Vector2 GetTextureOffset(string name) => Get(name + "_ST_offset", Vector2.zero);
        /// <summary>
        /// Always true, whatever the shader, whereas Unity returns false for a property the shader
        /// does not have.
        /// </summary>
        public bool HasProperty(string name) => true;
        public void EnableKeyword(string k) => props["kw:" + k] = true;
        public void DisableKeyword(string k) => props.Remove("kw:" + k);
        public void CopyPropertiesFromMaterial(Material m) { foreach (var kv in m.props) props[kv.Key] = kv.Value; }
    }

    public struct Bounds
    {
        public Vector3 center, size;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
        public Vector3 min => center - size / 2f;
        public Vector3 max => center + size / 2f;
    }

    public class Mesh : Object
    {
        List<int[]> submeshes = new List<int[]> { new int[0] };
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        public int[] triangles { get => submeshes.SelectMany(t => t).ToArray(); set => submeshes = new List<int[]> { value }; }
        public int vertexCount => vertices.Length;
        public int subMeshCount
        {
            get => submeshes.Count;
            set { while (submeshes.Count < value) submeshes.Add(new int[0]); if (value < submeshes.Count) submeshes.RemoveRange(value, submeshes.Count - value); }
        }
        public int[] GetTriangles(int submesh) => submeshes[submesh];
        public void SetTriangles(List<int> t, int submesh) { subMeshCount = Math.Max(subMeshCount, submesh + 1); submeshes[submesh] = t.ToArray(); }
        /// <summary>
        /// Computed from the vertices on every read, so RecalculateBounds has nothing to do here;
        /// in Unity the bounds are stored on the mesh and refreshed by RecalculateBounds.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                if (vertices.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
                var min = new Vector3(vertices.Min(v => v.x), vertices.Min(v => v.y), vertices.Min(v => v.z));
                var max = new Vector3(vertices.Max(v => v.x), vertices.Max(v => v.y), vertices.Max(v => v.z));
                return new Bounds((min + max) / 2f, max - min);
            }
        }
        public void Clear() { vertices = new Vector3[0]; uv = new Vector2[0]; colors = new Color[0]; submeshes = new List<int[]> { new int[0] }; }
        public void SetVertices(List<Vector3> v) => vertices = v.ToArray();
        /// <summary>
        /// Only channel 0 is kept and other channels are dropped, whereas Unity stores each UV
        /// channel.
        /// </summary>
        public void SetUVs(int channel, List<Vector2> v) { if (channel == 0) uv = v.ToArray(); }
        public void SetColors(List<Color> v) => colors = v.ToArray();
        public void RecalculateBounds() { }
        /// <summary>
        /// Does nothing and no normals are kept, whereas Unity computes normals from the triangles.
        /// </summary>
        public void RecalculateNormals() { }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
        public Mesh mesh { get => sharedMesh ?? (sharedMesh = new Mesh()); set => sharedMesh = value; }
    }

    public class Renderer : Component
    {
        Material[] shared = { new Material() };
        public bool enabled { get; set; } = true;
        /// <summary>
        /// Checks only enabled and active, whereas Unity's isVisible is true when some camera
        /// renders the renderer.
        /// </summary>
        public bool isVisible => enabled && gameObject.activeInHierarchy;
        public Material sharedMaterial { get => shared.Length > 0 ? shared[0] : null; set => shared = new[] { value }; }
        Material own;
        /// <summary>As in Unity, reading it first gives this renderer its own copy of the shared material.</summary>
        public Material material { get { if (sharedMaterial != null && sharedMaterial != own) own = sharedMaterial = new Material(sharedMaterial); return sharedMaterial; } set => own = sharedMaterial = value; }
        public Material[] sharedMaterials { get => shared; set => shared = value; }
        /// <summary>
        /// Returns the shared array itself, whereas Unity's materials getter gives this renderer
        /// its own copies.
        /// </summary>
        public Material[] materials { get => shared; set => shared = value; }
        public int sortingOrder { get; set; }
    }
    public class MeshRenderer : Renderer { }

    /// <summary>Nothing is drawn: Emit counts the particles it was asked for (Unity's startColor is a Color32).</summary>
    public class ParticleSystem : Component
    {
        public struct EmitParams { public Vector3 position { get; set; } public Color startColor { get; set; } public bool applyShapeToPosition { get; set; } }
        public int particleCount { get; private set; }
        public void Emit(EmitParams emitParams, int count) => particleCount += count;
    }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
    }

    /// <summary>Physics is plain but for triggers: the engine sends OnTriggerEnter when a trigger's box starts to overlap
    /// another collider's (rotation aside), one of the two being on a Rigidbody.</summary>
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        internal virtual Bounds worldBounds => new Bounds(transform.position, Vector3.zero);
    }
    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;
        public Vector3 center { get; set; }
        internal override Bounds worldBounds => new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale));
    }
    public class Rigidbody : Component { public bool isKinematic { get; set; } }

    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera") && c.isActiveAndEnabled);
        public float fieldOfView { get; set; } = 60f;
        public float farClipPlane { get; set; } = 1000f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float depth { get; set; }
        public Color backgroundColor { get; set; }
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public int cullingMask { get; set; } = -1;
        public RenderTexture targetTexture { get; set; }
        public float aspect => (float)Screen.width / Screen.height;
        /// <summary>
        /// A plain offset with no projection, field of view or camera transform, unlike Unity,
        /// which projects through the camera: on a 1920 by 1080 screen, (10, 0, 5) becomes (10 +
        /// 960, 0 + 540, 5) = (970, 540, 5).
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 p) => new Vector3(p.x + Screen.width / 2f, p.y + Screen.height / 2f, p.z);
        public Vector3 ScreenToWorldPoint(Vector3 p) => new Vector3(p.x - Screen.width / 2f, p.y - Screen.height / 2f, p.z);
        public Vector3 WorldToViewportPoint(Vector3 p) { var s = WorldToScreenPoint(p); return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z); }
        public Vector3 ViewportToWorldPoint(Vector3 p) => ScreenToWorldPoint(new Vector3(p.x * Screen.width, p.y * Screen.height, p.z));
        public void Render() { }
    }

    public static class RenderSettings
    {
        public static bool fog { get; set; }
        public static Color fogColor { get; set; }
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; }
        public static Color ambientLight { get; set; }
    }

    public static class GUI
    {
        public static Color color { get; set; } = Color.white;
        public static void Label(Rect position, string text) { }
        /// <summary>
        /// Always false, so no click ever comes through, whereas Unity's returns true on the frame
        /// the button is clicked.
        /// </summary>
        public static bool Button(Rect position, string text) => false;
    }

    // ---------- animation ----------

    public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
        public WrapMode wrapMode { get; set; }
        public bool legacy { get; set; } = true;
    }

    public class AnimationState
    {
        internal AnimationClip clipValue;
        internal bool playing;
        public string name { get; internal set; }
        public float time { get; set; }
        public float speed { get; set; } = 1f;
        public float weight { get; set; } = 1f;
        public bool enabled { get => playing; set => playing = value; }
        public WrapMode wrapMode { get; set; }
        public AnimationClip clip => clipValue;
        public float length => clipValue.length;
        public float normalizedTime { get => length > 0 ? time / length : 0; set => time = value * length; }
    }

    /// <summary>Legacy Animation: clips by name; the playing state's time advances each frame and stops at the end unless it loops.</summary>
    public class Animation : Behaviour, IEnumerable
    {
        readonly List<AnimationState> states = new List<AnimationState>();
        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }

        public void AddClip(AnimationClip c, string name)
        {
            states.RemoveAll(s => s.name == name);
            states.Add(new AnimationState { clipValue = c, name = name, wrapMode = c.wrapMode });
            if (clip == null) clip = c;
        }
        public AnimationClip GetClip(string name) => this[name]?.clipValue;
        public int GetClipCount() => states.Count;
        public AnimationState this[string name] => states.FirstOrDefault(s => s.name == name) ?? (clip != null && clip.name == name ? Ensure(clip) : null);
        AnimationState Ensure(AnimationClip c) { AddClip(c, c.name); return states.Last(); }
        public bool isPlaying => states.Any(s => s.playing);
        public bool IsPlaying(string name) => this[name]?.playing == true;

        public bool Play() => clip != null && Play(clip.name);
        public bool Play(string name)
        {
            var s = this[name];
            if (s == null) return false;
            foreach (var o in states) if (o != s) o.playing = false;
            s.playing = true;
            if (s.speed >= 0 && s.time >= s.length) s.time = 0;
            return true;
        }
        public void Stop() { foreach (var s in states) { s.playing = false; s.time = 0; } }
        public void Stop(string name) { var s = this[name]; if (s != null) { s.playing = false; s.time = 0; } }
        public void Rewind() { foreach (var s in states) s.time = 0; }
        public void Rewind(string name) { var s = this[name]; if (s != null) s.time = 0; }
        /// <summary>
        /// Does nothing and no pose is applied, whereas Unity samples the clips at their current
        /// times.
        /// </summary>
        public void Sample() { }
        public IEnumerator GetEnumerator() => states.ToList().GetEnumerator();

        void Awake() { if (clip != null && this[clip.name] == null) Ensure(clip); }
        void Start() { if (playAutomatically && clip != null) Play(clip.name); }
        void Update()
        {
            foreach (var s in states.Where(s => s.playing))
            {
                s.time += Time.deltaTime * s.speed;
                var mode = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
                // PingPong wraps here exactly like Loop, whereas in Unity it plays forward and
                // then backward.
                if (mode == WrapMode.Loop || mode == WrapMode.PingPong) { if (s.length > 0) s.time = Mathf.Repeat(s.time, s.length); }
                else if (mode == WrapMode.ClampForever) s.time = Mathf.Clamp(s.time, 0, s.length);
                else if (s.time >= s.length || s.time < 0) { s.playing = false; s.time = 0; }
            }
        }
    }

    // ---------- audio ----------

    public class AudioClip : Object
    {
        public float length { get; set; } = 120f;
        public int frequency { get; set; } = 44100;
        public int samples => (int)(length * frequency);
        public int channels { get; set; } = 2;
    }

    public enum FFTWindow { Rectangular, Triangle, Hamming, Hanning, Blackman, BlackmanHarris }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    /// <summary>Plays nothing: a played clip's time advances with the frames until its length, or loops.</summary>
    public class AudioSource : Behaviour
    {
        float position;
        bool playing, paused;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; }
        public bool ignoreListenerPause { get; set; }
        public bool isPlaying => playing && !paused;
        public float time { get => position; set => position = value; }
        public int timeSamples { get => clip == null ? 0 : (int)(position * clip.frequency); set => position = clip == null ? 0 : (float)value / clip.frequency; }
        /// <summary>
        /// Not in Unity: this holds the clip last given to PlayOneShot, which plays nothing here
        /// and drops its volumeScale.
        /// </summary>
        public AudioClip lastOneShot { get; private set; }

        public void Play() { if (clip == null) return; playing = true; paused = false; position = 0; }
        public void Stop() { playing = false; paused = false; position = 0; }
        public void Pause() => paused = true;
        public void UnPause() => paused = false;
        public void PlayOneShot(AudioClip c) => lastOneShot = c;
        public void PlayOneShot(AudioClip c, float volumeScale) => lastOneShot = c;
        /// <summary>Nothing is heard, so the spectrum is silence.</summary>
        public void GetSpectrumData(float[] samples, int channel, FFTWindow window) => Array.Clear(samples, 0, samples.Length);

        void Update()
        {
            if (!playing || paused || AudioListener.pause && !ignoreListenerPause || clip == null) return;
            position += Time.unscaledDeltaTime * pitch;
            if (position >= clip.length)
            {
                if (loop) position -= clip.length;
                else { playing = false; position = 0; }
            }
        }
    }
}
