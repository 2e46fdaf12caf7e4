// Stands in for Unity's rendering types (Camera, renderers, Material, Shader, textures, Mesh, Light, Skybox, GL, Graphics): state only, nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }
    public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2, MotionVectors = 4 }
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1 }
    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }

    public struct RenderBuffer { }

    public class Camera : Behaviour
    {
        static readonly List<Camera> all = new List<Camera>();
        public Camera() { all.Add(this); }
        public static Camera main { get { foreach (var c in allCameras) if (c.gameObject.CompareTag("MainCamera")) return c; return null; } }
        public static Camera[] allCameras { get { all.RemoveAll(c => c == null); return all.FindAll(c => c.isActiveAndEnabled).ToArray(); } }
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public int eventMask { get; set; } = -1;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public DepthTextureMode depthTextureMode { get; set; }
        public bool allowHDR { get; set; }
        public bool allowMSAA { get; set; }
        public bool useOcclusionCulling { get; set; } = true;
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        /// <summary>
        /// This stays identity and never follows fieldOfView, the clip planes or aspect. Unity
        /// computes the projection from those settings until a matrix is assigned.
        /// </summary>
        public Matrix4x4 projectionMatrix { get; set; } = Matrix4x4.identity;
        public float aspect => Screen.width * rect.width / (Screen.height * rect.height);
        public int pixelWidth => (int)(Screen.width * rect.width);
        public int pixelHeight => (int)(Screen.height * rect.height);
        public void SetTargetBuffers(RenderBuffer colorBuffer, RenderBuffer depthBuffer) { }
        public void ResetProjectionMatrix() { projectionMatrix = Matrix4x4.identity; }

        float HalfHeight(float z) => orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z;
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            var l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float h = HalfHeight(l.z);
            if (h == 0f) return new Vector3(0.5f, 0.5f, l.z);
            return new Vector3(l.x / (h * aspect) * 0.5f + 0.5f, l.y / h * 0.5f + 0.5f, l.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            float h = HalfHeight(v.z);
            var l = new Vector3((v.x - 0.5f) * 2f * h * aspect, (v.y - 0.5f) * 2f * h, v.z);
            return transform.position + transform.rotation * l;
        }
        public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z));
        public Vector3 WorldToScreenPoint(Vector3 p) { var v = WorldToViewportPoint(p); return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z); }
        public Ray ViewportPointToRay(Vector3 v)
        {
            var far = ViewportToWorldPoint(new Vector3(v.x, v.y, 1f));
            // A perspective ray starts at the camera position here. Unity starts it on the near
            // clip plane.
            var near = orthographic ? ViewportToWorldPoint(new Vector3(v.x, v.y, 0f)) : transform.position;
            return new Ray(near, far - near);
        }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        internal static readonly List<string> names = new List<string>();
        public static Shader Find(string name)
        {
            // An unknown name gives a new shader here. Unity returns null when no shader has that
            // name.
            if (!found.TryGetValue(name, out var s) || s == null) found[name] = s = new Shader { name = name };
            return s;
        }
        public static int PropertyToID(string name)
        {
            if (!ids.TryGetValue(name, out int id)) { ids[name] = id = names.Count; names.Add(name); }
            return id;
        }
        public static void WarmupAllShaders() { }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;
        Material() { }
        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
        public Material(Material source) { shader = source.shader; renderQueue = source.renderQueue; name = source.name; foreach (var kv in source.props) props[kv.Key] = kv.Value; }
        T Get<T>(string key, T dflt) => props.TryGetValue(key, out var v) ? (T)v : dflt;
        static string N(int id) => Shader.names[id];
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public Vector2 mainTextureOffset { get => GetTextureOffset("_MainTex"); set => SetTextureOffset("_MainTex", value); }
        public Vector2 mainTextureScale { get => GetTextureScale("_MainTex"); set => SetTextureScale("_MainTex", value); }
        public void SetColor(string name, Color value) => props[name] = value;
        public void SetColor(int id, Color value) => SetColor(N(id), value);
        public Color GetColor(string name) => Get(name, Color.white);
        public Color GetColor(int id) => GetColor(N(id));
        public void SetFloat(string name, float value) => props[name] = value;
        public void SetFloat(int id, float value) => SetFloat(N(id), value);
        public float GetFloat(string name) => Get(name, 0f);
        public float GetFloat(int id) => GetFloat(N(id));
        public void SetVector(string name, Vector4 value) => props[name] = value;
        public void SetVector(int id, Vector4 value) => SetVector(N(id), value);
        public void SetTexture(string name, Texture value) => props[name] = value;
        public void SetTexture(int id, Texture value) => SetTexture(N(id), value);
        public Texture GetTexture(string name) => Get<Texture>(name, null);
        public void SetTextureOffset(string name, Vector2 value) => props[name + "_ST.offset"] = value;
        public Vector2 GetTextureOffset(string name) => Get(name + "_ST.offset", Vector2.zero);
        public void SetTextureScale(string name, Vector2 value) => props[name + "_ST.scale"] = value;
        public Vector2 GetTextureScale(string name) => Get(name + "_ST.scale", Vector2.one);
        public bool SetPass(int pass) => true;
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
    }

    public class Texture2D : Texture
    {
        Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        internal static Texture2D FromBytes(byte[] b, string name)
        {
            // Only a PNG header yields a size here: the width is big-endian at bytes 16 to 19 and
            // the height at 20 to 23. JPG or any other data gives 8 by 8 where Unity would decode
            // the JPG, and no pixels are kept.
            bool png = b != null && b.Length >= 24 && b[0] == 0x89 && b[1] == (byte)'P';
            return new Texture2D(png ? b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19] : 8, png ? b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23] : 8) { name = name };
        }
    }

    public class RenderTexture : Texture
    {
        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public int antiAliasing { get; set; } = 1;
        public bool autoGenerateMips { get; set; } = true;
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format = RenderTextureFormat.ARGB32) { this.width = width; this.height = height; this.depth = depth; this.format = format; }
        public RenderBuffer colorBuffer => default;
        public RenderBuffer depthBuffer => default;
        public static RenderTexture active { get; set; }
        public bool Create() => true;
        public void Release() { }
    }

    public class Sprite : Object { }

    public class Mesh : Object
    {
        /// <summary>
        /// These getters hand back the stored arrays, so writing into one changes the mesh. Unity's
        /// getters return copies.
        /// </summary>
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public int[] triangles { get; set; } = new int[0];
        public void RecalculateNormals() { }
    }

    public class MeshFilter : Component
    {
        Mesh _mesh;
        public Mesh mesh { get => _mesh ?? (_mesh = new Mesh()); set => _mesh = value; }
    }

    public class Renderer : Component
    {
        Material[] shared = new Material[0];
        bool instanced;
        public bool enabled { get; set; } = true;
        public Material[] sharedMaterials { get => (Material[])shared.Clone(); set { shared = value != null ? (Material[])value.Clone() : new Material[0]; instanced = false; } }
        public Material sharedMaterial { get => shared.Length > 0 ? shared[0] : null; set => sharedMaterials = new[] { value }; }
        public Material[] materials
        {
            get
            {
                if (!instanced) { for (int i = 0; i < shared.Length; i++) if (shared[i] != null) shared[i] = new Material(shared[i]); instanced = true; }
                return (Material[])shared.Clone();
            }
            set { sharedMaterials = value; instanced = true; }
        }
        public Material material
        {
            get { if (shared.Length == 0) materials = new[] { new Material((Shader)null) }; return materials[0]; }
            set { sharedMaterial = value; instanced = true; }
        }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { public Transform rootBone { get; set; } }
    public class ParticleSystemRenderer : Renderer { }
    public class TrailRenderer : Renderer { public void Clear() { } }

    public class Light : Behaviour { public float intensity { get; set; } = 1f; }

    public class Skybox : Behaviour { public Material material { get; set; } }

    public static class GL
    {
        public const int QUADS = 7;
        public static void PushMatrix() { }
        public static void PopMatrix() { }
        public static void LoadOrtho() { }
        public static void Begin(int mode) { }
        public static void End() { }
        public static void Color(Color c) { }
        public static void TexCoord2(float x, float y) { }
        public static void Vertex3(float x, float y, float z) { }
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
    }

    public static class Graphics
    {
        public static void SetRenderTarget(RenderTexture rt) { RenderTexture.active = rt; }
    }
}
