// Stand-in for the ICODES.STUDIO.WWebView plug-in's demo panel: reloads its address into the web view and keeps its visibility.
using UnityEngine;

namespace ICODES.STUDIO.WWebView
{
    public class WWebViewDemo : MonoBehaviour
    {
        public string url;
        public bool Visible;
        public int ReloadCount;

        public void Refresh()
        {
            ReloadCount++;
            WWebView view = GetComponent<WWebView>();
            if (view)
                view.webView(url);
        }

        public void Show()
        {
            Visible = true;
            Debug.Log("[WebView] show " + url);
        }

        public void Hide()
        {
            Visible = false;
            Debug.Log("[WebView] hide " + url);
        }
    }
}
