// Stand-in for the EZObjectPools asset's EZObjectPool: a pool of inactive copies of a template GameObject.
using System.Collections.Generic;
using ezobjectpools;
using UnityEngine;

namespace EZObjectPools
{
    public class EZObjectPool : MonoBehaviour
    {
        public GameObject Template { get; private set; }
        private string PoolName;
        private int PoolSize;
        /// <summary>When no copy is free, a new one is made instead of failing.</summary>
        private bool AutoResize;
        [System.NonSerialized] public List<GameObject> ObjectList = new List<GameObject>();

        public static EZObjectPool CreateObjectPool(GameObject template, string name, int size, bool populateOnCreation,
            bool allowExpansion, bool orderedPool)
        {
            var pool = new GameObject(name).AddComponent<EZObjectPool>();
            pool.SetProperties(template, size, name, allowExpansion);
            if (populateOnCreation)
                pool.InstantiatePool();
            return pool;
        }

        public void SetProperties(GameObject template, int size, string name, bool autoResize)
        {
            Template = template;
            PoolSize = size;
            PoolName = name;
            AutoResize = autoResize;
        }

        /// <summary>Fills the pool up to its size with inactive copies of the template.</summary>
        public void InstantiatePool()
        {
            while (ObjectList.Count < PoolSize)
                AddCopy();
        }

        /// <summary>Activates the first inactive copy at the position; false when none is free and the pool may not grow.</summary>
        public bool TryGetNextObject(Vector3 position, Quaternion rotation, out GameObject obj)
        {
            obj = ObjectList.Find(o => o != null && !o.activeSelf);
            if (obj == null && (AutoResize || ObjectList.Count < PoolSize))
                obj = AddCopy();
            if (obj == null)
                return false;
            obj.transform.position = position;
            obj.transform.rotation = rotation;
            obj.SetActive(true);
            return true;
        }

        /// <summary>Destroys every copy the pool holds.</summary>
        public void ClearPool()
        {
            foreach (var obj in ObjectList)
                if (obj != null) Destroy(obj);
            ObjectList.Clear();
        }

        private GameObject AddCopy()
        {
            var copy = PoolCopies.Make(Template, transform);
            ObjectList.Add(copy);
            return copy;
        }
    }
}
