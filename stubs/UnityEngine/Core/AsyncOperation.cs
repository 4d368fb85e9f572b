// Stand-in for UnityEngine.AsyncOperation (engine host): a coroutine yielding it resumes once isDone.
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        Action<AsyncOperation> m_Completed;
        bool m_CompletedInvoked;

        public virtual bool isDone { get { return true; } }
        /// <summary>
        /// Only 0 or 1 here, whereas Unity reports intermediate values while an operation runs.
        /// </summary>
        public virtual float progress { get { return isDone ? 1f : 0f; } }

        public event Action<AsyncOperation> completed
        {
            add
            {
                if (m_CompletedInvoked) value(this);
                else m_Completed += value;
            }
            remove { m_Completed -= value; }
        }

        protected void InvokeCompleted()
        {
            if (m_CompletedInvoked) return;
            m_CompletedInvoked = true;
            m_Completed?.Invoke(this);
        }
    }
}
