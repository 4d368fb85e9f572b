// Stand-in for UnityEngine.EventSystems.BaseEventData (engine host): the event system of an event.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        protected readonly EventSystem m_EventSystem;

        public BaseEventData(EventSystem eventSystem) { m_EventSystem = eventSystem; }
    }
}
