/*
 * Keeps the visible list of scanned devices. Row objects are drawn from a pool, and a map links
 * each deviceId to the row that shows it. Initialize must be called first, because Add uses the
 * pool it creates and every row receives the selection callback it stores. UpdateDevice refreshes
 * a known row or adds a new one. Remove and Clear deactivate rows instead of destroying them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EZObjectPools;
using MaterialUI;
using UnityEngine;

namespace QuabeRix.Modules.DiveComputer.DiveComputerWindow.Panels.DiveComputerAdd.DeviceList
{
    public class DiscoveredDevicesList : MonoBehaviour
    {
        /// <summary>
        /// Maps deviceId to its active row; Count reports its size.
        /// </summary>
        private Dictionary<string, DiscoveredDeviceComponent> _discoveredDeviceModels = new Dictionary<string, DiscoveredDeviceComponent>();
        private Action<DiscoveredDeviceModel> _onSelected;

        private EZObjectPool _discoveredDeviceObjectPool;
        [SerializeField] private GameObject _discoveredDeviceTemplate = null;

        public int Count => _discoveredDeviceModels.Count;

        public void Initialize(Action<DiscoveredDeviceModel> onSelected)
        {
            _onSelected = onSelected;
            // Creates the pool from the template with 10 objects up front.
            _discoveredDeviceObjectPool = EZObjectPool.CreateObjectPool(_discoveredDeviceTemplate, "DiscoveredDeviceObjectPool", 10, true, true, false);
            _discoveredDeviceObjectPool.InstantiatePool();

        }

        public void Add(DiscoveredDeviceModel discoveredDeviceModel)
        {
            // With no free pooled object the device is logged and skipped, so Count can stay below
            // the number of devices passed in.
            if (!_discoveredDeviceObjectPool.TryGetNextObject(Vector3.zero, Quaternion.identity, out var device))
            {
                Debug.LogError("TryGetNextObject did not get an object from pool. Unable to Create object for DiscoveredDevicesList");
                return;
            }

            device.transform.SetParent(transform);
            device.transform.SetAsLastSibling();

            var discoveredDeviceComponent = device.GetComponent<DiscoveredDeviceComponent>();
            discoveredDeviceComponent.Initialize(discoveredDeviceModel, _onSelected);
            // Indexer assignment means a second model with the same deviceId replaces the map
            // entry. The earlier row stays active but is no longer tracked.
            _discoveredDeviceModels[discoveredDeviceModel.deviceId] = discoveredDeviceComponent;

            // The scale is reset after reparenting under this list's transform.
            device.transform.localScale = Vector3.one;
        }

        public void Remove(DiscoveredDeviceModel discoveredDeviceModel)
        {
            // An unknown id is logged, and nothing changes.
            if (!_discoveredDeviceModels.TryGetValue(discoveredDeviceModel.deviceId, out var component))
            {
                Debug.LogError( $"Could not get component for: { discoveredDeviceModel.deviceId }");
                return;
            }

            _discoveredDeviceModels.Remove(discoveredDeviceModel.deviceId);
            component.gameObject.SetActive(false);
        }

        public void UpdateDevice(DiscoveredDeviceModel discoveredDeviceModel)
        {
            if (!_discoveredDeviceModels.TryGetValue(discoveredDeviceModel.deviceId, out var component))
            {
                // An unknown device is treated as new, so callers can use UpdateDevice for both
                // adding and refreshing.
                Add(discoveredDeviceModel);
                return;
            }

            component.Initialize(discoveredDeviceModel, _onSelected);
        }

        public void Clear()
        {
            foreach (var exisitingModel in _discoveredDeviceModels.Values)
            {
                // Rows are only deactivated; the map is emptied afterwards, so deactivated rows
                // are no longer reachable by id.
                exisitingModel.gameObject.SetActive(false);
            }

            _discoveredDeviceModels.Clear();
        }
    }
}
