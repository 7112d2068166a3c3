// Stand-in for the Unity engine: UnityEngine.Object, the base of every engine object.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{

    public class Object
    {
        static int _nextId;
        readonly int _id = System.Threading.Interlocked.Increment(ref _nextId);
        string _name;
        internal bool destroyed;

        public virtual string name { get => _name ?? ""; set => _name = value; }
        public override int GetHashCode() => _id;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !this;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            if (t > 0f) { EngineLoop.Delay(t, () => DestroyImmediate(obj)); return; }
            EngineLoop.PostEndOfFrame(() => DestroyImmediate(obj));
            // destroyed objects are gone from searches at once, as in the engine after the frame
            if (obj is GameObject go) go.pendingDestroy = true;
        }
        public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (IsNull(obj)) return;
            // Passing a Transform here destroys its whole GameObject. Unity instead refuses to
            // destroy a Transform on its own and logs an error.
            if (obj is GameObject go) go.DestroyNow();
            else if (obj is Transform tr) tr.gameObject.DestroyNow();
            else if (obj is Component c) c.gameObject.RemoveComponent(c);
            else obj.destroyed = true;
        }
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target is Component c ? c.gameObject : target as GameObject;
            // Any GameObject gets the flag here, root or child, with no warning. Unity honours the
            // call only for root objects (or a component on a root) and warns otherwise.
            if (go != null) go.dontDestroy = true;
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, false);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Instantiate((Object)original, parent, worldPositionStays);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Instantiate((Object)original, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Instantiate((Object)original, position, rotation, parent);
        public static Object Instantiate(Object original) => Instantiate(original, null, false);
        public static Object Instantiate(Object original, Transform parent) => Instantiate(original, parent, false);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Instantiate(original, position, rotation, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            var o = Instantiate(original, parent, false);
            var t = o is GameObject g ? g.transform : (o as Component)?.transform;
            if (t != null) { t.position = position; t.rotation = rotation; }
            return o;
        }
        /// <summary>
        /// worldPositionStays is never passed on, so Clone alone places the copy. Unity, when it is
        /// true, keeps the original's world position under the new parent.
        /// </summary>
        public static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            switch (original)
            {
                case GameObject go: return go.Clone(parent);
                case Component c:
                {
                    var copy = c.gameObject.Clone(parent);
                    int index = c.gameObject.components.IndexOf(c);
                    return copy.components[index];
                }
                case ScriptableObject so:
                {
                    var copy = (ScriptableObject)ScriptableObject.CreateInstance(so.GetType());
                    Cloning.CopyFields(so, copy, null);
                    copy.name = so.name + "(Clone)";
                    return copy;
                }
                default:
                {
                    var copy = (Object)original.MemberwiseClone();
                    copy.name = original.name + "(Clone)";
                    return copy;
                }
            }
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindAll(typeof(T), false).FirstOrDefault();
        public static T FindFirstObjectByType<T>() where T : Object => FindObjectOfType<T>();
        public static T FindAnyObjectByType<T>() where T : Object => FindObjectOfType<T>();
        public static T[] FindObjectsOfType<T>() where T : Object => FindAll(typeof(T), false).Cast<T>().ToArray();

        internal static IEnumerable<Object> FindAll(Type type, bool includeInactive)
        {
            foreach (var go in GameObject.all.ToArray())
            {
                if (go.destroyed || go.pendingDestroy || (!includeInactive && !go.activeInHierarchy)) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (var c in go.components.ToArray())
                    if (type.IsInstanceOfType(c) && !c.destroyed) yield return c;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type) || type == typeof(Object))
                foreach (var so in ScriptableObject.all.ToArray())
                    if (type.IsInstanceOfType(so) && !so.destroyed) yield return so;
        }
    }
}
