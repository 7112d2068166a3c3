using System.Collections.Generic;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Location.Map.MapFrameworks.SWMapTileFramework.Utils
{
    // reuses the map's tile objects: returned objects are hidden and handed out again before new ones are made
    public class PoolController : MonoBehaviour
    {
        private readonly Stack<GameObject> _freeObjects = new Stack<GameObject>();

        public GameObject CreateFromPool(GameObject prefab)
        {
            while (_freeObjects.Count > 0)
            {
                var pooled = _freeObjects.Pop();
                if (pooled != null)
                {
                    pooled.SetActive(true);
                    return pooled;
                }
            }
            return Instantiate(prefab, transform);
        }

        public void ReturnToPool(GameObject pooledObject)
        {
            pooledObject.SetActive(false);
            _freeObjects.Push(pooledObject);
        }

        // destroys the objects waiting in the pool
        public void ClearAll()
        {
            while (_freeObjects.Count > 0)
            {
                var pooled = _freeObjects.Pop();
                if (pooled != null)
                {
                    Destroy(pooled);
                }
            }
        }
    }
}
