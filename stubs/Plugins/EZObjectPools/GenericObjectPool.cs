// Stand-in for the EZObjectPools asset's GenericObjectPool<T>: pools plain objects through the caller's create/enable/test functions.
using System;
using System.Collections.Generic;

namespace EZObjectPools
{
    public class GenericObjectPool<T> where T : class
    {
        private Func<T> _create;
        private Func<T, bool> _enable;
        private Func<T, bool> _isDisabled;
        private string PoolName;
        private int PoolSize;
        private bool AutoResize;
        public List<T> ObjectList = new List<T>();

        public static GenericObjectPool<T> CreateObjectPool(Func<T> createObjectFunc, Func<T, bool> enableObjectFunc,
            Func<T, bool> isDisabledObjectFunc, Func<T, bool> destroyObjectFunc, string name, int size, bool autoResize,
            bool instantiateImmediate, bool shared)
        {
            var pool = new GenericObjectPool<T>
            {
                _create = createObjectFunc, _enable = enableObjectFunc, _isDisabled = isDisabledObjectFunc,
                PoolName = name, PoolSize = size, AutoResize = autoResize
            };
            if (instantiateImmediate)
                pool.InstantiatePool();
            return pool;
        }

        public void InstantiatePool()
        {
            while (ObjectList.Count < PoolSize)
                ObjectList.Add(_create());
        }

        /// <summary>Enables the first object the pool reports as disabled; grows the pool when AutoResize is set.</summary>
        public bool TryGetNextObject(out T obj)
        {
            obj = ObjectList.Find(o => _isDisabled(o));
            if (obj == null && AutoResize)
            {
                obj = _create();
                ObjectList.Add(obj);
            }
            return obj != null && _enable(obj);
        }
    }
}
