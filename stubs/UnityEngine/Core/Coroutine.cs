// Stand-in for UnityEngine.Coroutine (engine host): an iterator stack stepped by the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Routine;
        readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Wait;
        internal float m_ResumeTime;
        internal int m_WaitFrame;
        internal bool m_Finished;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Routine = routine;
            m_Stack.Push(routine);
        }

        /// <summary>Runs the routine until its next yield (or its end).</summary>
        internal void Step()
        {
            while (!m_Finished)
            {
                IEnumerator top = m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); m_Finished = true; return; }
                if (!moved)
                {
                    m_Stack.Pop();
                    if (m_Stack.Count == 0) m_Finished = true;
                    continue;
                }
                object value = top.Current;
                if (value is IEnumerator nested && !(value is CustomYieldInstruction))
                {
                    m_Stack.Push(nested);
                    continue;
                }
                m_Wait = value;
                m_WaitFrame = Time.frameCount;
                if (value is WaitForSeconds w) m_ResumeTime = Time.time + w.m_Seconds;
                return;
            }
        }

        internal bool WaitsOnIO { get { return m_Wait is AsyncOperation op && !op.isDone; } }

        internal bool Ready(bool endOfFrame)
        {
            if (m_Wait is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            switch (m_Wait)
            {
                case WaitForSeconds _: return Time.time >= m_ResumeTime - 1e-5f;
                case AsyncOperation op: return op.isDone;
                case Coroutine co: return co.m_Finished;
                case CustomYieldInstruction cy: return !cy.keepWaiting;
                default: return Time.frameCount > m_WaitFrame;
            }
        }
    }
}
