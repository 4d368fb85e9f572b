// Stand-in for UnityEngine.TextAsset (engine host): text content as a string and UTF-8 bytes.
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly string m_Text;

        public TextAsset() : this("") { }
        public TextAsset(string text) { m_Text = text ?? ""; }

        public string text => m_Text;
        public byte[] bytes => Encoding.UTF8.GetBytes(m_Text);
        public override string ToString() { return m_Text; }
    }
}
