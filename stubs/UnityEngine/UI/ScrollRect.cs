// Stand-in for UnityEngine.UI.ScrollRect (engine host): the scrolled content.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        [SerializeField] RectTransform m_Content;

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
    }
}
