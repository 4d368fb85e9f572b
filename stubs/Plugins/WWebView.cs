// Stand-in for the ICODES.STUDIO.WWebView plug-in: a plain browser stand-in that keeps the address it is given.
using UnityEngine;

namespace ICODES.STUDIO.WWebView
{
    public class WWebView : MonoBehaviour
    {
        public string Url;

        public void webView(string url)
        {
            Url = url;
            Debug.Log("[WebView] load " + url);
        }
    }
}
