// Part of the stand-in for the Unity engine, written from what the game's scripts call.
// Rendering placeholders that keep values (nothing is drawn): Camera, textures, Material, Shader,
// Sprite, Renderer, ParticleSystem, Rigidbody2D, colliders, GUI.Button, RectTransformUtility.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
    public enum TextureWrapMode { Repeat = 0, Clamp = 1 }
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, Default = 7 }
    public enum RenderTextureReadWrite { Default = 0, Linear = 1, sRGB = 2 }

    public class Texture : Object
    {
        internal int w, h;
        internal Color[] pixels;
        public virtual int width => w;
        public virtual int height => h;
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
        internal Color[] Pixels => pixels ??= new Color[w * h];
        internal override Object CloneAsset()
        {
            var t = (Texture)base.CloneAsset();
            t.pixels = (Color[])pixels?.Clone();
            return t;
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        public RenderTexture(int width, int height, int depth) { w = width; h = height; this.depth = depth; }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { this.format = format; }
        /// <summary>
        /// The readWrite argument is dropped here, where the engine uses it to choose linear or
        /// sRGB conversion for the texture.
        /// </summary>
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite) : this(width, height, depth, format) { }
        public int depth { get; set; }
        public RenderTextureFormat format { get; set; } = RenderTextureFormat.Default;
        public int antiAliasing { get; set; } = 1;
        public bool autoGenerateMips { get; set; } = true;
        // The contents become undefined: here they are dropped, and read back as clear.
        public void DiscardContents() => pixels = null;
        public void Release() => pixels = null;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        /// <summary>
        /// mipChain is ignored and no mipmaps exist here, while the engine allocates a mip chain
        /// when it is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            w = width; h = height; format = textureFormat;
        }
        public TextureFormat format { get; private set; }

        /// <summary>
        /// Out-of-range coordinates are always clamped here, whatever wrapMode says; the engine
        /// clamps or repeats them by wrapMode, so with the default Repeat, GetPixel(-1, 0) on a
        /// 4-wide texture reads x 3 there but x 0 here.
        /// </summary>
        public Color GetPixel(int x, int y) => Pixels[Mathf.Clamp(y, 0, h - 1) * w + Mathf.Clamp(x, 0, w - 1)];
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < w && y < h) Pixels[y * w + x] = c; }
        public Color[] GetPixels() => (Color[])Pixels.Clone();
        public void SetPixels(Color[] colors)
        {
            if (colors.Length != w * h) throw new ArgumentException("Array size must be at least width*height");
            colors.CopyTo(Pixels, 0);
        }
        /// <summary>
        /// Nothing is uploaded anywhere: SetPixel writes straight into the pixel array, so reads
        /// see changes with or without Apply, unlike the engine, which uploads to the GPU only on
        /// Apply.
        /// </summary>
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }

        // Copies from the active render texture (or the blank screen) into this texture at (destX, destY).
        public void ReadPixels(Rect source, int destX, int destY)
        {
            Texture from = RenderTexture.active;
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                {
                    int sx = (int)source.x + x, sy = (int)source.y + y;
                    Color c = from == null ? Color.black : sx < from.w && sy < from.h ? from.Pixels[sy * from.w + sx] : Color.clear;
                    SetPixel(destX + x, destY + y, c);
                }
        }

        public byte[] EncodeToPNG() => Png.Encode(w, h, Pixels, format != TextureFormat.RGB24);

        internal bool LoadImage(byte[] data)
        {
            // Only PNG is decoded here; the engine's LoadImage also reads JPEG and switches the
            // texture's format to suit the file, while format stays unchanged here.
            if (!Png.TryDecode(data, out w, out h, out var p)) return false;
            pixels = p;
            return true;
        }
    }

    public class Shader : Object { }

    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; props = new Dictionary<string, object>(source.props); name = source.name; }
        public Shader shader { get; set; }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        T Get<T>(string key, T def) => props.TryGetValue(key, out var v) && v is T t ? t : def;
        public void SetTexture(string name, Texture value) => props[name] = value;
        public Texture GetTexture(string name) => Get<Texture>(name, null);
        public void SetFloat(string name, float value) => props[name] = value;
        public void SetInt(string name, int value) => props[name] = (float)value;
        public void SetColor(string name, Color value) => props[name] = value;
        public Color GetColor(string name) => Get(name, Color.white);
        public void SetTextureOffset(string name, Vector2 value) => props[name + "_ST.offset"] = value;
        public void SetTextureScale(string name, Vector2 value) => props[name + "_ST.scale"] = value;
        internal override Object CloneAsset() => new Material(this);
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        /// <summary>
        /// The pivot argument is not kept here, while the engine's sprite stores it and uses it as
        /// the sprite's origin.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite { texture = texture, rect = rect, name = texture != null ? texture.name : "" };
    }

    public class Renderer : Component
    {
        [SerializeField] Material m_Material;
        [SerializeField] bool m_Enabled = true;
        [SerializeField] int m_SortingOrder;
        bool instanced;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }
        public Material sharedMaterial { get => m_Material; set { m_Material = value; instanced = false; } }
        // As in the engine, reading material makes this renderer's own copy of the shared one.
        public Material material
        {
            get
            {
                if (!instanced) { m_Material = m_Material != null ? new Material(m_Material) { name = m_Material.name + " (Instance)" } : new Material((Shader)null); instanced = true; }
                return m_Material;
            }
            set { m_Material = value; instanced = true; }
        }
    }

    // Keeps playing state and time; a non-looping system stops after its duration.
    public class ParticleSystem : Component
    {
        [SerializeField] float m_Duration = 5f;
        [SerializeField] bool m_Looping = true, m_PlayOnAwake = true;
        [SerializeField] Color m_StartColor = Color.white;
        bool playing, paused;
        float t;

        public float duration => m_Duration;
        public bool loop { get => m_Looping; set => m_Looping = value; }
        public bool playOnAwake { get => m_PlayOnAwake; set => m_PlayOnAwake = value; }
        public Color startColor { get => m_StartColor; set => m_StartColor = value; }
        public float time { get => t; set => t = Mathf.Max(0, value); }
        public bool isPlaying => playing && !paused;
        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            if (!playing && !paused) t = 0;
            playing = true; paused = false;
            if (withChildren) foreach (var c in GetComponentsInChildren<ParticleSystem>()) if (c != this) c.Play(false);
        }
        public void Stop() { playing = false; paused = false; }
        public void Pause() { if (playing) paused = true; }
        public void Clear() { }

        internal override void EngineActivated() { if (m_PlayOnAwake) { playing = true; paused = false; t = 0; } }
        internal override bool Ticks => true;
        internal override void Tick(float dt, float unscaledDt)
        {
            if (!playing || paused) return;
            t += dt;
            if (t >= m_Duration) { if (m_Looping) t %= m_Duration; else { t = m_Duration; playing = false; } }
        }
    }

    // A plain integration of velocity and gravity; no collisions.
    public class Rigidbody2D : Component
    {
        [SerializeField] float m_GravityScale = 1f;
        float angularVelocity;
        public Vector2 velocity { get; set; }
        public float gravityScale { get => m_GravityScale; set => m_GravityScale = value; }
        // A force acts for one physics step on a body of mass 1.
        public void AddForce(Vector2 force) => velocity += force * Time.fixedDeltaTime;
        public void AddTorque(float torque) => angularVelocity += torque * Mathf.Rad2Deg * Time.fixedDeltaTime;

        internal override bool Ticks => true;
        internal override void Tick(float dt, float unscaledDt)
        {
            if (dt <= 0) return;
            // Motion is integrated once per rendered frame with the scaled frame time and a fixed
            // gravity of (0, -9.81), while the engine's 2D physics steps at the fixed timestep and
            // takes gravity from the Physics2D settings.
            velocity += new Vector2(0, -9.81f) * m_GravityScale * dt;
            transform.position += (Vector3)(velocity * dt);
            transform.Rotate(0, 0, angularVelocity * dt);
        }
    }

    public class Collider2D : Behaviour { }
    public class BoxCollider2D : Collider2D { }

    // An orthographic mapping centred on the camera, over the screen (or the target texture).
    public class Camera : Behaviour
    {
        [SerializeField] float m_OrthographicSize = 5f;
        [SerializeField] Color m_BackgroundColor = new Color32(49, 77, 121, 255);
        [SerializeField] RenderTexture m_TargetTexture;
        float? aspectSet;

        /// <summary>
        /// Where no live camera is tagged MainCamera this falls back to the first live camera of
        /// any tag, unlike the engine, which then gives null.
        /// </summary>
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (var b in Runtime.behaviours)
                    if (b is Camera c && c.live && c.Alive)
                    {
                        if (c.go.tag == "MainCamera") return c;
                        first ??= c;
                    }
                return first;
            }
        }
        public float orthographicSize { get => m_OrthographicSize; set => m_OrthographicSize = value; }
        public Color backgroundColor { get => m_BackgroundColor; set => m_BackgroundColor = value; }
        public RenderTexture targetTexture { get => m_TargetTexture; set => m_TargetTexture = value; }
        int pixelWidth => m_TargetTexture != null ? m_TargetTexture.width : Screen.width;
        int pixelHeight => m_TargetTexture != null ? m_TargetTexture.height : Screen.height;
        public float aspect { get => aspectSet ?? (float)pixelWidth / pixelHeight; set => aspectSet = value; }

        // Nothing is drawn: the target is cleared to the background colour.
        public void Render()
        {
            if (m_TargetTexture != null) Array.Fill(m_TargetTexture.Pixels, m_BackgroundColor);
        }

        /// <summary>
        /// Only an orthographic projection is modelled and the camera's rotation is ignored, so
        /// only its position, orthographicSize and aspect affect the mapping.
        /// </summary>
        Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / (2 * m_OrthographicSize * aspect) + 0.5f, (p.y - c.y) / (2 * m_OrthographicSize) + 0.5f, p.z - c.z);
        }
        Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (v.x - 0.5f) * 2 * m_OrthographicSize * aspect, c.y + (v.y - 0.5f) * 2 * m_OrthographicSize, c.z + v.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var v = WorldToViewportPoint(p);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z));
    }

    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 world = cam == null ? (Vector3)screenPoint : cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, rect.position.z - cam.transform.position.z));
            localPoint = rect.InverseTransformPoint(world);
            // Always reports success here; the engine returns false when the ray from the screen
            // point misses the rectangle's plane.
            return true;
        }
    }

    // IMGUI: a button reports a press only when the host pressed that label for this frame's OnGUI.
    public static class GUI
    {
        internal static readonly HashSet<string> pressed = new HashSet<string>();
        public static bool Button(Rect position, string text) => pressed.Contains(text);
    }
}
