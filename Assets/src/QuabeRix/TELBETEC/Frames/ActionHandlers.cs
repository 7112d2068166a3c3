using CalraTo;
using System;
using System.Collections.Generic;

namespace QuabeRix.TELBETEC.Frames
{
    /// <summary>
    /// A list of callbacks where one throwing handler is logged and skipped, so the remaining
    /// handlers still run.
    /// </summary>
    public class ActionHandlers<T>
    {        
        private readonly List<Action<T>> Handlers = new List<Action<T>>();

        public void AddHandler(Action<T> handler)
        {
            Handlers.Add(handler);
        }

        public void RemoveHandler(Action<T> handler)
        {
            Handlers.Remove(handler);
        }

        public void Invoke(T obj)
        {
            // The loop runs over a snapshot, so a handler may add or remove handlers while this loop
            // runs.
            foreach (Action<T> handler in Handlers.ToArray())
            {
                try
                {
                    handler?.Invoke(obj);
                }
                catch (Exception ex)
                {
                    LogManager.Trace("ActionHandlers: Error invoking: " + ex.Message);
                }
            }
        }
    }
}
