/*
 * The GetAwaiter extensions let an await expression take a WaitForUpdate, WaitForSeconds,
 * WaitForEndOfFrame or IEnumerator. Each call builds a fresh SimpleCoroutineAwaiter, starts a
 * small wrapper coroutine on the shared CoroutineRunner, and returns the awaiter at once. The
 * wrapper yields the instruction or nested coroutine to the engine and then calls Complete.
 * Complete sets IsCompleted and runs the stored continuation. The await machinery reads
 * IsCompleted, then registers through OnCompleted, and finally calls GetResult.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// Lets async code await the engine's yield instructions and coroutines: each await runs a
/// coroutine on a hidden runner object and continues on the frame loop once it has finished.
/// </summary>
public static class IEnumeratorAwaitExtensions
{
    /// <summary>
    /// The coroutine starts when GetAwaiter runs, which is at the await, not when the instruction
    /// object is created.
    /// </summary>
    public static SimpleCoroutineAwaiter GetAwaiter(this WaitForUpdate instruction)
    {
        return Run(instruction);
    }

    public static SimpleCoroutineAwaiter GetAwaiter(this WaitForSeconds instruction)
    {
        return Run(instruction);
    }

    public static SimpleCoroutineAwaiter GetAwaiter(this WaitForEndOfFrame instruction)
    {
        return Run(instruction);
    }

    /// <summary>
    /// When a coroutine yields an IEnumerator, the engine runs it as a nested coroutine to its end,
    /// so the await resumes only after the whole coroutine has finished.
    /// </summary>
    public static SimpleCoroutineAwaiter GetAwaiter(this IEnumerator coroutine)
    {
        var awaiter = new SimpleCoroutineAwaiter();
        CoroutineRunner.Instance.StartCoroutine(RunToEnd(coroutine, awaiter));
        return awaiter;
    }

    /// <summary>
    /// The three instruction types share this path as plain objects because the engine only needs
    /// the value to yield.
    /// </summary>
    private static SimpleCoroutineAwaiter Run(object instruction)
    {
        var awaiter = new SimpleCoroutineAwaiter();
        CoroutineRunner.Instance.StartCoroutine(YieldOnce(instruction, awaiter));
        return awaiter;
    }

    private static IEnumerator YieldOnce(object instruction, SimpleCoroutineAwaiter awaiter)
    {
        yield return instruction;
        // Complete runs inside the engine's coroutine step, so the awaiting method resumes on the
        // main thread within that step.
        awaiter.Complete();
    }

    private static IEnumerator RunToEnd(IEnumerator coroutine, SimpleCoroutineAwaiter awaiter)
    {
        yield return coroutine;
        awaiter.Complete();
    }

    public class SimpleCoroutineAwaiter : INotifyCompletion
    {
        /// <summary>
        /// Only one continuation is held; a second OnCompleted call before completion replaces the
        /// first.
        /// </summary>
        private Action _continuation;

        public bool IsCompleted { get; private set; }

        public SimpleCoroutineAwaiter GetAwaiter()
        {
            return this;
        }

        /// <summary>
        /// Returns nothing: awaiting gives only the point of completion, never a value.
        /// </summary>
        public void GetResult()
        {
        }

        public void OnCompleted(Action continuation)
        {
            // If the awaiter has already finished, the continuation runs at once on the calling
            // thread.
            if (IsCompleted) continuation();
            else _continuation = continuation;
        }

        internal void Complete()
        {
            IsCompleted = true;
            // The field is cleared before the continuation is invoked, so a later Complete call
            // invokes nothing.
            var continuation = _continuation;
            _continuation = null;
            continuation?.Invoke();
        }
    }

    private class CoroutineRunner : MonoBehaviour
    {
        private static CoroutineRunner _instance;

        public static CoroutineRunner Instance
        {
            get
            {
                // A destroyed runner compares equal to null through the engine's overloaded ==, so
                // it is replaced by a new one.
                if (_instance == null)
                {
                    var runnerObject = new GameObject("AsyncCoroutineRunner");
                    // The runner survives scene loads, so pending awaits keep running across them.
                    DontDestroyOnLoad(runnerObject);
                    _instance = runnerObject.AddComponent<CoroutineRunner>();
                }

                return _instance;
            }
        }
    }
}
