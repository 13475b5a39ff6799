// Stand-in of the Unity engine: cameras, lights, renderers, materials, shaders, textures, meshes,
// render and quality settings, GL and Gizmos. No pixels are drawn: materials keep the properties set
// on them and the `screen` command reports what is shown.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3 }

    public enum LightShadows { None = 0, Hard = 1, Soft = 2 }

    public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }

    public enum BlendWeights { OneBone = 1, TwoBones = 2, FourBones = 4 }

    public class Camera : Behaviour
    {
        [SerializeField] internal bool m_Orthographic;
        [SerializeField] internal float m_OrthographicSize = 5f;
        [SerializeField] internal float m_FieldOfView = 60f;
        [SerializeField] internal float m_Depth;
        [SerializeField] internal float m_NearClipPlane = 0.3f;
        [SerializeField] internal float m_FarClipPlane = 1000f;
        [SerializeField] internal int m_CullingMask = -1;
        [SerializeField] internal CameraClearFlags m_ClearFlags = CameraClearFlags.Skybox;
        [SerializeField] internal Color m_BackgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);

        public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
        public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }
        public float depth { get { return m_Depth; } set { m_Depth = value; } }
        public float nearClipPlane { get { return m_NearClipPlane; } set { m_NearClipPlane = value; } }
        public float farClipPlane { get { return m_FarClipPlane; } set { m_FarClipPlane = value; } }
        public int cullingMask { get { return m_CullingMask; } set { m_CullingMask = value; } }
        public CameraClearFlags clearFlags { get { return m_ClearFlags; } set { m_ClearFlags = value; } }
        public Color backgroundColor { get { return m_BackgroundColor; } set { m_BackgroundColor = value; } }

        public float aspect
        {
            get { return (float)Screen.width / Screen.height; }
        }

        public int pixelWidth
        {
            get { return Screen.width; }
        }

        public int pixelHeight
        {
            get { return Screen.height; }
        }

        /// <summary>
        /// The enabled camera tagged MainCamera with the highest depth.
        /// </summary>
        public static Camera main
        {
            get
            {
                return allCameras.Where(c => c.CompareTag("MainCamera")).OrderByDescending(c => c.depth).FirstOrDefault();
            }
        }

        public static Camera current
        {
            get { return main; }
        }

        public static Camera[] allCameras
        {
            get { return Object.FindObjectsOfType<Camera>().Where(c => c.isActiveAndEnabled).ToArray(); }
        }

        public static int allCamerasCount
        {
            get { return allCameras.Length; }
        }

        Vector3 ViewportToCameraSpace(Vector3 v)
        {
            float h = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * v.z;
            float w = h * aspect;
            return new Vector3((v.x * 2f - 1f) * w, (v.y * 2f - 1f) * h, v.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            return transform.TransformPoint(ViewportToCameraSpace(v));
        }

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 l = transform.InverseTransformPoint(p);
            float h = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * l.z;
            float w = h * aspect;
            if (h == 0f)
            {
                return new Vector3(0.5f, 0.5f, l.z);
            }
            return new Vector3((l.x / w + 1f) * 0.5f, (l.y / h + 1f) * 0.5f, l.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 v = WorldToViewportPoint(p);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            return ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z));
        }

        public Vector3 ScreenToViewportPoint(Vector3 s)
        {
            return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
        }

        public Vector3 ViewportToScreenPoint(Vector3 v)
        {
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        public Ray ViewportPointToRay(Vector3 v)
        {
            if (orthographic)
            {
                Vector3 o = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
                return new Ray(o, transform.forward);
            }
            Vector3 far = ViewportToWorldPoint(new Vector3(v.x, v.y, 1f));
            return new Ray(transform.position, far - transform.position);
        }

        public Ray ScreenPointToRay(Vector3 s)
        {
            return ViewportPointToRay(ScreenToViewportPoint(s));
        }

        public void Render()
        {
        }
    }

    public class Light : Behaviour
    {
        [SerializeField] internal LightType m_Type = LightType.Directional;
        [SerializeField] internal Color m_Color = Color.white;
        [SerializeField] internal float m_Intensity = 1f;
        [SerializeField] internal float m_Range = 10f;
        [SerializeField] internal float m_SpotAngle = 30f;
        [SerializeField] internal LightShadows m_Shadows = LightShadows.None;
        [SerializeField] internal float m_ShadowStrength = 1f;
        [SerializeField] internal int m_CullingMask = -1;

        public LightType type { get { return m_Type; } set { m_Type = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }
        public float intensity { get { return m_Intensity; } set { m_Intensity = value; } }
        public float range { get { return m_Range; } set { m_Range = value; } }
        public float spotAngle { get { return m_SpotAngle; } set { m_SpotAngle = value; } }
        public LightShadows shadows { get { return m_Shadows; } set { m_Shadows = value; } }
        public float shadowStrength { get { return m_ShadowStrength; } set { m_ShadowStrength = value; } }
        public int cullingMask { get { return m_CullingMask; } set { m_CullingMask = value; } }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

        /// <summary>
        /// Every name gives a shader: no shader code is compiled here.
        /// </summary>
        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            if (!shaders.TryGetValue(name, out var s))
            {
                s = new Shader { m_Name = name };
                shaders[name] = s;
            }
            return s;
        }

        public static int PropertyToID(string name)
        {
            if (!ids.TryGetValue(name, out int id))
            {
                id = ids.Count + 1;
                ids[name] = id;
            }
            return id;
        }

        internal static string IdToName(int id)
        {
            return ids.First(kv => kv.Value == id).Key;
        }

        public bool isSupported
        {
            get { return true; }
        }

        public int renderQueue
        {
            get { return 2000; }
        }
    }

    public class Material : Object
    {
        [SerializeField] internal Shader m_Shader;
        [SerializeField] internal int m_RenderQueue = -1;
        internal readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public Material(Shader shader)
        {
            m_Shader = shader;
            m_Name = shader == null ? "Material" : shader.name;
        }

        public Material(Material source)
        {
            m_Shader = source.m_Shader;
            m_Name = source.m_Name;
            m_RenderQueue = source.m_RenderQueue;
            foreach (var kv in source.properties)
            {
                properties[kv.Key] = kv.Value;
            }
        }

        public Material() : this(Shader.Find("Standard"))
        {
        }

        public Shader shader
        {
            get { return m_Shader; }
            set { m_Shader = value; }
        }

        public int renderQueue
        {
            get { return m_RenderQueue < 0 ? 2000 : m_RenderQueue; }
            set { m_RenderQueue = value; }
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public Vector2 mainTextureOffset
        {
            get { return GetTextureOffset("_MainTex"); }
            set { SetTextureOffset("_MainTex", value); }
        }

        public Vector2 mainTextureScale
        {
            get { return GetTextureScale("_MainTex"); }
            set { SetTextureScale("_MainTex", value); }
        }

        T Get<T>(string name, T fallback)
        {
            return properties.TryGetValue(name, out var v) && v is T t ? t : fallback;
        }

        public bool HasProperty(string name)
        {
            return properties.ContainsKey(name) || name == "_Color" || name == "_MainTex";
        }

        public bool HasProperty(int id) { return HasProperty(Shader.IdToName(id)); }
        public void SetColor(string name, Color value) { properties[name] = value; }
        public void SetColor(int id, Color value) { SetColor(Shader.IdToName(id), value); }
        public Color GetColor(string name) { return Get(name, name == "_Color" ? Color.white : Color.clear); }
        public Color GetColor(int id) { return GetColor(Shader.IdToName(id)); }
        public void SetFloat(string name, float value) { properties[name] = value; }
        public void SetFloat(int id, float value) { SetFloat(Shader.IdToName(id), value); }
        public float GetFloat(string name) { return Get(name, 0f); }
        public float GetFloat(int id) { return GetFloat(Shader.IdToName(id)); }
        public void SetInt(string name, int value) { properties[name] = (float)value; }
        public int GetInt(string name) { return (int)GetFloat(name); }
        public void SetVector(string name, Vector4 value) { properties[name] = value; }
        public Vector4 GetVector(string name) { return Get(name, Vector4.zero); }
        public void SetTexture(string name, Texture value) { properties[name] = value; }
        public Texture GetTexture(string name) { return Get<Texture>(name, null); }
        public void SetTextureOffset(string name, Vector2 value) { properties[name + "_ST_offset"] = value; }
        public Vector2 GetTextureOffset(string name) { return Get(name + "_ST_offset", Vector2.zero); }
        public void SetTextureScale(string name, Vector2 value) { properties[name + "_ST_scale"] = value; }
        public Vector2 GetTextureScale(string name) { return Get(name + "_ST_scale", Vector2.one); }
        public void EnableKeyword(string keyword) { properties["keyword:" + keyword] = true; }
        public void DisableKeyword(string keyword) { properties.Remove("keyword:" + keyword); }
        public bool IsKeywordEnabled(string keyword) { return properties.ContainsKey("keyword:" + keyword); }

        public bool SetPass(int pass)
        {
            return true;
        }

        public void CopyPropertiesFromMaterial(Material mat)
        {
            foreach (var kv in mat.properties)
            {
                properties[kv.Key] = kv.Value;
            }
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public TextureWrapMode wrapMode { get; set; }
        public FilterMode filterMode { get; set; }
    }

    public enum TextureWrapMode { Repeat = 0, Clamp = 1 }

    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }

    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture2D : Texture
    {
        Color[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height)
        {
        }

        public void SetPixel(int x, int y, Color c) { pixels[y * width + x] = c; }
        public Color GetPixel(int x, int y) { return pixels[y * width + x]; }
        public void SetPixels(Color[] colors) { pixels = (Color[])colors.Clone(); }
        public Color[] GetPixels() { return (Color[])pixels.Clone(); }

        public void Apply()
        {
        }

        public bool LoadImage(byte[] data)
        {
            return data != null && data.Length > 0;
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0)
        {
            return new RenderTexture(width, height, depthBuffer);
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
        }
    }

    public class Mesh : Object
    {
        [SerializeField] internal Vector3[] m_Vertices = new Vector3[0];
        [SerializeField] internal int[] m_Triangles = new int[0];
        [SerializeField] internal Vector2[] m_Uv = new Vector2[0];
        [SerializeField] internal Bounds m_Bounds;

        public Vector3[] vertices
        {
            get { return (Vector3[])m_Vertices.Clone(); }
            set
            {
                m_Vertices = (Vector3[])value.Clone();
                RecalculateBounds();
            }
        }

        public int[] triangles
        {
            get { return (int[])m_Triangles.Clone(); }
            set { m_Triangles = (int[])value.Clone(); }
        }

        public Vector2[] uv
        {
            get { return (Vector2[])m_Uv.Clone(); }
            set { m_Uv = (Vector2[])value.Clone(); }
        }

        public int vertexCount
        {
            get { return m_Vertices.Length; }
        }

        public int subMeshCount
        {
            get { return 1; }
        }

        public Bounds bounds
        {
            get { return m_Bounds; }
            set { m_Bounds = value; }
        }

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0)
            {
                m_Bounds = new Bounds(Vector3.zero, Vector3.zero);
                return;
            }
            var b = new Bounds(m_Vertices[0], Vector3.zero);
            foreach (var v in m_Vertices)
            {
                b.Encapsulate(v);
            }
            m_Bounds = b;
        }

        public void RecalculateNormals()
        {
        }

        public void Clear()
        {
            m_Vertices = new Vector3[0];
            m_Triangles = new int[0];
            m_Uv = new Vector2[0];
            m_Bounds = default(Bounds);
        }

        /// <summary>
        /// Joins the meshes, each moved by its transform.
        /// </summary>
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes = true, bool useMatrices = true)
        {
            var verts = new List<Vector3>();
            var tris = new List<int>();
            foreach (var ci in combine)
            {
                if (ci.mesh == null)
                {
                    continue;
                }
                int offset = verts.Count;
                foreach (var v in ci.mesh.m_Vertices)
                {
                    verts.Add(useMatrices ? ci.transform.MultiplyPoint3x4(v) : v);
                }
                foreach (var t in ci.mesh.m_Triangles)
                {
                    tris.Add(t + offset);
                }
            }
            m_Vertices = verts.ToArray();
            m_Triangles = tris.ToArray();
            RecalculateBounds();
        }

        /// <summary>
        /// A box mesh of the given bounds (the blank stand-in of a model's mesh).
        /// </summary>
        public static Mesh Box(Vector3 center, Vector3 size)
        {
            var m = new Mesh { m_Name = "Box" };
            var e = size * 0.5f;
            var list = new List<Vector3>();
            for (int i = 0; i < 8; i++)
            {
                list.Add(center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z));
            }
            m.vertices = list.ToArray();
            m.m_Triangles = new[] { 0, 2, 1, 1, 2, 3, 4, 5, 6, 5, 7, 6, 0, 1, 4, 1, 5, 4, 2, 6, 3, 3, 6, 7, 0, 4, 2, 2, 4, 6, 1, 3, 5, 3, 7, 5 };
            return m;
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public int subMeshIndex { get; set; }
        public Matrix4x4 transform { get; set; }
    }

    public class MeshFilter : Component
    {
        [SerializeField] internal Mesh m_Mesh;

        public Mesh sharedMesh
        {
            get { return m_Mesh; }
            set { m_Mesh = value; }
        }

        public Mesh mesh
        {
            get
            {
                if (m_Mesh == null)
                {
                    m_Mesh = new Mesh();
                }
                return m_Mesh;
            }
            set { m_Mesh = value; }
        }
    }

    public class Renderer : Component, IEngineComponent
    {
        [SerializeField] internal bool m_Enabled = true;
        [SerializeField] internal Material[] m_Materials = new Material[0];
        [SerializeField] internal int m_SortingOrder;
        [SerializeField] internal bool m_ReceiveShadows = true;
        [SerializeField] internal Rendering.ShadowCastingMode m_ShadowCastingMode = Rendering.ShadowCastingMode.On;
        internal bool instanced;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
        public bool receiveShadows { get { return m_ReceiveShadows; } set { m_ReceiveShadows = value; } }
        public Rendering.ShadowCastingMode shadowCastingMode { get { return m_ShadowCastingMode; } set { m_ShadowCastingMode = value; } }

        public bool isVisible
        {
            get { return m_Enabled && gameObject.activeInHierarchy; }
        }

        /// <summary>
        /// The first use gives this renderer its own copies, as Unity does.
        /// </summary>
        public Material material
        {
            get
            {
                var ms = materials;
                return ms.Length == 0 ? null : ms[0];
            }
            set { materials = new[] { value }; }
        }

        public Material[] materials
        {
            get
            {
                if (!instanced)
                {
                    if (m_Materials.Length == 0)
                    {
                        m_Materials = new[] { new Material(Shader.Find("Standard")) };
                    }
                    m_Materials = m_Materials.Select(m => m == null ? null : new Material(m) { m_Name = m.name + " (Instance)" }).ToArray();
                    instanced = true;
                }
                return m_Materials;
            }
            set
            {
                m_Materials = value;
                instanced = true;
            }
        }

        public Material sharedMaterial
        {
            get { return m_Materials.Length == 0 ? null : m_Materials[0]; }
            set
            {
                m_Materials = new[] { value };
                instanced = false;
            }
        }

        public Material[] sharedMaterials
        {
            get { return m_Materials; }
            set
            {
                m_Materials = value;
                instanced = false;
            }
        }

        public virtual Bounds bounds
        {
            get
            {
                var mf = GetComponent<MeshFilter>();
                Mesh m = mf != null ? mf.sharedMesh : null;
                Bounds local = m != null ? m.bounds : new Bounds(Vector3.zero, Vector3.one);
                return Physics.WorldBounds(transform, local);
            }
        }

        void IEngineComponent.OnAwake() { }
        void IEngineComponent.OnEnabled() { }
        void IEngineComponent.OnDisabled() { }
        void IEngineComponent.OnStart() { }
        void IEngineComponent.OnDestroyed() { }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        [SerializeField] internal Mesh m_SharedMesh;
        [SerializeField] internal Transform[] m_Bones = new Transform[0];

        public Mesh sharedMesh
        {
            get { return m_SharedMesh; }
            set { m_SharedMesh = value; }
        }

        public Transform[] bones
        {
            get { return m_Bones; }
            set { m_Bones = value; }
        }

        public override Bounds bounds
        {
            get { return Physics.WorldBounds(transform, m_SharedMesh != null ? m_SharedMesh.bounds : new Bounds(Vector3.zero, Vector3.one)); }
        }

        public void BakeMesh(Mesh mesh)
        {
            if (m_SharedMesh != null)
            {
                mesh.vertices = m_SharedMesh.vertices;
                mesh.triangles = m_SharedMesh.triangles;
            }
        }
    }

    public class LineRenderer : Renderer
    {
        [SerializeField] internal Vector3[] m_Positions = new Vector3[0];

        public int positionCount
        {
            get { return m_Positions.Length; }
            set { Array.Resize(ref m_Positions, value); }
        }

        public void SetPosition(int index, Vector3 position)
        {
            m_Positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            return m_Positions[index];
        }
    }

    public static class RenderSettings
    {
        public static bool fog { get; set; }
        public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
        public static Color fogColor { get; set; } = Color.gray;
        public static float fogDensity { get; set; } = 0.01f;
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; } = 300f;
        public static Color ambientLight { get; set; } = Color.gray;
        public static Material skybox { get; set; }
    }

    public static class QualitySettings
    {
        public static int pixelLightCount { get; set; } = 1;
        public static int masterTextureLimit { get; set; }
        public static BlendWeights blendWeights { get; set; } = BlendWeights.TwoBones;
        public static int antiAliasing { get; set; }
        public static int vSyncCount { get; set; }
        public static ShadowQuality shadows { get; set; } = ShadowQuality.All;

        public static int GetQualityLevel()
        {
            return level;
        }

        static int level = 2;

        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true)
        {
            level = index;
        }
    }

    public enum ShadowQuality { Disable = 0, HardOnly = 1, All = 2 }

    /// <summary>
    /// Immediate-mode drawing: the lines of the current frame are kept so they can be reported.
    /// </summary>
    public static class GL
    {
        public const int LINES = 1;
        public const int TRIANGLES = 4;
        public const int QUADS = 7;

        static readonly List<Vector3> current = new List<Vector3>();
        static int mode;

        /// <summary>
        /// The vertices of the last primitive drawn between Begin and End.
        /// </summary>
        public static Vector3[] LastVertices { get; private set; } = new Vector3[0];

        internal static void NewFrame()
        {
            LastVertices = new Vector3[0];
        }

        public static void PushMatrix() { }
        public static void PopMatrix() { }
        public static void LoadOrtho() { }
        public static void MultMatrix(Matrix4x4 m) { }

        public static void Begin(int m)
        {
            mode = m;
            current.Clear();
        }

        public static void Color(Color c)
        {
        }

        public static void Vertex(Vector3 v)
        {
            current.Add(v);
        }

        public static void Vertex3(float x, float y, float z)
        {
            current.Add(new Vector3(x, y, z));
        }

        public static void End()
        {
            LastVertices = current.ToArray();
        }
    }

    /// <summary>
    /// Editor drawing; nothing is drawn.
    /// </summary>
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off = 0, On = 1, TwoSided = 2, ShadowsOnly = 3 }
}
