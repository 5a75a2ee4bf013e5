// Stand-in for UnityEngine.RenderTexture (Unity engine API); a size and a created flag, nothing is rendered.
namespace UnityEngine
{
    public class RenderTexture : Texture
    {
        bool m_Created;

        public RenderTexture(int width, int height, int depth)
        {
            m_Width = width;
            m_Height = height;
            this.depth = depth;
        }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth)
        {
            this.format = format;
        }

        public static RenderTexture active { get; set; }

        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }

        /// <summary>
        /// This is always false in this stub, whereas Unity gives true once Create() or first use
        /// has made the texture.
        /// </summary>
        public bool IsCreated() { return m_Created; }
    }

    public enum RenderTextureFormat
    {
        ARGB32 = 0,
        Depth = 1,
        ARGBHalf = 2,
        Default = 7
    }
}
