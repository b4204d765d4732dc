// Stand-in for UnityEngine (Texture, Texture2D, Sprite): written from the game's calls, not Unity's code.
namespace UnityEngine
{
    /// <summary>
    /// Texture types that record only width and height, ignoring the format and mip flag;
    /// Sprite.Create keeps none of its arguments, unlike Unity's sprites, which hold their texture,
    /// rect and pivot.
    /// </summary>
    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1
    }

    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1
    }

    public enum TextureFormat
    {
        RGBA32 = 4
    }

    public class Texture : Object
    {
        [SerializeField] protected int m_Width;
        [SerializeField] protected int m_Height;

        public TextureWrapMode wrapMode = TextureWrapMode.Repeat;
        public FilterMode filterMode = FilterMode.Bilinear;

        public int width { get { return m_Width; } }
        public int height { get { return m_Height; } }
    }

    // Nothing is drawn; pixels are not kept (nothing reads them).
    public class Texture2D : Texture
    {
        public Texture2D() : this(1, 1) { }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            m_Width = width;
            m_Height = height;
        }

        public void SetPixel(int x, int y, Color color) { }

        public void Apply() { }
    }

    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return Create(texture, rect, pivot, 100f);
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            Sprite sprite = new Sprite();
            sprite.name = string.Empty;
            return sprite;
        }
    }
}
