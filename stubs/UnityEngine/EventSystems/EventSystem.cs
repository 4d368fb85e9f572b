// Stand-in for UnityEngine.EventSystems.EventSystem (engine host): only the current one is kept.
namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        void OnEnable() { current = this; }

        void OnDisable() { if (current == this) current = null; }
    }
}
