// Stand-in for the Unity engine (UnityEngine): what draws - Camera (real projection math),
// renderers, materials, meshes, text, lights, legacy particles, GUILayout and Gizmos. They keep
// their state and draw nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Looks along its transform's forward; orthographic (orthographicSize = half the view height) or perspective.</summary>
    public class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5f, fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f, depth;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        /// <summary>The viewport part of the screen, 0..1.</summary>
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        float? aspectSet;

        /// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject g in Engine.objects)
                    if (g.tag == "MainCamera")
                        foreach (Component c in g.components)
                            if (c is Camera && ((Camera)c).onEnabled && !c.destroyed) return (Camera)c;
                return null;
            }
        }

        public Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); } }
        public int pixelWidth { get { return (int)pixelRect.width; } }
        public int pixelHeight { get { return (int)pixelRect.height; } }
        public float aspect { get { Rect r = pixelRect; return aspectSet ?? (r.height > 0f ? r.width / r.height : 1f); } set { aspectSet = value; } }
        public void ResetAspect() { aspectSet = null; }

        float HalfHeight(float z) { return orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z; }

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float h = HalfHeight(l.z);
            if (h == 0f) return new Vector3(0.5f, 0.5f, l.z);
            return new Vector3(0.5f + l.x / (2f * h * aspect), 0.5f + l.y / (2f * h), l.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            float h = HalfHeight(v.z);
            Vector3 l = new Vector3((v.x - 0.5f) * 2f * h * aspect, (v.y - 0.5f) * 2f * h, v.z);
            return transform.position + transform.rotation * l;
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 v = WorldToViewportPoint(p);
            Rect r = pixelRect;
            return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            Rect r = pixelRect;
            return ViewportToWorldPoint(new Vector3((s.x - r.x) / r.width, (s.y - r.y) / r.height, s.z));
        }
        public Vector3 ScreenToViewportPoint(Vector3 s) { Rect r = pixelRect; return new Vector3((s.x - r.x) / r.width, (s.y - r.y) / r.height, s.z); }
        public Vector3 ViewportToScreenPoint(Vector3 v) { Rect r = pixelRect; return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z); }
        /// <summary>From the near plane: along forward when orthographic, away from the camera otherwise.</summary>
        public Ray ScreenPointToRay(Vector3 s)
        {
            s.z = nearClipPlane;
            Vector3 origin = ScreenToWorldPoint(s);
            return new Ray(origin, orthographic ? transform.forward : origin - transform.position);
        }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        /// <summary>A shader object with that name (the same one for the same name).</summary>
        public static Shader Find(string name)
        {
            Shader s;
            // Any name gives a shader here, and an unknown name gets a new one. Unity's
            // Shader.Find returns null when no shader has that name.
            if (!shaders.TryGetValue(name, out s)) shaders[name] = s = new Shader { name = name };
            return s;
        }
    }

    /// <summary>
    /// Named colours. A material of a "Particles/..." shader starts with _TintColor (0.5, 0.5, 0.5, 0.5),
    /// any other with _Color white; SetColor adds or changes one.
    /// </summary>
    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Shader shader;

        public Material(Shader shader)
        {
            this.shader = shader;
            if (shader != null && shader.name.StartsWith("Particles/")) colors["_TintColor"] = new Color(0.5f, 0.5f, 0.5f, 0.5f);
            else colors["_Color"] = Color.white;
        }
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            foreach (KeyValuePair<string, Color> kv in source.colors) colors[kv.Key] = kv.Value;
        }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Color GetColor(string propertyName) { Color c; return colors.TryGetValue(propertyName, out c) ? c : new Color(0f, 0f, 0f, 0f); }
        public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }
        /// <summary>
        /// Only colour names stored in this material count. Unity answers from the properties the
        /// shader declares, so a texture or float property Unity would report gives false here.
        /// </summary>
        public bool HasProperty(string propertyName) { return colors.ContainsKey(propertyName); }
        internal override Object CloneObject() { return new Material(this) { name = name + "(Clone)" }; }
    }

    /// <summary>
    /// renderer.material gives this renderer's own copy of its material, made the first time (an
    /// "(Instance)"); with no material at all, a new default one. sharedMaterial is the one assigned.
    /// </summary>
    public class Renderer : Component
    {
        public bool enabled = true;
        [SerializeField] Material[] m_Materials = new Material[0];
        Material[] owned = new Material[0];

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; }
        }
        public Material[] sharedMaterials { get { return (Material[])m_Materials.Clone(); } set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); } }
        public Material material
        {
            get { if (m_Materials.Length == 0) m_Materials = new Material[1]; return Own(0); }
            set { sharedMaterial = value; }
        }
        public Material[] materials
        {
            get { Material[] r = new Material[m_Materials.Length]; for (int i = 0; i < r.Length; i++) r[i] = Own(i); return r; }
            set { sharedMaterials = value; }
        }
        Material Own(int i)
        {
            if (owned.Length < m_Materials.Length) Array.Resize(ref owned, m_Materials.Length);
            Material m = m_Materials[i];
            if (m != null && ReferenceEquals(m, owned[i])) return m;
            m = m == null ? new Material(Shader.Find("Diffuse")) { name = "Default-Material (Instance)" } : new Material(m) { name = m.name + " (Instance)" };
            return m_Materials[i] = owned[i] = m;
        }
    }

    public class MeshRenderer : Renderer { }

    /// <summary>Keeps its points, widths and colours.</summary>
    public class LineRenderer : Renderer
    {
        public bool useWorldSpace = true;
        public float startWidth = 1f, endWidth = 1f;
        public Color startColor = Color.white, endColor = Color.white;
        [SerializeField] Vector3[] m_Positions = new Vector3[2];

        public int positionCount { get { return m_Positions.Length; } }
        public void SetVertexCount(int count) { Array.Resize(ref m_Positions, Math.Max(0, count)); }
        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= m_Positions.Length) { Debug.LogError("LineRenderer.SetPosition index out of bounds!"); return; }
            m_Positions[index] = position;
        }
        public Vector3 GetPosition(int index) { return m_Positions[index]; }
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
    }

    public class TrailRenderer : Renderer
    {
        public float time = 5f, startWidth = 1f, endWidth = 1f;
        public bool autodestruct;
    }


    /// <summary>Keeps its text; its MeshRenderer holds the material.</summary>
    [RequireComponent(typeof(MeshRenderer))]
    public class TextMesh : Component
    {
        public string text = "";
        public int fontSize;
        public Color color = Color.white;
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
        float lightIntensity = 1f;
        /// <summary>Never goes below 0, as in Unity.</summary>
        public float intensity { get { return lightIntensity; } set { lightIntensity = Mathf.Max(0f, value); } }
    }

    public class Mesh : Object
    {
        /// <summary>
        /// These are plain arrays handed out directly, so changing an element changes the mesh
        /// without reassigning it. Unity's Mesh properties return copies, and a change takes effect
        /// only when the array is assigned back.
        /// </summary>
        public Vector3[] vertices = new Vector3[0], normals = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        /// <summary>
        /// Assigning triangles here neither checks the indices against vertices nor updates bounds.
        /// Unity does both when triangles are set.
        /// </summary>
        public int[] triangles = new int[0];
        public Color[] colors = new Color[0];
        public Bounds bounds;

        public int vertexCount { get { return vertices.Length; } }
        public void Clear()
        {
            vertices = new Vector3[0]; normals = new Vector3[0]; uv = new Vector2[0]; triangles = new int[0]; colors = new Color[0];
            bounds = new Bounds();
        }
        /// <summary>Each vertex's normal: the normalised sum of its triangles' normals.</summary>
        public void RecalculateNormals()
        {
            Vector3[] n = new Vector3[vertices.Length];
            for (int i = 0; i + 2 < triangles.Length; i += 3)
            {
                int a = triangles[i], b = triangles[i + 1], c = triangles[i + 2];
                Vector3 f = Vector3.Cross(vertices[b] - vertices[a], vertices[c] - vertices[a]);
                n[a] += f; n[b] += f; n[c] += f;
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            normals = n;
        }
        public void RecalculateBounds()
        {
            if (vertices.Length == 0) { bounds = new Bounds(); return; }
            Bounds b = new Bounds(vertices[0], Vector3.zero);
            foreach (Vector3 v in vertices) b.Encapsulate(v);
            bounds = b;
        }
        internal override Object CloneObject()
        {
            Mesh m = (Mesh)base.CloneObject();
            m.vertices = (Vector3[])vertices.Clone(); m.normals = (Vector3[])normals.Clone(); m.uv = (Vector2[])uv.Clone();
            m.triangles = (int[])triangles.Clone(); m.colors = (Color[])colors.Clone();
            return m;
        }
    }

    /// <summary>mesh gives this filter's own copy of its mesh, made the first time (a new mesh if none).</summary>
    public class MeshFilter : Component
    {
        [SerializeField] Mesh m_Mesh;
        Mesh owned;
        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }
        public Mesh mesh
        {
            get
            {
                if (m_Mesh != null && ReferenceEquals(m_Mesh, owned)) return m_Mesh;
                owned = m_Mesh == null ? new Mesh() : (Mesh)m_Mesh.CloneObject();
                if (m_Mesh != null) owned.name = m_Mesh.name + " Instance";
                return m_Mesh = owned;
            }
            set { m_Mesh = value; }
        }
    }

    /// <summary>Legacy particles: Emit() counts particles into particleCount (the mean of min and max emission); nothing moves.</summary>
    public class ParticleEmitter : Component
    {
        public bool enabled = true, emit = true, useWorldSpace;
        public float minSize = 0.1f, maxSize = 0.1f, minEnergy = 3f, maxEnergy = 3f, minEmission = 50f, maxEmission = 50f;
        public Vector3 worldVelocity, localVelocity, rndVelocity;
        /// <summary>
        /// Particles never expire here: the count only drops through ClearParticles. Unity's legacy
        /// particles die as their energy runs out.
        /// </summary>
        int count;

        public int particleCount { get { return count; } }
        public void Emit() { count += Mathf.RoundToInt((minEmission + maxEmission) * 0.5f); }
        public void Emit(int n) { count += Math.Max(0, n); }
        public void ClearParticles() { count = 0; }
    }

    public class ParticleAnimator : Component
    {
        public bool autodestruct, doesAnimateColor = true;
        public Vector3 force, rndForce, worldRotationAxis, localRotationAxis;
        public float sizeGrow, damping = 1f;
    }

    public class ParticleRenderer : Renderer { }

    /// <summary>Immediate-mode GUI: draws nothing.</summary>
    public static class GUILayout
    {
        public static void Label(string text) { }
        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
    }

    /// <summary>Editor gizmos: draw nothing.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }
}
