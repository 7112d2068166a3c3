/*
 * Asset-based registry of live Unity objects. Components that reference the same asset share one
 * set. The set is NonSerialized, so its contents are never saved into the asset. GetObjectStore
 * loads a store by name from Resources, and components add and remove themselves over their
 * lifetime.
 */
using System.Collections.Generic;
using UnityEngine;

namespace QuabeRix.Modules.BannerService
{
    [CreateAssetMenu(fileName = "CrossObjectStore", menuName = "Tordefen/CrossObjectStore")]
    public class CrossObjectStore : ScriptableObject
    {
        [System.NonSerialized] private HashSet<Object> _objects = new HashSet<Object>();

        public void Add(Object obj)
        {
            _objects.Add(obj);
        }

        public void Remove(Object obj)
        {
            _objects.Remove(obj);
        }

        /// <summary>
        /// Returns the first object of type T in HashSet order, which is unspecified. If two
        /// objects share a type, either may come back; null means none.
        /// </summary>
        public T Get<T>() where T : UnityEngine.Object
        {
            foreach (var obj in _objects)
            {
                if (obj is T)
                {
                    return (T) obj;
                }
            }

            return null;
        }

        /// <summary>
        /// Unity's overloaded != skips objects that are already destroyed. Destroy is deferred, and
        /// the set is emptied right after queueing.
        /// </summary>
        public void DestroyAll()
        {
            foreach (var obj in _objects)
            {
                if (obj != null)
                {
                    Destroy(obj);
                }
            }

            _objects.Clear();
        }

        public static CrossObjectStore GetObjectStore(string name)
        {
            // name is a path relative to a Resources folder. A miss is logged and null is
            // returned, so callers must check.
            CrossObjectStore objectStore = Resources.Load<CrossObjectStore>(name);
            if (objectStore == null)
            {
                Debug.LogError($"CrossObjectStore.GetObjectStore() - Could not find object store with name: {name}");
            }

            return objectStore;
        }
    }
}
