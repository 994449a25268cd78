// Stand-in for Unity's rendering data and components: Renderer, MeshRenderer, TrailRenderer, MeshFilter,
// Mesh, Material, Shader, Texture, Sprite. They keep the data the scripts read and write (materials with
// their properties, meshes with bounds); nothing is drawn. Like Unity, Renderer.material and MeshFilter.mesh
// hand out this component's own copy on first use.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] shared = new Material[0];
        bool on = true;

        public bool enabled { get { return on; } set { on = value; } }
        public bool isVisible => on && gameObject.activeInHierarchy;
        public int sortingOrder;

        public Material sharedMaterial
        {
            get { return shared.Length > 0 ? shared[0] : null; }
            set { if (shared.Length == 0) shared = new Material[1]; else shared = (Material[])shared.Clone(); shared[0] = value; }
        }
        public Material[] sharedMaterials { get { return (Material[])shared.Clone(); } set { shared = (Material[])(value ?? new Material[0]).Clone(); } }

        public Material material
        {
            get { return shared.Length > 0 ? Own(0) : null; }
            set { sharedMaterial = value; }
        }
        public Material[] materials
        {
            get { for (int i = 0; i < shared.Length; i++) Own(i); return sharedMaterials; }
            set { sharedMaterials = value; }
        }

        Material Own(int i)
        {
            Material m = shared[i];
            if (m != null && m.owner != this)
            {
                shared = (Material[])shared.Clone();
                shared[i] = m = new Material(m) { owner = this };
                m.name = shared[i].name + " (Instance)";
            }
            return m;
        }

        /// <summary>World bounds of the mesh on this object (MeshFilter), else a point at the transform.</summary>
        public Bounds bounds
        {
            get
            {
                MeshFilter f = GetComponent<MeshFilter>();
                Mesh mesh = f != null ? f.sharedMesh : null;
                return mesh != null ? Collider.WorldBox(transform, mesh.bounds) : new Bounds(transform.position, Vector3.zero);
            }
        }
    }

    public class MeshRenderer : Renderer { }

    /// <summary>Keeps the trail's points (added with AddPosition) until they are older than time or cleared.</summary>
    public class TrailRenderer : Renderer
    {
        readonly List<KeyValuePair<Vector3, float>> points = new List<KeyValuePair<Vector3, float>>();
        public float time = 5f;
        public bool emitting = true;
        public float startWidth = 1f, endWidth = 1f;

        public int positionCount { get { points.RemoveAll(p => Time.time - p.Value > time); return points.Count; } }
        public void AddPosition(Vector3 position) { if (emitting) points.Add(new KeyValuePair<Vector3, float>(position, Time.time)); }
        public Vector3 GetPosition(int index) { return points[index].Key; }
        public void Clear() { points.Clear(); }
    }

    public class MeshFilter : Component
    {
        Mesh own;
        public Mesh sharedMesh;
        /// <summary>This filter's own copy of sharedMesh (a new empty mesh when there is none).</summary>
        public Mesh mesh
        {
            get
            {
                if (sharedMesh == null || sharedMesh != own)
                {
                    own = sharedMesh == null ? new Mesh() : Object.Instantiate(sharedMesh);
                    if (sharedMesh != null) own.name = sharedMesh.name + " Instance";
                    sharedMesh = own;
                }
                return own;
            }
            set { sharedMesh = own = value; }
        }
    }

    public class Mesh : Object
    {
        Vector3[] verts = new Vector3[0];
        public int[] triangles = new int[0];
        public Vector3[] normals = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public Color[] colors = new Color[0];
        public Bounds bounds;

        public Mesh() { name = ""; }

        /// <summary>Setting the vertices recomputes the bounds, as in Unity.</summary>
        public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = (Vector3[])(value ?? new Vector3[0]).Clone(); RecalculateBounds(); } }
        public int vertexCount => verts.Length;

        public void Clear() { verts = new Vector3[0]; triangles = new int[0]; normals = new Vector3[0]; uv = new Vector2[0]; colors = new Color[0]; bounds = default(Bounds); }

        public void RecalculateBounds()
        {
            if (verts.Length == 0) { bounds = default(Bounds); return; }
            var b = new Bounds(verts[0], Vector3.zero);
            foreach (Vector3 v in verts) b.Encapsulate(v);
            bounds = b;
        }

        public void RecalculateNormals()
        {
            var n = new Vector3[verts.Length];
            for (int i = 0; i + 2 < triangles.Length; i += 3)
            {
                int a = triangles[i], b = triangles[i + 1], c = triangles[i + 2];
                Vector3 face = Vector3.Cross(verts[b] - verts[a], verts[c] - verts[a]);
                n[a] += face; n[b] += face; n[c] += face;
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            normals = n;
        }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        public static Shader Find(string name)
        {
            if (!shaders.TryGetValue(name, out Shader s)) shaders[name] = s = new Shader { name = name };
            return s;
        }
    }

    /// <summary>A material with its named properties (colors, floats, textures and their offsets/scales).</summary>
    public class Material : Object
    {
        internal Renderer owner;
        Dictionary<string, Color> colors = new Dictionary<string, Color>();
        Dictionary<string, float> floats = new Dictionary<string, float>();
        Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();

        public Shader shader;
        public int renderQueue = 2000;

        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            if (source == null) throw new ArgumentNullException(nameof(source));
            name = source.name;
            shader = source.shader;
            renderQueue = source.renderQueue;
            colors = new Dictionary<string, Color>(source.colors);
            floats = new Dictionary<string, float>(source.floats);
            textures = new Dictionary<string, Texture>(source.textures);
            offsets = new Dictionary<string, Vector2>(source.offsets);
            scales = new Dictionary<string, Vector2>(source.scales);
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
        public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

        public bool HasProperty(string name) { return colors.ContainsKey(name) || floats.ContainsKey(name) || textures.ContainsKey(name); }
        public void SetColor(string name, Color value) { colors[name] = value; }
        public Color GetColor(string name) { return colors.TryGetValue(name, out Color c) ? c : Color.white; }
        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { return floats.TryGetValue(name, out float f) ? f : 0f; }
        public void SetInt(string name, int value) { floats[name] = value; }
        public int GetInt(string name) { return (int)GetFloat(name); }
        public void SetTexture(string name, Texture value) { textures[name] = value; }
        public Texture GetTexture(string name) { return textures.TryGetValue(name, out Texture t) ? t : null; }
        public void SetTextureOffset(string name, Vector2 value) { offsets[name] = value; }
        public Vector2 GetTextureOffset(string name) { return offsets.TryGetValue(name, out Vector2 v) ? v : Vector2.zero; }
        public void SetTextureScale(string name, Vector2 value) { scales[name] = value; }
        public Vector2 GetTextureScale(string name) { return scales.TryGetValue(name, out Vector2 v) ? v : Vector2.one; }
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / 100f, rect.height / 100f, 0f));

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture != null ? texture.name : "" };
        }
    }
}
