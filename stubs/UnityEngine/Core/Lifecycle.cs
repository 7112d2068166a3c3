// Stand-in for the Unity engine: calls the message methods (Awake, OnEnable, Start, OnDisable, OnDestroy, ...) by name, as the engine does.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Lifecycle
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly ConcurrentDictionary<(Type, string, int), MethodInfo> cache = new ConcurrentDictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name, int argCount) =>
            cache.GetOrAdd((type, name, argCount), k =>
            {
                for (var t = k.Item1; t != null && t != typeof(object); t = t.BaseType)
                {
                    var m = t.GetMethods(Flags).FirstOrDefault(x => x.Name == k.Item2 && x.GetParameters().Length == k.Item3 && !x.IsGenericMethodDefinition);
                    if (m != null) return m;
                }
                return null;
            });

        internal static bool Has(Component c, string name) => FindMethod(c.GetType(), name, 0) != null;

        /// <summary>Calls a message method with no argument; a thrown exception is logged and the caller goes on, as in the engine.</summary>
        internal static bool Call(Object c, string name)
        {
            var m = FindMethod(c.GetType(), name, 0);
            if (m == null) return false;
            Invoke(c, m, null);
            return true;
        }

        static void Invoke(Object c, MethodInfo m, object[] args)
        {
            try
            {
                var r = m.Invoke(c, args);
                // Any message method that returns IEnumerator, Awake and OnEnable included, is run
                // as a coroutine here, while Unity runs only Start and some event messages that
                // way and reports an error for Awake.
                if (r is IEnumerator e && c is MonoBehaviour mb && mb.gameObject != null && mb.gameObject.activeInHierarchy)
                    EngineLoop.StartCoroutine(e, mb);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex, c); }
        }

        internal static void Awake(Component c)
        {
            if (c.awakened || c.destroyed) return;
            c.awakened = true;
            if (c is MonoBehaviour) EngineLoop.Register(c);
            Call(c, "Awake");
            if (!c.destroyed && c.gameObject != null && c.gameObject.activeInHierarchy) Enable(c);
        }

        static void Enable(Component c)
        {
            if (!(c is Behaviour b) || !b.enabled || c.enableCalled || c.destroyed) return;
            c.enableCalled = true;
            Call(c, "OnEnable");
            if (!c.started) EngineLoop.QueueStart(c);
        }

        internal static void Disable(Component c)
        {
            if (!c.enableCalled || c.destroyed) return;
            c.enableCalled = false;
            Call(c, "OnDisable");
        }

        internal static void SyncEnabled(Behaviour b)
        {
            if (b.enabled) Enable(b); else Disable(b);
        }

        /// <summary>The object's activeInHierarchy changed: wake, enable or disable the components below it.</summary>
        internal static void ActivationChanged(GameObject go, bool activated)
        {
            if (activated)
            {
                if (!go.activeInHierarchy) return;
                foreach (var c in go.components.ToArray())
                {
                    if (!c.awakened) Awake(c); else Enable(c);
                    if (!go.activeInHierarchy) return;
                }
                foreach (var ch in go.transform.children.ToArray()) ActivationChanged(ch.gameObject, true);
            }
            else
            {
                foreach (var c in go.components.ToArray()) Disable(c);
                EngineLoop.StopCoroutinesOf(go);
                foreach (var ch in go.transform.children.ToArray())
                    if (ch.gameObject.activeSelf) ActivationChanged(ch.gameObject, false);
            }
        }
    }
}
