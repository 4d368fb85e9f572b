/*
 * Wires a load button and a close button to show or hide an embedded web view. Show activates the
 * web view object, points both its WWebView and WWebViewDemo components at the URL, then reveals
 * the surrounding UI. Hide reverses these steps.
 */
using ICODES.STUDIO.WWebView;
using UnityEngine;
using UnityEngine.UI;

public class WebViewMgr : MonoBehaviour
{
    public Button mLoadButton;
    public Button mCloseButton;
    public GameObject mWebViewUI;

    public GameObject mWebViewObject;
    public GameObject mWWebViewObject;

    // Start is called before the first frame update
    void Start()
    {
        // The buttons do nothing until Start has added these listeners.
        mLoadButton.onClick.AddListener(OnLoadClick);
        mCloseButton.onClick.AddListener(OnCloseClick);
    }

    private void OnCloseClick() {
        Hide();
    }

    public void OnLoadClick() {
        Show("https://www.portal.example/");
    }

    /// <summary>
    /// mWWebViewObject must carry both WWebView and WWebViewDemo components; otherwise GetComponent
    /// returns null.
    /// </summary>
    public void Show(string url) {
        mWWebViewObject.SetActive(true);
        WWebView webView = mWWebViewObject.GetComponent<WWebView>();
        webView.webView(url);
        WWebViewDemo demo = mWWebViewObject.GetComponent<WWebViewDemo>();
        demo.url = url;
        demo.Refresh();
        demo.Show();
        
        mWebViewUI.gameObject.SetActive(true);
    }

    public void Hide() {
        mWWebViewObject.SetActive(false);
        mWWebViewObject.GetComponent<WWebViewDemo>().Hide();
        mWebViewUI.gameObject.SetActive(false);
    }
}
