/*
 * Unity component that lists linked devices as pooled rows keyed by deviceId. It follows the same
 * flow as the discovered-device list: Initialize first, then add, update, remove and clear. Unlike
 * that list, it can hand back models: Items collects every tracked component's model, and
 * GetModelFor looks one up by id.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.UI.DeviceCommunication.ScanningPanel.DeviceList;
using EZObjectPools;
using UnityEngine;

namespace Assets.Scripts.UI.DeviceCommunication.ScanningPanel.LinkedDevicesList
{
    public class LinkedDevicesList : MonoBehaviour
    {
        /// <summary>
        /// Passed to every row, so a selection returns its LinkedDeviceModel.
        /// </summary>
        private System.Action<LinkedDeviceModel> _onSelected;
        private Dictionary<string, LinkedDeviceComponent> _discoveredDeviceModels = new Dictionary<string, LinkedDeviceComponent>();
        private EZObjectPool _discoveredDeviceObjectPool;

        #region Inspector
        [SerializeField]
        private GameObject _discoveredDeviceTemplate;

        #endregion
        public int Count => _discoveredDeviceModels.Count;

        /// <summary>
        /// Builds a new list on each read; dictionary order is not a sort order.
        /// </summary>
        public List<LinkedDeviceModel> Items => _discoveredDeviceModels.Values.Select((component) => component.DiscoveredDeviceModel).ToList();

        public void Initialize(System.Action<LinkedDeviceModel> onSelected)
        {
            _onSelected = onSelected;
            // Shares its pool name with DiscoveredDevicesList; 10 is the size argument.
            _discoveredDeviceObjectPool = EZObjectPool.CreateObjectPool(_discoveredDeviceTemplate, "DiscoveredDeviceObjectPool", 10, true, true, false);
            _discoveredDeviceObjectPool.InstantiatePool();
        }

        public void Add(LinkedDeviceModel discoveredDeviceModel)
        {
            // Pool our object
            if (!_discoveredDeviceObjectPool.TryGetNextObject(Vector3.zero, Quaternion.identity, out GameObject newDiscoveredDeviceGameObject))
            {
                // If the pool is empty, the model is dropped and not tracked.
                Debug.LogError("TryGetNextObject did not get an object from pool. Unable to Create object for LinkedDeviceModel");
                return;
            }
            newDiscoveredDeviceGameObject.transform.SetParent(transform);
            newDiscoveredDeviceGameObject.transform.SetAsLastSibling();

            // get the component, and intiaialize
            var discoveredDeviceComponent = newDiscoveredDeviceGameObject.GetComponent<LinkedDeviceComponent>();
            discoveredDeviceComponent.Initialize(discoveredDeviceModel, _onSelected);

            // Reusing a deviceId replaces the entry while the earlier row stays active.
            _discoveredDeviceModels[discoveredDeviceModel.deviceId] = discoveredDeviceComponent;
        }

        public void Remove(LinkedDeviceModel discoveredDeviceModel)
        {
            // Unknown ids are only logged; found rows are deactivated, not destroyed.
            if (!_discoveredDeviceModels.TryGetValue(discoveredDeviceModel.deviceId, out LinkedDeviceComponent discoveredDeviceComponent))
            {
                Debug.LogError("Could not get component for: " + discoveredDeviceModel.deviceId);
                return;
            }

            _discoveredDeviceModels.Remove(discoveredDeviceModel.deviceId);
            discoveredDeviceComponent.gameObject.SetActive(false);
        }

        public void UpdateDevice(LinkedDeviceModel discoveredDeviceModel)
        {
            if (!_discoveredDeviceModels.TryGetValue(discoveredDeviceModel.deviceId, out LinkedDeviceComponent discoveredDeviceComponent))
            {
                // Unknown ids are added, so this doubles as an upsert; known ids are reinitialized
                // with the new model.
                Add(discoveredDeviceModel);
                return;
            }

            discoveredDeviceComponent.Initialize(discoveredDeviceModel, _onSelected);
        }

        public void Clear()
        {
            // Hides each tracked row before emptying the dictionary.
            foreach (var deviceComponent in _discoveredDeviceModels.Values)
            {
                deviceComponent.gameObject.SetActive(false);
            }
            _discoveredDeviceModels.Clear();
        }

        public void Sort()
        {
        }

        public LinkedDeviceModel GetModelFor(string deviceId)
        {
            // deviceId must not be null, because dictionary lookups throw on a null key; an
            // unknown id returns null.
            if (!_discoveredDeviceModels.TryGetValue(deviceId, out LinkedDeviceComponent component))
            {
                return null;
            }

            return component.DiscoveredDeviceModel;
        }
    }
}
