/*
 * Maintains the linked-devices list with pooled rows keyed by deviceId. UpdateDevice refreshes a
 * known row in place or adds an unknown one. Remove and Clear deactivate rows. Items and
 * GetModelFor expose the current models by reading the model each row holds. Initialize must run
 * before Add, because Add draws from the pool it creates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EZObjectPools;
using UnityEngine;

namespace QuabeRix.Modules.DiveComputer.DiveComputerWindow.Panels.DiveComputerAdd.LinkedDevicesList
{
    public class LinkedDevicesList : MonoBehaviour
    {
        private Dictionary<string, LinkedDeviceComponent> _discoveredDeviceModels = new Dictionary<string, LinkedDeviceComponent>();
        private Action<LinkedDeviceModel> _onSelected;

        private EZObjectPool _discoveredDeviceObjectPool;

        [SerializeField] private GameObject _discoveredDeviceTemplate = null;
        

        public int Count => _discoveredDeviceModels.Count;

        /// <summary>
        /// Builds a new list on each read, in dictionary order, so callers can change it without
        /// touching the rows.
        /// </summary>
        public List<LinkedDeviceModel> Items => _discoveredDeviceModels.Values.Select(component => component.DiscoveredDeviceModel).ToList();

        public void Initialize(Action<LinkedDeviceModel> onSelected)
        {
            _onSelected = onSelected;

            // Creates the pool from the template with 10 objects up front.
            _discoveredDeviceObjectPool = EZObjectPool.CreateObjectPool(_discoveredDeviceTemplate, "DiscoveredDeviceObjectPool", 10, true, true, false);
            _discoveredDeviceObjectPool.InstantiatePool();
        }

        public void Add(LinkedDeviceModel discoveredDeviceModel)
        {
            // With no free pooled object the device is logged and not added.
            if (!_discoveredDeviceObjectPool.TryGetNextObject(Vector3.zero, Quaternion.identity, out var device))
            {
                Debug.LogError("TryGetNextObject did not get an object from pool. Unable to Create object for LinkedDeviceModel");
                return;
            }

            device.transform.SetParent(transform);
            device.transform.SetAsLastSibling();

            var linkedDeviceComponent = device.GetComponent<LinkedDeviceComponent>();
            linkedDeviceComponent.Initialize(discoveredDeviceModel, _onSelected);

            // A repeated deviceId replaces the entry; the earlier row stays active but is no
            // longer tracked.
            _discoveredDeviceModels[discoveredDeviceModel.deviceId] = linkedDeviceComponent;
        }

        public void Remove(LinkedDeviceModel discoveredDeviceModel)
        {
            if (!_discoveredDeviceModels.TryGetValue(discoveredDeviceModel.deviceId, out var component))
            {
                Debug.LogError( $"Could not get component for: {discoveredDeviceModel.deviceId}");
                return;
            }

            _discoveredDeviceModels.Remove(discoveredDeviceModel.deviceId);
            // Rows are only deactivated, not destroyed.
            component.gameObject.SetActive(false);
        }

        public void UpdateDevice(LinkedDeviceModel discoveredDeviceModel)
        {
            if (!_discoveredDeviceModels.TryGetValue(discoveredDeviceModel.deviceId, out var component))
            {
                // An unknown device is added, so UpdateDevice serves for both adding and
                // refreshing.
                Add(discoveredDeviceModel);
                return;
            }

            component.Initialize(discoveredDeviceModel, _onSelected);
        }

        public void Clear()
        {
            foreach (var exisitingModel in _discoveredDeviceModels.Values)
            {
                exisitingModel.gameObject.SetActive(false);
            }

            _discoveredDeviceModels.Clear();
        }

        /// <summary>
        /// The body is empty, so rows keep the order in which they were added, since each Add puts
        /// its row last.
        /// </summary>
        public void Sort()
        {
        }

        public LinkedDeviceModel GetModelFor(string deviceId)
        {
            // Returns null for an unknown id; otherwise returns the model from that row's latest
            // Initialize.
            return !_discoveredDeviceModels.TryGetValue(deviceId, out var componentForModel) ? null : componentForModel.DiscoveredDeviceModel;
        }
    }

    /// <summary>
    /// Declares a list type over the same model and row types through SelectableItemList, adding no
    /// members of its own.
    /// </summary>
    internal class LnkedDevsList : SelectableItemList<LinkedDeviceModel, LinkedDeviceComponent>
    {
    }
}
