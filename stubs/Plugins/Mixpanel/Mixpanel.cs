// Stand-in for the Mixpanel analytics SDK (namespace mixpanel): events are queued and Flush writes them to the log; nothing is sent.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace mixpanel
{
    /// <summary>An event's properties, by name.</summary>
    public class Value
    {
        private readonly Dictionary<string, object> _properties = new Dictionary<string, object>();

        public object this[string key]
        {
            set => _properties[key] = value;
        }

        public override string ToString() => "{" + string.Join(", ", _properties.Select(p => p.Key + ": " + p.Value)) + "}";
    }

    public static class Mixpanel
    {
        private static readonly List<string> _queue = new List<string>();

        public static void Track(string eventName, Value properties)
        {
            lock (_queue) _queue.Add(eventName + " " + properties);
        }

        /// <summary>Logs the queued events, empties the queue and calls onFlushComplete.</summary>
        public static void Flush(Action onFlushComplete)
        {
            string[] events;
            lock (_queue)
            {
                events = _queue.ToArray();
                _queue.Clear();
            }
            foreach (var e in events)
                Debug.Log("Mixpanel (not sent): " + e);
            onFlushComplete?.Invoke();
        }
    }
}
