/*
 * Shows a list of rows, keyed by string id, whose row objects come from an EZObjectPool built from
 * a template in Initialize, which must run before any Add. Add, Remove, UpdateDevice and Clear
 * keep the id-to-component dictionary in step with the rows under this transform, and each row's
 * T2 component gets its model and the shared selection callback through IListComponent.Initialize.
 */
using EZObjectPools;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Assertions;
using Assets.Scripts.UI.DeviceCommunication.ScanningPanel.DeviceList;

namespace QuabeRix.Modules.DiveComputer.DiveComputerWindow.Panels.DiveComputerAdd
{
    /// <summary>
    /// Presents a list of components representing discovered devices.
    /// </summary>
    public class SelectableItemList<T1, T2>: MonoBehaviour where T2 : UnityEngine.Component, IListComponent<T1>
    {
        // Keeps a list of discovered devices 
        private Dictionary<string, T2> _discoveredDeviceModels = new Dictionary<string, T2>();
        /// <summary>
        /// Set once in Initialize and passed to every row's Initialize, so all rows report
        /// selection through this one callback.
        /// </summary>
        private Action<T1> _onSelected;
        private EZObjectPool _discoveredDeviceObjectPool;

        // Template for each row in the list.
        [SerializeField] private GameObject _discoveredDeviceTemplate;
        public int Count { get { return _discoveredDeviceModels.Count; } }

        public void Initialize(Action<T1> onSelected)
        {
            // The random suffix makes it unlikely that two lists create pools with the same name.
            var randomObjectPoolId = new System.Random().Next();
            _onSelected = onSelected;


            _discoveredDeviceObjectPool = EZObjectPool.CreateObjectPool(
                _discoveredDeviceTemplate,
                $"SelectableListObjectPool-{randomObjectPoolId}",
                10,
                true, false, false);
            // Until this runs the pool field is null, so calling Add before Initialize fails.
            _discoveredDeviceObjectPool.InstantiatePool();
        }

        /// <summary>
        /// Adds a new discovered device to the list of items
        /// </summary>
        public void Add(T1 discoveredDeviceModel, String id)
        {

            GameObject discoveredDeviceGameObject;
            // When the pool yields no object, the error is logged and nothing is stored, so Count
            // stays unchanged.
            if (!_discoveredDeviceObjectPool.TryGetNextObject(Vector3.zero, Quaternion.identity, out discoveredDeviceGameObject))
            {
                Debug.LogError("TryGetNextObject did not get an object from pool. Unable to Create object for SelectableList");
                return;
            }
            // Parenting the row under this transform and moving it to the last sibling index puts
            // new rows at the end of the visible order.
            discoveredDeviceGameObject.transform.SetParent(this.transform);
            discoveredDeviceGameObject.transform.SetAsLastSibling();


            var discoveredDeviceListEntryBehaviour = discoveredDeviceGameObject.GetComponent<T2>();
            discoveredDeviceListEntryBehaviour.Initialize(discoveredDeviceModel, _onSelected);

            // The indexer replaces any entry already held for this id instead of throwing.
            _discoveredDeviceModels[id] = discoveredDeviceListEntryBehaviour;


        }

        /// <summary>
        /// Removes an item from the list
        /// </summary>
        public void Remove(String id)
        {
            T2 discoveredDeviceListEntryBehaviour;


            if (!_discoveredDeviceModels.TryGetValue(id, out discoveredDeviceListEntryBehaviour))
            {
                Debug.LogError("Could not get component for: " + id);
                return;
            }

            _discoveredDeviceModels.Remove(id);
            // Rows are deactivated rather than destroyed, so the pooled object stays in existence.
            discoveredDeviceListEntryBehaviour.gameObject.SetActive(false);
        }

        /// <summary>
        /// Updates or adds a device to the list. 
        /// </summary>
        public void UpdateDevice(T1 discoveredDeviceModel, String id)
        {
            T2 discoveredDeviceListEntryBehaviour;
            // A known id is re-initialized in place and keeps its position, while an unknown id
            // goes through Add and lands at the end.
            if (!_discoveredDeviceModels.TryGetValue(id, out discoveredDeviceListEntryBehaviour))
            {
                Add(discoveredDeviceModel, id);
                return;
            }
            discoveredDeviceListEntryBehaviour.Initialize(discoveredDeviceModel, _onSelected);

        }

        /// <summary>
        /// Clears the list 
        /// </summary>
        public void Clear()
        {
            foreach(var item in _discoveredDeviceModels.Values)
            {
                item.gameObject.SetActive(false);
            }
            // The dictionary is emptied only after the loop, because changing it during
            // enumeration would throw.
            _discoveredDeviceModels.Clear();
        }

        public void Sort()
        {
         
        }

        public T2 GetComponentFor(String deviceId)
        {
            // Dictionary.TryGetValue throws on a null key, so null is answered with null here.
            if (deviceId == null)
                return null;

            T2 component;
            if (!_discoveredDeviceModels.TryGetValue(deviceId, out component))
                return null;
            return component;
        }

        /// <summary>
        /// Builds a new list on every read, and its order follows dictionary enumeration, which is
        /// not guaranteed to match the on-screen row order.
        /// </summary>
        public List<T2> Items => _discoveredDeviceModels.Values.ToList();
    }
}
