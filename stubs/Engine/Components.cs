// Stand-in for Unity's built-in components and assets (Material, Shader, MeshRenderer, Light, Camera,
// Rigidbody, Collider, WheelCollider, AudioSource, AudioClip, Texture2D, AssetBundle): data holders,
// no rendering, no physics and no sound output.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public class Shader : Object
    {
        /// <summary>
        /// Always returns a new shader with the given name, even for a name no shader has; Unity's
        /// Shader.Find returns null then.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Shader shader;
        public Texture mainTexture;

        public Material(Shader shader) { this.shader = shader; name = shader == null ? string.Empty : shader.name; }
        public Material(Material source)
        {
            shader = source.shader; mainTexture = source.mainTexture; name = source.name;
            foreach (var c in source.colors) colors[c.Key] = c.Value;
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public void SetColor(string propertyName, Color value) { colors[propertyName] = value; }
        public Color GetColor(string propertyName) { Color c; return colors.TryGetValue(propertyName, out c) ? c : Color.white; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] sharedMaterials = new Material[0];
        [NonSerialized] bool instanced;
        public UnityEngine.Rendering.ShadowCastingMode shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
        public bool receiveShadows = true;

        /// <summary>As in Unity, reading material(s) gives this renderer its own copies.</summary>
        public Material[] materials
        {
            get
            {
                if (!instanced)
                {
                    for (int i = 0; i < sharedMaterials.Length; i++)
                        if (sharedMaterials[i] != null) sharedMaterials[i] = new Material(sharedMaterials[i]);
                    instanced = true;
                }
                return sharedMaterials;
            }
            set { sharedMaterials = value; instanced = true; }
        }
        public Material material
        {
            get { Material[] m = materials; return m.Length > 0 ? m[0] : null; }
            set
            {
                if (sharedMaterials.Length == 0) sharedMaterials = new Material[1];
                sharedMaterials[0] = value;
                instanced = true;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public enum LightShadows { None, Hard, Soft }
    public class Light : Behaviour { public LightShadows shadows = LightShadows.Soft; }

    public enum RenderingPath { UsePlayerSettings, VertexLit, Forward, DeferredLighting, DeferredShading }
    public class Camera : Behaviour
    {
        public RenderingPath renderingPath = RenderingPath.UsePlayerSettings;
        public static Camera main
        {
            get { GameObject go = GameObject.FindGameObjectWithTag("MainCamera"); return go == null ? null : go.GetComponent<Camera>(); }
        }
    }

    public class Rigidbody : Component
    {
        public float drag;
        public bool isKinematic;
        public bool useGravity = true;
    }

    public class Collider : Component { public bool enabled = true; }

    public class WheelCollider : Collider
    {
        public float rpm;
        public float brakeTorque;
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        internal static AudioClip FromWav(byte[] data)
        {
            int byteRate = 0, dataSize = 0;
            for (int pos = 12; pos + 8 <= data.Length;)
            {
                string id = Encoding.ASCII.GetString(data, pos, 4);
                int size = BitConverter.ToInt32(data, pos + 4);
                if (id == "fmt ") byteRate = BitConverter.ToInt32(data, pos + 16);
                if (id == "data") dataSize = size;
                pos += 8 + size + (size & 1);
            }
            return new AudioClip { length = byteRate > 0 ? (float)dataSize / byteRate : 0f };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        float playingUntil = -1f;
        /// <summary>Host side, not a Unity member: the clip most recently started by Play or PlayOneShot.</summary>
        public AudioClip lastPlayed { get; private set; }

        public bool isPlaying { get { return Time.time < playingUntil; } }
        public void Play() { Start(clip); }
        public void PlayOneShot(AudioClip c) { Start(c); }
        void Start(AudioClip c)
        {
            lastPlayed = c;
            if (c != null && enabled) playingUntil = Math.Max(playingUntil, Time.time + c.length);
        }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        internal static Texture2D FromPng(byte[] data)
        {
            if (data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return null;
            return new Texture2D(BigEndian(data, 16), BigEndian(data, 20));
        }
        static int BigEndian(byte[] d, int i) { return (d[i] << 24) | (d[i + 1] << 16) | (d[i + 2] << 8) | d[i + 3]; }

        /// <summary>A PNG of the given size, every pixel black.</summary>
        internal static byte[] BlankPng(int width, int height)
        {
            var raw = new byte[(width * 3 + 1) * height];
            byte[] compressed;
            using (var ms = new MemoryStream())
            {
                using (var z = new ZLibStream(ms, CompressionLevel.Fastest)) z.Write(raw, 0, raw.Length);
                compressed = ms.ToArray();
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var ihdr = new byte[13];
            Put(ihdr, 0, width); Put(ihdr, 4, height); ihdr[8] = 8; ihdr[9] = 2;
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", compressed);
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }
        static void Put(byte[] d, int i, int v) { d[i] = (byte)(v >> 24); d[i + 1] = (byte)(v >> 16); d[i + 2] = (byte)(v >> 8); d[i + 3] = (byte)v; }
        static void Chunk(Stream s, string type, byte[] body)
        {
            var head = new byte[4];
            Put(head, 0, body.Length);
            s.Write(head, 0, 4);
            byte[] typed = new byte[4 + body.Length];
            Encoding.ASCII.GetBytes(type).CopyTo(typed, 0);
            body.CopyTo(typed, 4);
            s.Write(typed, 0, typed.Length);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in typed)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            Put(head, 0, (int)~crc);
            s.Write(head, 0, 4);
        }
    }

    /// <summary>A downloaded bundle: its body's lines are the scene paths it holds.</summary>
    public class AssetBundle : Object
    {
        readonly string[] scenePaths;
        /// <summary>Host side, not a Unity member: true once Unload was called.</summary>
        public bool unloaded { get; private set; }
        internal AssetBundle(string body)
        {
            scenePaths = body.Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
        }
        public string[] GetAllScenePaths() { return (string[])scenePaths.Clone(); }
        /// <summary>
        /// Only sets the flag and ignores its argument; Unity's Unload releases the bundle, and
        /// with true also destroys the objects loaded from it.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) { unloaded = true; }
    }
}

namespace UnityEngine.Rendering
{
    /// <summary>
    /// Has only Off and On; Unity's enum also has TwoSided and ShadowsOnly.
    /// </summary>
    public enum ShadowCastingMode { Off, On }
}
