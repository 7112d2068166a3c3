// Stand-in for the Unity engine: GameObject, holding its components and (through its Transform) its children.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool pendingDestroy, dontDestroy;
        /// <summary>Made by the serialized-field wiring: it stands for a scene object whose make-up is not known.</summary>
        internal bool wired;
        internal int sceneHandle = SceneManager.ActiveHandle;
        bool _activeSelf = true;
        Transform _transform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, Type.EmptyTypes) { }
        public GameObject(string name, params Type[] components)
        {
            EngineLoop.EnsureInit();
            this.name = name;
            // Every object gets a RectTransform here, where Unity gives a plain Transform unless a
            // UI component needs a RectTransform.
            _transform = new RectTransform { go = this, awakened = true };
            this.components.Add(_transform);
            all.Add(this);
            foreach (var t in components) AddComponent(t);
        }

        public Transform transform => _transform;
        /// <summary>
        /// Any int is stored here, while Unity accepts only layers 0 to 31 and logs an error for
        /// others.
        /// </summary>
        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => _activeSelf && !destroyed && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy);
        public GameObject gameObject => this;
        public Scene scene => new Scene { handle = dontDestroy ? -1 : sceneHandle };

        public void SetActive(bool value)
        {
            if (_activeSelf == value || destroyed) return;
            bool was = activeInHierarchy;
            _activeSelf = value;
            if (was != activeInHierarchy) Lifecycle.ActivationChanged(this, !was);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        /// <summary>
        /// A component the engine creates: with its parameterless constructor, or, where the script has none, without
        /// running the script's own constructor (only the nearest base constructor that takes no arguments).
        /// </summary>
        static Component NewComponent(Type type)
        {
            const System.Reflection.BindingFlags all = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
            if (type.GetConstructor(all, null, Type.EmptyTypes, null) != null) return (Component)Activator.CreateInstance(type, true);
            var c = (Component)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            var t = type.BaseType;
            while (t.GetConstructor(all, null, Type.EmptyTypes, null) == null) t = t.BaseType;
            t.GetConstructor(all, null, Type.EmptyTypes, null).Invoke(c, null);
            return c;
        }

        public Component AddComponent(Type componentType)
        {
            EngineLoop.EnsureInit();
            if (typeof(Transform).IsAssignableFrom(componentType)) return _transform;
            if (componentType.IsAbstract || !typeof(Component).IsAssignableFrom(componentType))
                throw new ArgumentException("AddComponent asking for invalid type " + componentType);
            foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (t != null && !t.IsAbstract && GetComponent(t) == null) AddComponent(t);
            // DisallowMultipleComponent is not checked, so a second component of the same type is
            // added here, where Unity refuses it.
            var c = NewComponent(componentType);
            c.go = this;
            components.Add(c);
            Wiring.Wire(c);
            PrefabLines.ApplySceneSettings(c);
            if (activeInHierarchy) Lifecycle.Awake(c);
            return c;
        }

        internal void RemoveComponent(Component c)
        {
            if (c is Transform || c.destroyed) return;
            Lifecycle.Disable(c);
            if (c.awakened) Lifecycle.Call(c, "OnDestroy");
            c.destroyed = true;
            components.Remove(c);
            EngineLoop.Forget(c);
        }

        internal void DestroyNow()
        {
            if (destroyed) return;
            var list = new List<GameObject>();
            Collect(list);
            if (activeInHierarchy) foreach (var g in list) foreach (var c in g.components.ToArray()) Lifecycle.Disable(c);
            foreach (var g in list)
                foreach (var c in g.components.ToArray())
                    if (c.awakened && !(c is Transform)) Lifecycle.Call(c, "OnDestroy");
            foreach (var g in list)
            {
                g.destroyed = true;
                foreach (var c in g.components) { c.destroyed = true; EngineLoop.Forget(c); }
                all.Remove(g);
            }
            _transform.SetParent(null, false);
        }

        internal void Collect(List<GameObject> list)
        {
            list.Add(this);
            foreach (var ch in _transform.children) ch.gameObject.Collect(list);
        }

        internal GameObject Clone(Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            var copy = CloneTree(parent, map, true);
            foreach (var pair in map)
                if (pair.Key is Component src && !(src is Transform)) Cloning.CopyFields(src, pair.Value, map);
            foreach (var pair in map)
                if (pair.Value is GameObject g) g.SetActiveNoNotify(((GameObject)pair.Key)._activeSelf);
            if (copy.activeInHierarchy) Lifecycle.ActivationChanged(copy, true);
            return copy;
        }

        void SetActiveNoNotify(bool v) => _activeSelf = v;

        GameObject CloneTree(Transform parent, Dictionary<Object, Object> map, bool top)
        {
            var g = new GameObject(top ? name + "(Clone)" : name) { layer = layer, tag = tag, wired = wired, _activeSelf = false };
            map[this] = g;
            map[_transform] = g._transform;
            g._transform.CopyFrom(_transform);
            if (parent != null) g._transform.SetParent(parent, false);
            foreach (var c in components)
            {
                if (c is Transform) continue;
                var nc = NewComponent(c.GetType());
                nc.go = g;
                if (c is Behaviour b) ((Behaviour)nc).enabled = b.enabled;
                g.components.Add(nc);
                map[c] = nc;
            }
            foreach (var ch in _transform.children.ToArray()) ch.gameObject.CloneTree(g._transform, map, false);
            return g;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        /// <summary>
        /// Unity's GetComponent only looks, but here a wired object that lacks a concrete component
        /// type gets one added and returned (through Placeholder) instead of null.
        /// </summary>
        public Component GetComponent(Type type) => Find(type) ?? Placeholder(type);
        Component Find(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        /// <summary>A wired object answers a concrete component type that it lacks by taking it on, as the scene's object had it.</summary>
        Component Placeholder(Type type) =>
            wired && EngineLoop.WireSerializedFields && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.ContainsGenericParameters
                ? AddComponent(type) : null;
        public bool TryGetComponent<T>(out T component) { component = (T)(object)Find(typeof(T)); return component != null; }
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();

        IEnumerable<Component> InChildren(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            foreach (var c in components.ToArray()) if (!c.destroyed) yield return c;
            foreach (var ch in _transform.children.ToArray())
                foreach (var c in ch.gameObject.InChildren(includeInactive)) yield return c;
        }
        IEnumerable<Component> InParents(bool includeInactive)
        {
            for (var t = _transform; t != null; t = t.parent)
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy) continue;
                foreach (var c in t.gameObject.components.ToArray()) if (!c.destroyed) yield return c;
            }
        }
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);
        public Component GetComponentInChildren(Type type, bool includeInactive) => InChildren(includeInactive).FirstOrDefault(type.IsInstanceOfType) ?? Placeholder(type);
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => InChildren(includeInactive).OfType<T>().ToArray();
        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive) => (T)(object)InParents(includeInactive).FirstOrDefault(typeof(T).IsInstanceOfType);

        public static GameObject Find(string name)
        {
            bool rooted = name.StartsWith("/");
            var parts = name.Trim('/').Split('/');
            foreach (var g in all.ToArray())
            {
                if (g.destroyed || g.pendingDestroy || !g.activeInHierarchy || g.name != parts[parts.Length - 1]) continue;
                var t = g._transform;
                bool ok = true;
                for (int i = parts.Length - 2; i >= 0 && ok; i--) { t = t.parent; ok = t != null && t.name == parts[i]; }
                if (ok && (!rooted || t.parent == null)) return g;
            }
            return null;
        }
        /// <summary>
        /// A tag that no object carries gives null in this stub, unlike Unity, which throws when
        /// the tag is not defined in the project.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => all.FirstOrDefault(g => !g.destroyed && !g.pendingDestroy && g.activeInHierarchy && g.tag == tag);
        /// <summary>A prefab-like object outside the scene: searches don't see it; Instantiate clones it into the scene.</summary>
        internal static GameObject CreateAsset(string name, IEnumerable<string> lines = null)
        {
            var g = new GameObject(name);
            all.Remove(g);
            if (lines == null) return g;
            // A prefab file's lines (PrefabLines) are applied while the asset is inactive, so only its instances wake.
            g._activeSelf = false;
            PrefabLines.Build(g, lines);
            var tree = new List<GameObject>();
            g.Collect(tree);
            foreach (var child in tree) all.Remove(child);
            g._activeSelf = true;
            return g;
        }
    }
}
