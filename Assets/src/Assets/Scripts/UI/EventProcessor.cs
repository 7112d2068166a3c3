using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.UI
{
    /// <summary>
    /// Runs queued actions on the frame loop, so work handed over from callbacks or other threads
    /// touches the UI from the main thread, in the order it was queued.
    /// </summary>
    public class EventProcessor : MonoBehaviour
    {
        private static EventProcessor _instance;
        private readonly Queue<Action> _queue = new Queue<Action>();

        public static EventProcessor instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<EventProcessor>();
                }

                if (_instance == null)
                {
                    var processorObject = new GameObject("EventProcessor");
                    DontDestroyOnLoad(processorObject);
                    _instance = processorObject.AddComponent<EventProcessor>();
                }

                return _instance;
            }
        }

        /// <summary>
        /// Drops actions still waiting from an earlier window.
        /// </summary>
        public void Init()
        {
            lock (_queue)
            {
                _queue.Clear();
            }
        }

        public void QueueEvent(Action action)
        {
            lock (_queue)
            {
                _queue.Enqueue(action);
            }
        }

        private void Update()
        {
            while (true)
            {
                Action next;
                lock (_queue)
                {
                    if (_queue.Count == 0) return;
                    next = _queue.Dequeue();
                }

                next?.Invoke();
            }
        }
    }
}
