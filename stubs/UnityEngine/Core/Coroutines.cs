// Stand-in for the Unity engine: Coroutine and the yield instructions that the frame loop understands.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly IEnumerator root;
        internal readonly MonoBehaviour owner;
        internal bool done;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waitingOn;
        int yieldFrame;
        float resumeAt;

        internal Coroutine(IEnumerator routine, MonoBehaviour owner)
        {
            root = routine;
            this.owner = owner;
            stack.Push(routine);
        }

        internal bool Ready(bool endOfFramePhase)
        {
            switch (waitingOn)
            {
                case WaitForEndOfFrame _: return endOfFramePhase;
                case WaitForSeconds w: return !endOfFramePhase && Time.time >= resumeAt;
                case CustomYieldInstruction c: return !endOfFramePhase && !c.keepWaiting;
                case Coroutine other: return other.done;
                case AsyncOperation op: return op.isDone;
                default: return !endOfFramePhase && Time.frameCount > yieldFrame;
            }
        }

        internal void Advance()
        {
            while (stack.Count > 0)
            {
                var e = stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex)
                {
                    Debug.LogException(ex, owner);
                    stack.Clear();
                    break;
                }
                if (!more) { stack.Pop(); continue; }
                var y = e.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { stack.Push(nested); continue; }
                waitingOn = y;
                yieldFrame = Time.frameCount;
                if (y is WaitForSeconds w) resumeAt = Time.time + w.m_Seconds;
                return;
            }
            done = true;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> _predicate;
        public WaitUntil(Func<bool> predicate) { _predicate = predicate; }
        public override bool keepWaiting => !_predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> _predicate;
        public WaitWhile(Func<bool> predicate) { _predicate = predicate; }
        public override bool keepWaiting => _predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        bool _isDone;
        Action<AsyncOperation> _completed;
        public bool isDone => _isDone;
        public float progress { get; internal set; }
        /// <summary>
        /// Complete sets progress to 1 and isDone without reading this flag; in Unity, false holds
        /// a scene load at 0.9 progress until it is set back to true.
        /// </summary>
        public bool allowSceneActivation { get; set; } = true;
        public event Action<AsyncOperation> completed
        {
            add { if (_isDone) value(this); else _completed += value; }
            remove => _completed -= value;
        }

        /// <summary>Marks the operation done; the completed handlers run on the main thread.</summary>
        internal void Complete()
        {
            void Finish() { progress = 1f; _isDone = true; var c = _completed; _completed = null; c?.Invoke(this); }
            if (EngineLoop.IsMainThread) Finish();
            else EngineLoop.MainThreadSynchronizationContext.Post(_ => Finish(), null);
        }
    }
}
