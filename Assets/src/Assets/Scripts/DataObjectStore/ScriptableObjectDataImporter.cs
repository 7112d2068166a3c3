/*
 * Fills a data store by loading each named resource as a ScriptableBase asset and letting it add
 * its own entries, in array order.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.DataObjectStore
{
    public class ScriptableObjectDataImporter : IDataObjectStoreImporter
    {
        private readonly string[] _resources;

        public ScriptableObjectDataImporter(string[] fileStrings)
        {
            _resources = fileStrings;
        }

        public void Import(Dictionary<object, object> storageObjects)
        {
            foreach (var file in _resources)
            {
                Load(file, storageObjects);
            }
        }

        private static void Load(string resource, Dictionary<object, object> storageObjects)
        {
            // If a resource is missing, Resources.Load returns null and this throws; the exception
            // ends the loop and reaches the store's Import, so later resources are not loaded.
            Resources.Load<ScriptableBase>(resource).DataStorePopulate(storageObjects);
        }
    }
}
