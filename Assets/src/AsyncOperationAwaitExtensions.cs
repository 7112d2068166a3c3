using System;
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// Lets async code await an engine AsyncOperation, such as UnityWebRequest.SendWebRequest(): the
/// code after the await runs once the operation is done, on the frame loop.
/// </summary>
public static class AsyncOperationAwaitExtensions
{
    public static AsyncOperationAwaiter GetAwaiter(this AsyncOperation operation)
    {
        return new AsyncOperationAwaiter(operation);
    }

    public readonly struct AsyncOperationAwaiter : INotifyCompletion
    {
        private readonly AsyncOperation _operation;

        public AsyncOperationAwaiter(AsyncOperation operation)
        {
            _operation = operation;
        }

        public bool IsCompleted => _operation.isDone;

        public void GetResult()
        {
        }

        public void OnCompleted(Action continuation)
        {
            _operation.completed += _ => continuation();
        }
    }
}
