// Stand-in for the Unity engine: UnityEvent and UnityAction; Invoke calls the persistent listeners (wired in a prefab or
// scene file), then the ones added at run time, in the order they were added.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        protected readonly List<Delegate> listeners = new List<Delegate>();
        /// <summary>Listeners wired in a prefab or scene: a method of an object, with a constant argument or (null) the event's own.</summary>
        internal readonly List<(Object target, MethodInfo method, object[] arguments)> persistent = new List<(Object, MethodInfo, object[])>();
        public void RemoveAllListeners() => listeners.Clear();
        public int GetPersistentEventCount() => persistent.Count;
        internal void AddPersistent(Object target, MethodInfo method, object[] arguments) => persistent.Add((target, method, arguments));
        protected void Add(Delegate d) { if (d != null) listeners.Add(d); }
        protected void Remove(Delegate d) { int i = listeners.LastIndexOf(d); if (i >= 0) listeners.RemoveAt(i); }
        protected Delegate[] Snapshot() => listeners.ToArray();

        /// <summary>Calls the persistent listeners whose object is alive.</summary>
        protected void InvokePersistent(params object[] eventArguments)
        {
            foreach (var (target, method, arguments) in persistent.ToArray())
            {
                if (!target) continue;
                try { method.Invoke(target, arguments ?? eventArguments); }
                catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);
        public void Invoke() { InvokePersistent(); foreach (UnityAction d in Snapshot()) d(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void RemoveListener(UnityAction<T0> call) => Remove(call);
        public void Invoke(T0 arg0) { InvokePersistent(arg0); foreach (UnityAction<T0> d in Snapshot()) d(arg0); }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => Add(call);
        public void RemoveListener(UnityAction<T0, T1> call) => Remove(call);
        public void Invoke(T0 arg0, T1 arg1) { InvokePersistent(arg0, arg1); foreach (UnityAction<T0, T1> d in Snapshot()) d(arg0, arg1); }
    }
}
