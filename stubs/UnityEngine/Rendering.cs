// Stand-in of the Unity engine: cameras, lights, renderers, materials, shaders, textures, meshes,
// render and quality settings, GL and Gizmos. No pixels are drawn: materials keep the properties set
// on them and the `screen` command reports what is shown.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum FogMode { Linear = 1, ExponentialSquared = 3 }

    public enum BlendWeights { OneBone = 1, TwoBones = 2, FourBones = 4 }

    public class Camera : Behaviour
    {
        [SerializeField] internal bool m_Orthographic;
        [SerializeField] internal float m_OrthographicSize = 5f;
        [SerializeField] internal float m_FieldOfView = 60f;
        [SerializeField] internal float m_Depth;
        [SerializeField] internal float m_NearClipPlane = 0.3f;
        [SerializeField] internal float m_FarClipPlane = 1000f;
        [SerializeField] internal Color m_BackgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);

        public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
        public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }
        public float depth { get { return m_Depth; } set { m_Depth = value; } }
        public float nearClipPlane { get { return m_NearClipPlane; } set { m_NearClipPlane = value; } }
        public float farClipPlane { get { return m_FarClipPlane; } set { m_FarClipPlane = value; } }
        public Color backgroundColor { get { return m_BackgroundColor; } set { m_BackgroundColor = value; } }

        public float aspect
        {
            get { return (float)Screen.width / Screen.height; }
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

        public static Camera[] allCameras
        {
            get { return Object.FindObjectsOfType<Camera>().Where(c => c.isActiveAndEnabled).ToArray(); }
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

        public Vector3 ScreenToViewportPoint(Vector3 s)
        {
            return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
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
    }

    public class Light : Behaviour
    {
        [SerializeField] internal float m_ShadowStrength = 1f;

        public float shadowStrength { get { return m_ShadowStrength; } set { m_ShadowStrength = value; } }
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

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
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

        public void SetColor(string name, Color value) { properties[name] = value; }
        public void SetColor(int id, Color value) { SetColor(Shader.IdToName(id), value); }
        public Color GetColor(string name) { return Get(name, name == "_Color" ? Color.white : Color.clear); }
        public void SetFloat(string name, float value) { properties[name] = value; }
        public float GetFloat(string name) { return Get(name, 0f); }
        public void SetTextureOffset(string name, Vector2 value) { properties[name + "_ST_offset"] = value; }
        public Vector2 GetTextureOffset(string name) { return Get(name + "_ST_offset", Vector2.zero); }
        public void SetTextureScale(string name, Vector2 value) { properties[name + "_ST_scale"] = value; }
        public Vector2 GetTextureScale(string name) { return Get(name + "_ST_scale", Vector2.one); }

        public bool SetPass(int pass)
        {
            return true;
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Mesh : Object
    {
        [SerializeField] internal Vector3[] m_Vertices = new Vector3[0];
        [SerializeField] internal int[] m_Triangles = new int[0];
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
    }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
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
    }

    public class Renderer : Component, IEngineComponent
    {
        [SerializeField] internal bool m_Enabled = true;
        [SerializeField] internal Material[] m_Materials = new Material[0];
        internal bool instanced;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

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

        public override Bounds bounds
        {
            get { return Physics.WorldBounds(transform, m_SharedMesh != null ? m_SharedMesh.bounds : new Bounds(Vector3.zero, Vector3.one)); }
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
    }

    public static class QualitySettings
    {
        public static int pixelLightCount { get; set; } = 1;
        public static int masterTextureLimit { get; set; }
        public static BlendWeights blendWeights { get; set; } = BlendWeights.TwoBones;
    }

    /// <summary>
    /// Immediate-mode drawing: the lines of the current frame are kept so they can be reported.
    /// </summary>
    public static class GL
    {
        public const int LINES = 1;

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
    }
}

namespace UnityEngine.Rendering
{
}
