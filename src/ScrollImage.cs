using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 图片查看
/// </summary>
public class ScrollImage : MonoBehaviour
{
    public RawImage m_rawImage;
    public Button m_buttonClose;

    private void Start()
    {
        m_buttonClose.onClick.AddListener(OnCloseClick);
    }

    /// <summary>
    /// A null texture (failed download) opens nothing and says so.
    /// </summary>
    public void Show(Texture2D tex)
    {
        if (tex == null)
        {
            MessageBoxUI.Create("图片下载失败");
            return;
        }
        gameObject.SetActive(true);
        m_rawImage.texture = tex;
    }

    private void OnCloseClick()
    {
        gameObject.SetActive(false);
    }
}
