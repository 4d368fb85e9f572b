// Stand-in for UnityEngine.Texture2D (engine host): 8-bit RGBA pixels kept on the CPU, row 0 at
// the bottom as in Unity.
using System;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture2D : Texture
    {
        internal Color32[] m_Pixels;

        public TextureFormat format { get; internal set; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        /// <summary>
        /// mipChain is ignored and only one level of pixels exists, whereas Unity allocates a full
        /// mip chain when it is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            format = textureFormat;
            Reinitialize(width, height);
        }

        public bool Reinitialize(int width, int height)
        {
            m_Width = width;
            m_Height = height;
            m_Pixels = new Color32[width * height];
            return true;
        }

        // Coordinates outside the texture repeat or clamp by wrapMode.
        int Index(int x, int y)
        {
            if (wrapMode == TextureWrapMode.Clamp) { x = Mathf.Clamp(x, 0, m_Width - 1); y = Mathf.Clamp(y, 0, m_Height - 1); }
            else { x = ((x % m_Width) + m_Width) % m_Width; y = ((y % m_Height) + m_Height) % m_Height; }
            return y * m_Width + x;
        }

        Color32 Store(Color32 c) { if (format == TextureFormat.RGB24) c.a = 255; return c; }

        public Color GetPixel(int x, int y) { return m_Pixels[Index(x, y)]; }
        public void SetPixel(int x, int y, Color color) { m_Pixels[Index(x, y)] = Store(color); }

        public Color[] GetPixels() { return Array.ConvertAll(m_Pixels, c => (Color)c); }
        public Color32[] GetPixels32() { return (Color32[])m_Pixels.Clone(); }

        public void SetPixels(Color[] colors)
        {
            CheckSize(colors.Length);
            for (int i = 0; i < m_Pixels.Length; i++) m_Pixels[i] = Store(colors[i]);
        }

        public void SetPixels32(Color32[] colors)
        {
            CheckSize(colors.Length);
            for (int i = 0; i < m_Pixels.Length; i++) m_Pixels[i] = Store(colors[i]);
        }

        void CheckSize(int n)
        {
            if (n < m_Pixels.Length) throw new ArgumentException("Array size must be at least width*height");
        }

        // Reads from RenderTexture.active; with none, from the screen, which this host never draws.
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            // recalculateMipMaps is ignored, as no mip levels exist; Unity rebuilds them after the
            // read when it is true.
            var rt = RenderTexture.active;
            int sx = (int)source.x, sy = (int)source.y;
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                {
                    int tx = destX + x, ty = destY + y, fx = sx + x, fy = sy + y;
                    if (tx < 0 || ty < 0 || tx >= m_Width || ty >= m_Height) continue;
                    bool inside = rt != null && fx >= 0 && fy >= 0 && fx < rt.width && fy < rt.height;
                    m_Pixels[ty * m_Width + tx] = Store(inside ? rt.Pixels[fy * rt.width + fx] : new Color32(0, 0, 0, 255));
                }
        }

        // Pixels already live where reads see them; there is no GPU copy to upload.
        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }

        protected internal override Object CloneAsset()
        {
            var t = (Texture2D)MemberwiseClone();
            t.m_Pixels = (Color32[])m_Pixels.Clone();
            return t;
        }
    }
}
