// Stand-in for UnityEngine.Texture / Texture2D (Unity engine API); keeps its size only, nothing is drawn.

namespace UnityEngine
{
    public class Texture : Object
    {
        internal int m_Width;
        internal int m_Height;

        protected Texture() { }

        public virtual int width { get { return m_Width; } set { m_Width = value; } }
        public virtual int height { get { return m_Height; } set { m_Height = value; } }
    }

    public class Texture2D : Texture
    {
        static Texture2D s_White;

        /// <summary>A 4x4 white texture, like Unity's built-in one.</summary>
        public static Texture2D whiteTexture
        {
            get
            {
                if (s_White == null) { s_White = new Texture2D(4, 4); s_White.name = "UnityWhite"; }
                return s_White;
            }
        }

        public Texture2D(int width, int height)
        {
            m_Width = width;
            m_Height = height;
        }
    }
}
