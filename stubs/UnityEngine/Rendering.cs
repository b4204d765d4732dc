// Stand-in for UnityEngine (Material, renderers, ParticleSystem, Light): written from the game's calls, not Unity's code.
namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = Color.white;

        public Material() { }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
        }
    }

    // Nothing is drawn: a renderer only holds its materials.
    public class Renderer : Component
    {
        [SerializeField] private Material[] m_Materials = new Material[1];
        private bool instanced;

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set
            {
                // A new array each time: a clone made by Instantiate may share the old one.
                Material[] materials = m_Materials.Length == 0 ? new Material[1] : (Material[])m_Materials.Clone();
                materials[0] = value;
                m_Materials = materials;
            }
        }

        // Like Unity, the first use of material(s) gives this renderer its own copies of the shared ones.
        public Material material
        {
            get { Instance(); return sharedMaterial; }
            set { Instance(); sharedMaterial = value; }
        }

        private void Instance()
        {
            if (instanced) return;
            Material[] copies = new Material[m_Materials.Length];
            for (int i = 0; i < copies.Length; i++)
            {
                Material source = m_Materials[i];
                copies[i] = source == null ? new Material() : new Material(source);
                copies[i].name = (source == null ? "Default-Material" : source.name) + " (Instance)";
            }
            m_Materials = copies;
            instanced = true;
        }
    }

    public class MeshRenderer : Renderer { }

    public class TrailRenderer : Renderer
    {
        public Color startColor = Color.white;
        public Color endColor = Color.white;
    }

    /// <summary>
    /// This ParticleSystem has no members and simulates nothing; Unity's emits and updates
    /// particles.
    /// </summary>
    public class ParticleSystem : Component { }

    public enum LightType
    {
        Directional = 1,
        Point = 2
    }

    public class Light : Behaviour
    {
        public LightType type = LightType.Point;
        public float intensity = 1f;
    }
}
