/*
 * The close button is hooked in Start, so m_buttonClose must be set before the panel first wakes;
 * a click only hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 网络错误提示面板，按钮关闭
/// </summary>
public class NetworkErrorUI : MonoBehaviour
{
    public Button m_buttonClose;

    private void Start()
    {
        m_buttonClose.onClick.AddListener(OnCloseClick);
    }

    private void OnCloseClick()
    {
        gameObject.SetActive(false);
    }
}
