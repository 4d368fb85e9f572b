// Stand-in for UnityEngine.Events.UnityEvent<T0> (engine host): a one-argument event.
namespace UnityEngine.Events
{
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }

        public void Invoke(T0 arg0) { InvokeCalls(c => ((UnityAction<T0>)c)(arg0)); }
    }
}
