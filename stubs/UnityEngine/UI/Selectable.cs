// Stand-in for UnityEngine.UI.Selectable (engine host): interactable flag and pressed state.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField] bool m_Interactable = true;
        bool m_PointerDown;

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

        /// <summary>
        /// Only the flag counts; Unity also requires parent CanvasGroups to allow interaction.
        /// </summary>
        public virtual bool IsInteractable() { return m_Interactable; }

        protected bool IsPressed() { return IsActive() && IsInteractable() && m_PointerDown; }

        public virtual void OnPointerDown(PointerEventData eventData) { m_PointerDown = true; }

        public virtual void OnPointerUp(PointerEventData eventData) { m_PointerDown = false; }
    }
}
