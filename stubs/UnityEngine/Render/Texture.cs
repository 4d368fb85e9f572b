// Stand-in for UnityEngine.Texture (engine host): size and wrap mode of a texture.
namespace UnityEngine
{
    public enum TextureWrapMode { Repeat = 0, Clamp = 1 }

    public class Texture : Object
    {
        internal int m_Width, m_Height;

        public TextureWrapMode wrapMode = TextureWrapMode.Repeat;
        public int width => m_Width;
        public int height => m_Height;
    }
}
