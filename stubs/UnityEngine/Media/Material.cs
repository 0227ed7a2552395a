// Stand-in for UnityEngine.Material, Renderer, MeshRenderer, SkinnedMeshRenderer (engine): properties by name, per-renderer material instances.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        Dictionary<string, Color> colors = new Dictionary<string, Color>();
        internal Renderer instanceFor; // the renderer this material was instanced for by Renderer.material

        // A blank material (missing asset): it has every property; unset textures read as a blank 2x2 texture, colours as white.
        public Material() { }

        public Material(Material source)
        {
            textures = new Dictionary<string, Texture>(source.textures);
            colors = new Dictionary<string, Color>(source.colors);
            mainTextureOffset = source.mainTextureOffset;
            name = source.name;
        }

        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get; set; }

        public bool HasProperty(string name) { return true; }

        public Texture GetTexture(string name)
        {
            if (!textures.TryGetValue(name, out Texture t))
                textures[name] = t = new Texture2D(2, 2) { name = name };
            return t;
        }

        public void SetTexture(string name, Texture value) { textures[name] = value; }

        public Color GetColor(string name)
        {
            return colors.TryGetValue(name, out Color c) ? c : new Color(1f, 1f, 1f, 1f);
        }

        public void SetColor(string name, Color value) { colors[name] = value; }
    }

    public class Renderer : Component
    {
        Material[] shared;
        public bool enabled { get; set; } = true;

        // A renderer without materials stands for missing art: it gets one blank material slot.
        Material[] Shared { get { return shared ?? (shared = new Material[] { new Material() }); } }

        public Material[] sharedMaterials
        {
            get { return (Material[])Shared.Clone(); }
            set { shared = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        // Like the engine: reading material(s) replaces the shared ones by copies owned by this renderer.
        public Material material
        {
            get { return Shared.Length == 0 ? null : Instance(0); }
            set
            {
                Material[] m = (Material[])Shared.Clone();
                if (m.Length == 0) m = new Material[1];
                m[0] = value;
                shared = m;
            }
        }

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < Shared.Length; i++) Instance(i);
                return (Material[])shared.Clone();
            }
            set { sharedMaterials = value; }
        }

        Material Instance(int i)
        {
            Material m = Shared[i];
            if (ReferenceEquals(m, null) || ReferenceEquals(m.instanceFor, this)) return m;
            Material copy = new Material(m) { name = m.name + " (Instance)", instanceFor = this };
            shared[i] = copy;
            return copy;
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }
}
