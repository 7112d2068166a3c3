// Stand-in for the LitMotion tween library: a motion runs from start to end over its duration on the frame loop.
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace LitMotion
{
    /// <summary>
    /// Only Linear and InOutSine exist in this stub; LitMotion's Ease offers many more curves.
    /// </summary>
    public enum Ease
    {
        Linear,
        InOutSine
    }

    public static class LMotion
    {
        public static MotionBuilder<float> Create(float from, float to, float duration) =>
            new MotionBuilder<float>(from, to, duration, (a, b, t) => a + (b - a) * t);

        public static MotionBuilder<Vector3> Create(Vector3 from, Vector3 to, float duration) =>
            new MotionBuilder<Vector3>(from, to, duration, (a, b, t) => a + (b - a) * t);
    }

    public class MotionBuilder<T>
    {
        private readonly T _from;
        private readonly T _to;
        private readonly float _duration;
        private readonly Func<T, T, float, T> _lerp;
        private Ease _ease = Ease.Linear;
        private Action _onComplete;

        internal MotionBuilder(T from, T to, float duration, Func<T, T, float, T> lerp)
        {
            _from = from;
            _to = to;
            _duration = duration;
            _lerp = lerp;
        }

        public MotionBuilder<T> WithEase(Ease ease)
        {
            _ease = ease;
            return this;
        }

        public MotionBuilder<T> WithOnComplete(Action callback)
        {
            _onComplete = callback;
            return this;
        }

        /// <summary>Starts the motion: the setter gets the start value now and a new value each frame until the end value.</summary>
        public MotionHandle Bind(Action<T> setter)
        {
            var handle = new MotionHandle();
            setter(_from);
            if (_duration <= 0f)
            {
                setter(_to);
                Complete(handle);
            }
            else
                MotionRunner.Instance.StartCoroutine(Run(setter, handle));
            return handle;
        }

        private IEnumerator Run(Action<T> setter, MotionHandle handle)
        {
            float elapsed = 0f;
            while (elapsed < _duration)
            {
                yield return null;
                elapsed += Time.deltaTime;
                setter(_lerp(_from, _to, Evaluate(Mathf.Clamp01(elapsed / _duration))));
            }
            Complete(handle);
        }

        private void Complete(MotionHandle handle)
        {
            _onComplete?.Invoke();
            handle.SetCompleted();
        }

        private float Evaluate(float t) => _ease == Ease.InOutSine ? -((float)System.Math.Cos(System.Math.PI * t) - 1f) / 2f : t;
    }

    /// <summary>A running motion; awaiting it waits for its end.</summary>
    public class MotionHandle
    {
        private Action _continuation;
        public bool IsCompleted { get; private set; }

        internal void SetCompleted()
        {
            IsCompleted = true;
            var continuation = _continuation;
            _continuation = null;
            continuation?.Invoke();
        }

        public MotionHandleAwaiter GetAwaiter() => new MotionHandleAwaiter(this);

        public readonly struct MotionHandleAwaiter : INotifyCompletion
        {
            private readonly MotionHandle _handle;
            public MotionHandleAwaiter(MotionHandle handle) { _handle = handle; }
            public bool IsCompleted => _handle.IsCompleted;
            public void GetResult() { }
            public void OnCompleted(Action continuation)
            {
                if (_handle.IsCompleted) continuation();
                else _handle._continuation += continuation;
            }
        }
    }

    /// <summary>Runs the motions' coroutines; made on first use.</summary>
    internal class MotionRunner : MonoBehaviour
    {
        private static MotionRunner _instance;

        internal static MotionRunner Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new GameObject("LitMotion").AddComponent<MotionRunner>();
                return _instance;
            }
        }
    }
}
