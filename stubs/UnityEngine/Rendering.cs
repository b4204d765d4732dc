// Stand-in for UnityEngine (Shader, Material, renderers, ParticleSystem, Light, RenderSettings): written from the game's calls, not Unity's code.
namespace UnityEngine
{
    public class Shader : Object
    {
        public static Shader Find(string name)
        {
            Shader shader = new Shader();
            shader.name = name;
            return shader;
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        public Shader shader;

        public Material() { }

        public Material(Shader shader)
        {
            this.shader = shader;
            name = string.Empty;
        }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            mainTexture = source.mainTexture;
            shader = source.shader;
        }
    }

    // Nothing is drawn: a renderer only holds its materials.
    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private Material[] m_Materials = new Material[1];
        private bool instanced;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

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

        public Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set { m_Materials = (Material[])value.Clone(); instanced = false; }
        }

        // Like Unity, the first use of material(s) gives this renderer its own copies of the shared ones.
        public Material material
        {
            get { Instance(); return sharedMaterial; }
            set { Instance(); sharedMaterial = value; }
        }

        public Material[] materials
        {
            get { Instance(); return (Material[])m_Materials.Clone(); }
            set { m_Materials = (Material[])value.Clone(); instanced = true; }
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

    public class SkinnedMeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
        public bool flipY;
    }

    public class TrailRenderer : Renderer
    {
        public Color startColor = Color.white;
        public Color endColor = Color.white;
        public float startWidth = 1f;
        public float endWidth = 1f;
        public float time = 5f;
        public bool emitting = true;

        public void Clear() { }
    }

    public class ParticleSystem : Component
    {
        private bool playing;
        private bool paused;

        public bool isPlaying { get { return playing; } }
        public bool isPaused { get { return paused; } }
        public bool isStopped { get { return !playing && !paused; } }

        public void Play() { Play(true); }
        public void Play(bool withChildren) { playing = true; paused = false; }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { playing = false; paused = false; }
        public void Pause() { Pause(true); }
        public void Pause(bool withChildren) { if (playing) { playing = false; paused = true; } }
        public void Clear() { }
        public void Clear(bool withChildren) { }
    }

    public enum LightType
    {
        Spot = 0,
        Directional = 1,
        Point = 2,
        Area = 3
    }

    public class Light : Behaviour
    {
        public LightType type = LightType.Point;
        public Color color = Color.white;
        public float intensity = 1f;
        public float range = 10f;
    }

    public static class RenderSettings
    {
        public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
        public static bool fog;
        public static Color fogColor = Color.gray;
        public static Material skybox;
    }
}
