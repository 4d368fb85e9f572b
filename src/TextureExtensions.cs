using UnityEngine;

public static class TextureExtensions
{
    /// <summary>
    /// Reads the render texture back into a new Texture2D of the same size; null gives null.
    /// </summary>
    public static Texture2D ToTexture2D(this RenderTexture rt)
    {
        if (rt == null)
            return null;
        Texture2D tex = new Texture2D(rt.width, rt.height, TextureFormat.RGBA32, false);
        RenderTexture active = RenderTexture.active;
        RenderTexture.active = rt;
        tex.ReadPixels(new Rect(0, 0, rt.width, rt.height), 0, 0);
        tex.Apply();
        RenderTexture.active = active;
        return tex;
    }
}
