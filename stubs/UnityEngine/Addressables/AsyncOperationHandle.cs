// Stand-in for UnityEngine.ResourceManagement.AsyncOperations.AsyncOperationHandle<T> (Addressables package): result, status and Completed of a load.
using System;
using System.Collections.Generic;

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public enum AsyncOperationStatus
    {
        None,
        Succeeded,
        Failed
    }

    public struct AsyncOperationHandle<T>
    {
        readonly LoadOperation<T> m_Operation;

        internal AsyncOperationHandle(LoadOperation<T> operation)
        {
            m_Operation = operation;
        }

        public T Result { get { return m_Operation.Result; } }
        public AsyncOperationStatus Status { get { return m_Operation.Status; } }
        public bool IsDone { get { return m_Operation.Status != AsyncOperationStatus.None; } }

        /// <summary>A handler added after completion runs at once.</summary>
        public event Action<AsyncOperationHandle<T>> Completed
        {
            add
            {
                if (IsDone)
                    Invoke(value, this);
                else
                    m_Operation.Handlers.Add(value);
            }
            remove { m_Operation.Handlers.Remove(value); }
        }

        internal static void Invoke(Action<AsyncOperationHandle<T>> handler, AsyncOperationHandle<T> handle)
        {
            try
            {
                handler(handle);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    internal class LoadOperation<T>
    {
        public T Result;
        public AsyncOperationStatus Status;
        public readonly List<Action<AsyncOperationHandle<T>>> Handlers = new List<Action<AsyncOperationHandle<T>>>();

        public void Complete(T result)
        {
            Result = result;
            // A null result marks the load Failed here, whereas Addressables sets Failed from an
            // operation error, not from the result being null.
            Status = result == null ? AsyncOperationStatus.Failed : AsyncOperationStatus.Succeeded;
            var handle = new AsyncOperationHandle<T>(this);
            foreach (var handler in Handlers.ToArray())
                AsyncOperationHandle<T>.Invoke(handler, handle);
            Handlers.Clear();
        }
    }
}
