// Stand-in for Addressables' ResourceManagement (UnityEngine.ResourceManagement.*): operation handles that finish at once for registered assets, or when the engine stand-in's scene load completes.
using System;
using System.Collections;
using UnityEngine.SceneManagement;

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public enum AsyncOperationStatus { None = 0, Succeeded = 1, Failed = 2 }

    internal sealed class Operation<T>
    {
        public T result;
        public AsyncOperationStatus status;
        public Action<AsyncOperationHandle<T>> completed;
        public Action waitForCompletion;
    }

    // A copy shares its operation, as the handle does in the library. Yield it in a coroutine to wait for it.
    public struct AsyncOperationHandle<T> : IEnumerator
    {
        readonly Operation<T> operation;

        internal AsyncOperationHandle(Operation<T> operation)
        {
            this.operation = operation;
        }

        internal static AsyncOperationHandle<T> Pending(Action waitForCompletion)
            => new AsyncOperationHandle<T>(new Operation<T> { waitForCompletion = waitForCompletion });

        internal static AsyncOperationHandle<T> Done(T result, AsyncOperationStatus status)
        {
            AsyncOperationHandle<T> handle = new AsyncOperationHandle<T>(new Operation<T>());
            handle.Finish(result, status);
            return handle;
        }

        internal void Finish(T result, AsyncOperationStatus status)
        {
            operation.result = result;
            operation.status = status;
            Action<AsyncOperationHandle<T>> callbacks = operation.completed;
            operation.completed = null;
            callbacks?.Invoke(this);
        }

        public T Result => operation.result;
        public AsyncOperationStatus Status => operation.status;
        public bool IsDone => operation.status != AsyncOperationStatus.None;

        public event Action<AsyncOperationHandle<T>> Completed
        {
            add
            {
                if (IsDone) value(this);
                else operation.completed += value;
            }
            remove { operation.completed -= value; }
        }

        public T WaitForCompletion()
        {
            if (!IsDone) operation.waitForCompletion?.Invoke();
            return Result;
        }

        object IEnumerator.Current => null;
        bool IEnumerator.MoveNext() => !IsDone;
        void IEnumerator.Reset() { }
    }
}

namespace UnityEngine.ResourceManagement.ResourceProviders
{
    public struct SceneInstance
    {
        public Scene Scene { get; internal set; }
    }
}

namespace UnityEngine.ResourceManagement.ResourceLocations
{
    public interface IResourceLocation
    {
        string PrimaryKey { get; }
        string ProviderId { get; }
        Type ResourceType { get; }
    }
}
