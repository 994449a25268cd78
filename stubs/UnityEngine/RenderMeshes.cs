// Stand-in for Unity's rendering data and components: Renderer, MeshRenderer, TrailRenderer, MeshFilter,
// Mesh, Material, Shader, Sprite. They keep the data the scripts read and write (materials with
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

        public Material sharedMaterial
        {
            get { return shared.Length > 0 ? shared[0] : null; }
            set { if (shared.Length == 0) shared = new Material[1]; else shared = (Material[])shared.Clone(); shared[0] = value; }
        }

        public Material material
        {
            get { return shared.Length > 0 ? Own(0) : null; }
            set { sharedMaterial = value; }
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
    }

    public class MeshRenderer : Renderer { }

    public class TrailRenderer : Renderer { }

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
        public Bounds bounds;

        public Mesh() { name = ""; }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        public static Shader Find(string name)
        {
            // An unknown name creates and caches a new shader in this stub, unlike Unity, whose
            // Shader.Find returns null when no shader has that name.
            if (!shaders.TryGetValue(name, out Shader s)) shaders[name] = s = new Shader { name = name };
            return s;
        }
    }

    /// <summary>A material with its named properties (colors and texture offsets).</summary>
    public class Material : Object
    {
        internal Renderer owner;
        Dictionary<string, Color> colors = new Dictionary<string, Color>();
        Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

        public Shader shader;

        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            if (source == null) throw new ArgumentNullException(nameof(source));
            name = source.name;
            shader = source.shader;
            colors = new Dictionary<string, Color>(source.colors);
            offsets = new Dictionary<string, Vector2>(source.offsets);
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }

        public void SetColor(string name, Color value) { colors[name] = value; }
        public Color GetColor(string name) { return colors.TryGetValue(name, out Color c) ? c : Color.white; }
        public void SetTextureOffset(string name, Vector2 value) { offsets[name] = value; }
        public Vector2 GetTextureOffset(string name) { return offsets.TryGetValue(name, out Vector2 v) ? v : Vector2.zero; }
    }

    public class Sprite : Object { }
}
