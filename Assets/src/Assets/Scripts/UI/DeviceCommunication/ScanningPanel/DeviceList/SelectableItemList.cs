/*
 * Generic form of the pooled device list, where T1 is the model and T2 is the component that
 * displays it. The caller supplies each string id instead of it being read from the model.
 * Initialize builds a pool with a random-suffixed name and stores the selection callback. Add,
 * UpdateDevice, Remove and Clear maintain the id-to-component dictionary, and GetComponentFor and
 * Items read it back.
 */
using System.Collections.Generic;
using System.Linq;
using EZObjectPools;
using UnityEngine;

namespace Assets.Scripts.UI.DeviceCommunication.ScanningPanel.DeviceList
{
    /// <summary>
    /// T2 must be a Component so it can be fetched from the pooled GameObject, and an
    /// IListComponent so it can be initialized with a model and the callback.
    /// </summary>
    public class SelectableItemList<T1, T2> : MonoBehaviour where T2 : Component, IListComponent<T1>
    {
        private System.Action<T1> _onSelected;
        private Dictionary<string, T2> _discoveredDeviceModels = new Dictionary<string, T2>();
        private EZObjectPool _discoveredDeviceObjectPool;

        #region Inspector
        [SerializeField]
        private GameObject _discoveredDeviceTemplate;

        #endregion
        public int Count => _discoveredDeviceModels.Count;

        public void Initialize(System.Action<T1> onSelected)
        {
            //create a new object pool to prevent sharing a global pool
            var newId = new System.Random().Next();
            _onSelected = onSelected;
            _discoveredDeviceObjectPool = EZObjectPool.CreateObjectPool(_discoveredDeviceTemplate, $"SelectableListObjectPool-{newId}", 10, true, false, false);
            _discoveredDeviceObjectPool.InstantiatePool();
        }

        public void Add(T1 discoveredDeviceModel, string id)
        {
            // Pool our object
            if (!_discoveredDeviceObjectPool.TryGetNextObject(Vector3.zero, Quaternion.identity, out GameObject newDiscoveredDeviceGameObject))
            {
                Debug.LogError("TryGetNextObject did not get an object from pool. Unable to Create object for SelectableList");
                return;
            }
            newDiscoveredDeviceGameObject.transform.SetParent(transform);
            newDiscoveredDeviceGameObject.transform.SetAsLastSibling();

            // get the component, and intiaialize
            var discoveredDeviceComponent = newDiscoveredDeviceGameObject.GetComponent<T2>();
            discoveredDeviceComponent.Initialize(discoveredDeviceModel, _onSelected);

            // Reusing an id overwrites the entry, and the earlier object stays active but
            // untracked.
            _discoveredDeviceModels[id] = discoveredDeviceComponent;
        }

        public void Remove(string id)
        {
            // Unknown ids are only logged; found components are deactivated, not destroyed.
            if (!_discoveredDeviceModels.TryGetValue(id, out T2 discoveredDeviceComponent))
            {
                Debug.LogError("Could not get component for: " + id);
                return;
            }

            _discoveredDeviceModels.Remove(id);
            discoveredDeviceComponent.gameObject.SetActive(false);
        }

        public void UpdateDevice(T1 discoveredDeviceModel, string id)
        {
            if (!_discoveredDeviceModels.TryGetValue(id, out T2 discoveredDeviceComponent))
            {
                // Missing ids are added, which makes this an upsert.
                Add(discoveredDeviceModel, id);
                return;
            }

            discoveredDeviceComponent.Initialize(discoveredDeviceModel, _onSelected);
        }

        public void Clear()
        {
            foreach (var deviceComponent in _discoveredDeviceModels.Values)
            {
                deviceComponent.gameObject.SetActive(false);
            }
            _discoveredDeviceModels.Clear();
        }

        public void Sort()
        {
        }

        public T2 GetComponentFor(string deviceId)
        {
            // Dictionary lookups throw on a null key, so a null id is answered early with null,
            // just like an unknown id.
            if (deviceId == null)
            {
                return null;
            }

            if (!_discoveredDeviceModels.TryGetValue(deviceId, out T2 component))
            {
                return null;
            }

            return component;
        }

        /// <summary>
        /// Builds a new list on each read, so callers may change it without touching the
        /// dictionary.
        /// </summary>
        public List<T2> Items => _discoveredDeviceModels.Values.ToList();
    }
}
