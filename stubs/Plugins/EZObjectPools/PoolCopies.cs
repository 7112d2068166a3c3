// Stand-in for the EZObjectPools asset's internals (namespace ezobjectpools): makes the inactive copies a pool hands out.
using UnityEngine;

namespace ezobjectpools
{
    internal static class PoolCopies
    {
        /// <summary>An inactive copy of the template under the pool, named like the template.</summary>
        internal static GameObject Make(GameObject template, Transform pool)
        {
            var copy = Object.Instantiate(template, pool);
            copy.name = template.name;
            copy.SetActive(false);
            return copy;
        }
    }
}
