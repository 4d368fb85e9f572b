// Stand-in for UnityEngine.EventSystems.PointerEventData (engine host): screen positions of a pointer
// event; the host sets them (pressEventCamera null for a screen-space-overlay canvas).
namespace UnityEngine.EventSystems
{
    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public Vector2 position { get; set; }
        public Camera pressEventCamera { get; set; }
    }
}
