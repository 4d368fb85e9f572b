// Stand-in for UnityEngine.Events.UnityEventBase (engine host): runtime listeners, called in order
// over a snapshot; a listener that throws is logged and the others still run.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public abstract class UnityEventBase
    {
        readonly List<Delegate> m_Calls = new List<Delegate>();

        protected void AddCall(Delegate call) { m_Calls.Add(call); }

        protected void InvokeCalls(Action<Delegate> invoke)
        {
            foreach (Delegate call in m_Calls.ToArray())
            {
                try { invoke(call); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }
}
