// Stand-in for UnityEngine.Events.UnityEvent (engine host): a zero-argument event.
namespace UnityEngine.Events
{
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddCall(call); }

        public void Invoke() { InvokeCalls(c => ((UnityAction)c)()); }
    }
}
