// Stand-in for UnityEngine.ImageConversion (engine host): PNG/JPEG decoding through StbImageSharp
// and encoding through StbImageWriteSharp, rows flipped so that y = 0 is the bottom.
using System;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    public static class ImageConversion
    {
        // JPEG loads as RGB24 and PNG as ARGB32; the texture takes the image's size.
        public static bool LoadImage(this Texture2D tex, byte[] data, bool markNonReadable = false)
        {
            // markNonReadable is ignored, so the pixels stay readable; Unity drops the texture's
            // CPU-side copy when it is true.
            ImageResult img;
            try { img = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
            catch (Exception) { return false; }
            if (img == null || img.Data == null) return false;
            tex.format = data.Length > 1 && data[0] == 0xFF && data[1] == 0xD8 ? TextureFormat.RGB24 : TextureFormat.ARGB32;
            tex.Reinitialize(img.Width, img.Height);
            for (int y = 0; y < img.Height; y++)
                for (int x = 0; x < img.Width; x++)
                {
                    int s = ((img.Height - 1 - y) * img.Width + x) * 4;
                    tex.m_Pixels[y * img.Width + x] = new Color32(img.Data[s], img.Data[s + 1], img.Data[s + 2], img.Data[s + 3]);
                }
            return true;
        }

        public static byte[] EncodeToPNG(this Texture2D tex)
        {
            bool alpha = tex.format != TextureFormat.RGB24;
            var stream = new MemoryStream();
            new ImageWriter().WritePng(Bytes(tex, alpha), tex.width, tex.height,
                alpha ? StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha : StbImageWriteSharp.ColorComponents.RedGreenBlue, stream);
            return stream.ToArray();
        }

        public static byte[] EncodeToJPG(this Texture2D tex, int quality = 75)
        {
            var stream = new MemoryStream();
            new ImageWriter().WriteJpg(Bytes(tex, false), tex.width, tex.height, StbImageWriteSharp.ColorComponents.RedGreenBlue, stream, Mathf.Clamp(quality, 1, 100));
            return stream.ToArray();
        }

        static byte[] Bytes(Texture2D tex, bool alpha)
        {
            int w = tex.width, h = tex.height, n = alpha ? 4 : 3;
            var b = new byte[w * h * n];
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    var c = tex.m_Pixels[(h - 1 - y) * w + x];
                    int d = (y * w + x) * n;
                    b[d] = c.r; b[d + 1] = c.g; b[d + 2] = c.b;
                    if (alpha) b[d + 3] = c.a;
                }
            return b;
        }
    }
}
