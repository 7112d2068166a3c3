// Stand-in for the Unity engine: what its serializer does for Instantiate (copy serialized fields) and for a scene (wire serialized references).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Cloning
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>Fields the engine serializes: public or [SerializeField], not static, readonly or [NonSerialized], declared below MonoBehaviour/ScriptableObject.</summary>
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(ScriptableObject) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(Flags))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsLiteral && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
                        yield return f;
        }

        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            foreach (var f in SerializedFields(src.GetType()))
                f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map != null && map.TryGetValue(o, out var m) ? m : o;
                case string _: return v;
                case UnityEventBase e:
                {
                    // The copy's persistent listeners call the copies of their objects.
                    var copy = (UnityEventBase)Activator.CreateInstance(e.GetType(), true);
                    foreach (var (target, method, arguments) in e.persistent)
                        copy.AddPersistent(map != null && map.TryGetValue(target, out var mapped) ? mapped : target, method, arguments);
                    return copy;
                }
                case Array a:
                {
                    var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                    return copy;
                }
            }
            var t = v.GetType();
            if (t.IsValueType || depth > 8) return v;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (var item in (IList)v) list.Add(CopyValue(item, map, depth + 1));
                return list;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null)
            {
                var copy = Activator.CreateInstance(t);
                foreach (var f in SerializedFields(t)) f.SetValue(copy, CopyValue(f.GetValue(v), map, depth + 1));
                return copy;
            }
            return v;
        }
    }

    /// <summary>
    /// With EngineLoop.WireSerializedFields on, fills what a scene would have wired: a null serialized field of one of
    /// the project's component types gets the component on a top-level scene object when one exists (the objects a host
    /// creates for the scene); otherwise a GameObject or Component field gets a new child object (named after the field)
    /// carrying that component, or takes a direct child that has the field's name (one a prefab file made);
    /// null strings, arrays, lists and [Serializable] objects get empty values, as the serializer leaves them.
    /// </summary>
    internal static class Wiring
    {
        [ThreadStatic] static List<Type> chain;

        internal static void Wire(Component c)
        {
            if (!EngineLoop.WireSerializedFields || PrefabLines.building > 0) return;
            chain = chain ?? new List<Type>();
            if (chain.Count >= EngineLoop.WireDepth) return;
            chain.Add(c.GetType());
            try
            {
                foreach (var f in Cloning.SerializedFields(c.GetType()))
                {
                    if (f.DeclaringType.Assembly == typeof(Object).Assembly && !c.gameObject.wired) continue;
                    var value = f.GetValue(c);
                    if (value != null && !(value is Object o && !o)) continue;
                    var filled = Fill(c, f.FieldType, f.Name);
                    if (filled != null) f.SetValue(c, filled);
                }
            }
            finally { chain.RemoveAt(chain.Count - 1); }
        }

        /// <summary>A new ScriptableObject's null serialized values (strings, arrays, lists, serializable objects) made empty.</summary>
        internal static void FillValues(ScriptableObject so)
        {
            if (!EngineLoop.WireSerializedFields) return;
            foreach (var f in Cloning.SerializedFields(so.GetType()).Where(f => f.GetValue(so) == null && !typeof(Object).IsAssignableFrom(f.FieldType)))
                f.SetValue(so, Fill(null, f.FieldType, f.Name));
        }

        static object Fill(Component owner, Type ft, string name)
        {
            if (ft == typeof(string)) return "";
            if (ft.IsArray) return Array.CreateInstance(ft.GetElementType(), 0);
            if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(ft);
            if (!typeof(Object).IsAssignableFrom(ft) && ft.IsClass && !ft.IsAbstract && ft.IsDefined(typeof(SerializableAttribute), false) && ft.GetConstructor(Type.EmptyTypes) != null)
                return Activator.CreateInstance(ft);
            // A scene's reference to a ScriptableObject asset: a blank one.
            if (typeof(ScriptableObject).IsAssignableFrom(ft) && !ft.IsAbstract && !ft.ContainsGenericParameters)
                return ScriptableObject.CreateInstance(ft);
            bool isGo = ft == typeof(GameObject);
            if (!isGo && (!typeof(Component).IsAssignableFrom(ft) || ft.ContainsGenericParameters)) return null;
            var named = owner?.transform.Cast<Transform>().FirstOrDefault(t => t.name == name)?.gameObject;
            if (named != null && (isGo || typeof(Transform).IsAssignableFrom(ft))) return isGo ? (object)named : named.transform;
            if (named != null && (named.components.FirstOrDefault(ft.IsInstanceOfType) ?? (ft.IsAbstract ? null : named.AddComponent(ft))) is Component held) return held;
            if (!isGo && ft.Assembly != typeof(Object).Assembly)
            {
                var sceneObject = GameObject.all.Where(g => g.transform.parent == null && !g.destroyed)
                    .SelectMany(g => g.components).FirstOrDefault(c => !c.destroyed && c != owner && ft.IsInstanceOfType(c));
                if (sceneObject != null) return sceneObject;
            }
            if (!isGo && (ft.IsAbstract || chain.Any(ft.IsAssignableFrom))) return null;
            var child = new GameObject(name) { wired = true };
            child.transform.SetParent(owner.transform, false);
            if (isGo) return child;
            if (typeof(Transform).IsAssignableFrom(ft)) return child.transform;
            var component = child.AddComponent(ft);
            // A button carries an Image as its image, as the editor makes one.
            if (component is UI.Button button && button.image == null) button.image = child.AddComponent<UI.Image>();
            return component;
        }
    }
}
