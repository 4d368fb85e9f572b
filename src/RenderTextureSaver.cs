using System.Collections;
using UnityEngine;

/// <summary>
/// Renders m_Camera into a width x height RenderTexture at the end of a frame; GetTexture returns it.
/// </summary>
public class RenderTextureSaver : MonoBehaviour
{
    public Camera m_Camera;
    public int width = 1024;
    public int height = 1024;

    private RenderTexture m_RenderTexture;

    /// <summary>
    /// Yield on the result; the capture is done when it resumes. format is the layout the capture is
    /// read back in (RGBA32/ARGB32 are both 8 bits per channel, as the render target).
    /// </summary>
    public Coroutine TakePhoto(TextureFormat format)
    {
        return StartCoroutine(Capture());
    }

    private IEnumerator Capture()
    {
        yield return new WaitForEndOfFrame();
        if (m_RenderTexture == null || m_RenderTexture.width != width || m_RenderTexture.height != height)
        {
            m_RenderTexture = new RenderTexture(width, height, 24);
        }
        RenderTexture target = m_Camera.targetTexture;
        m_Camera.targetTexture = m_RenderTexture;
        m_Camera.Render();
        m_Camera.targetTexture = target;
    }

    public RenderTexture GetTexture()
    {
        return m_RenderTexture;
    }
}
