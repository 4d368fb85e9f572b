/*
 * Fills three texture slots (front, left, right) and hands each new texture to the caller's
 * callback. Gallery and camera picks arrive as file paths from DevicePictures and are decoded by
 * LoadFromFile. The LoadFromTexture methods copy textures that are already loaded. Every source
 * ends in Select, which stores the texture before calling back. Only slot 0 is read by
 * GetSelectedTexture and turned by the rotate methods, which also show the result on the given
 * RawImage.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Picks pictures from the gallery or the camera and keeps the selected texture of each slot
/// (0 front, 1 left, 2 right). A cancelled pick calls nothing back.
/// </summary>
public class PhotoSelector : MonoSingleton<PhotoSelector>
{
    private Texture2D[] m_selectedTextures = new Texture2D[3];

    /// <summary>
    /// ext, when given, is the only file type accepted (e.g. "jpg").
    /// </summary>
    public void OpenGallery(Action<Texture2D> cb, int index = 0, string ext = null)
    {
        DevicePictures.PickImage((path) =>
        {
            if (string.IsNullOrEmpty(path))
                return;
            // The comparison drops the dot and ignores case: with ext "jpg", photo.JPG passes,
            // while photo.png shows a message and stops.
            if (!string.IsNullOrEmpty(ext) && !string.Equals(Path.GetExtension(path).TrimStart('.'), ext, StringComparison.OrdinalIgnoreCase))
            {
                MessageBoxUI.Create("请选择" + ext + "格式的图片");
                return;
            }
            LoadFromFile(path, index, cb);
        });
    }

    public void OpenCamera(Action<Texture2D> cb)
    {
        DevicePictures.TakePicture((path) =>
        {
            if (string.IsNullOrEmpty(path))
                return;
            // Camera shots always fill slot 0.
            LoadFromFile(path, 0, cb);
        });
    }

    private void LoadFromFile(string path, int index, Action<Texture2D> cb)
    {
        // The 2 by 2 size is only a start, since LoadImage takes the decoded picture's size; a
        // file it cannot decode ends with a message and no callback.
        Texture2D tex = new Texture2D(2, 2);
        if (!tex.LoadImage(File.ReadAllBytes(path)))
        {
            MessageBoxUI.Create("图片加载失败");
            return;
        }
        Select(tex, index, cb);
    }

    public void LoadFromTexture(Texture tex, Action<Texture2D> cb)
    {
        Select(CopyTexture(tex), 0, cb);
    }

    public void LoadFromTextureLeft(Texture tex, Action<Texture2D> cb)
    {
        Select(CopyTexture(tex), 1, cb);
    }

    public void LoadFromTextureRight(Texture tex, Action<Texture2D> cb)
    {
        Select(CopyTexture(tex), 2, cb);
    }

    private void Select(Texture2D tex, int index, Action<Texture2D> cb)
    {
        if (tex == null)
            return;
        m_selectedTextures[index] = tex;
        if (cb != null)
        {
            cb(tex);
        }
    }

    // A readable copy of the texture's pixels.
    private Texture2D CopyTexture(Texture tex)
    {
        Texture2D src = tex as Texture2D;
        // A texture that is not a Texture2D yields null, which Select ignores, so no callback
        // runs.
        if (src == null)
            return null;
        Texture2D copy = new Texture2D(src.width, src.height, TextureFormat.RGBA32, false);
        copy.SetPixels(src.GetPixels());
        copy.Apply();
        return copy;
    }

    public Texture2D GetSelectedTexture()
    {
        return m_selectedTextures[0];
    }

    public void RotateLeftImage(RawImage image)
    {
        m_selectedTextures[0] = Rotate(m_selectedTextures[0], false);
        image.texture = m_selectedTextures[0];
    }

    public void RotateRightImage(RawImage image)
    {
        m_selectedTextures[0] = Rotate(m_selectedTextures[0], true);
        image.texture = m_selectedTextures[0];
    }

    // Quarter turn; texture rows start at the bottom.
    private Texture2D Rotate(Texture2D src, bool clockwise)
    {
        int w = src.width;
        int h = src.height;
        // Width and height swap: a 360 by 640 source gives a 640 by 360 result.
        Texture2D dst = new Texture2D(h, w, TextureFormat.RGBA32, false);
        for (int x = 0; x < w; x++)
        {
            for (int y = 0; y < h; y++)
            {
                // Clockwise with w 4 and h 2: source (0,0), the bottom left, lands at (0,3), the
                // top left of the 2 by 4 result; the other branch sends it to (1,0), the bottom
                // right.
                if (clockwise)
                    dst.SetPixel(y, w - 1 - x, src.GetPixel(x, y));
                else
                    dst.SetPixel(h - 1 - y, x, src.GetPixel(x, y));
            }
        }
        dst.Apply();
        return dst;
    }
}
