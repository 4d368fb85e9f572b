// Stand-in for UnityEngine.RenderTexture (engine host): a render target whose pixels only a
// camera's clear ever writes.
namespace UnityEngine
{
    public class RenderTexture : Texture
    {
        public static RenderTexture active;

        Color32[] m_Pixels;
        /// <summary>
        /// This value is only stored; Unity allocates a depth buffer with this many bits, while
        /// this stub has none.
        /// </summary>
        public int depth;

        public RenderTexture(int width, int height, int depth)
        {
            m_Width = width;
            m_Height = height;
            this.depth = depth;
        }

        internal Color32[] Pixels => m_Pixels ?? (m_Pixels = new Color32[m_Width * m_Height]);

        public bool Create() { return Pixels != null; }
        public bool IsCreated() { return m_Pixels != null; }
        public void Release() { m_Pixels = null; }

        internal void Fill(Color color)
        {
            var p = Pixels;
            Color32 c = color;
            for (int i = 0; i < p.Length; i++) p[i] = c;
        }
    }
}
