/*
 * Unity component that shows discovered devices as pooled child GameObjects, one per device id.
 * Initialize must run first, because it stores the selection callback and builds the pool that Add
 * draws from. Add, UpdateDevice, Remove and Clear keep the id-to-component dictionary in step with
 * which pooled objects are active.
 */
using System.Collections.Generic;
using EZObjectPools;
using UnityEngine;
using QuabeRix.Modules.DiveComputer.DiveComputerWindow.Panels.DiveComputerAdd.DeviceList;

namespace Assets.Scripts.UI.DeviceCommunication.ScanningPanel.DeviceList
{
    public class DiscoveredDevicesList : MonoBehaviour
    {
        /// <summary>
        /// Handed to every component, so a tap reports its model back to the owner.
        /// </summary>
        private System.Action<DiscoveredDeviceModel> _onSelected;
        /// <summary>
        /// Keyed by deviceId and holds only the entries currently shown.
        /// </summary>
        private Dictionary<string, DiscoveredDeviceComponent> _discoveredDeviceModels = new Dictionary<string, DiscoveredDeviceComponent>();
        private EZObjectPool _discoveredDeviceObjectPool;

        #region Inspector
        [SerializeField]
        private GameObject _discoveredDeviceTemplate;

        #endregion
        public int Count => _discoveredDeviceModels.Count;

        public void Initialize(System.Action<DiscoveredDeviceModel> onSelected)
        {
            _onSelected = onSelected;
            // The pool name is a fixed string, the same one LinkedDevicesList uses; 10 is the size
            // argument.
            _discoveredDeviceObjectPool = EZObjectPool.CreateObjectPool(_discoveredDeviceTemplate, "DiscoveredDeviceObjectPool", 10, true, true, false);
            _discoveredDeviceObjectPool.InstantiatePool();
        }

        public void Add(DiscoveredDeviceModel discoveredDeviceModel)
        {
            // Pool our object
            if (!_discoveredDeviceObjectPool.TryGetNextObject(Vector3.zero, Quaternion.identity, out GameObject newDiscoveredDeviceGameObject))
            {
                // If the pool yields nothing, the model is dropped and not tracked.
                Debug.LogError("TryGetNextObject did not get an object from pool. Unable to Create object for DiscoveredDevicesList");
                return;
            }
            newDiscoveredDeviceGameObject.transform.SetParent(transform);
            newDiscoveredDeviceGameObject.transform.SetAsLastSibling();

            // get the component, and intiaialize
            var discoveredDeviceComponent = newDiscoveredDeviceGameObject.GetComponent<DiscoveredDeviceComponent>();
            discoveredDeviceComponent.Initialize(discoveredDeviceModel, _onSelected);

            // A second Add with the same deviceId replaces the dictionary entry and leaves the
            // earlier GameObject active but untracked; UpdateDevice reinitializes the existing
            // component instead.
            _discoveredDeviceModels[discoveredDeviceModel.deviceId] = discoveredDeviceComponent;

            // SetParent keeps world scale by default, which can change the local scale under a
            // scaled parent, so this resets it to one.
            newDiscoveredDeviceGameObject.transform.localScale = Vector3.one;
        }

        public void Remove(DiscoveredDeviceModel discoveredDeviceModel)
        {
            // Unknown ids are only logged; a found component is deactivated, not destroyed.
            if (!_discoveredDeviceModels.TryGetValue(discoveredDeviceModel.deviceId, out DiscoveredDeviceComponent discoveredDeviceComponent))
            {
                Debug.LogError("Could not get component for: " + discoveredDeviceModel.deviceId);
                return;
            }

            _discoveredDeviceModels.Remove(discoveredDeviceModel.deviceId);
            discoveredDeviceComponent.gameObject.SetActive(false);
        }

        public void UpdateDevice(DiscoveredDeviceModel discoveredDeviceModel)
        {
            if (!_discoveredDeviceModels.TryGetValue(discoveredDeviceModel.deviceId, out DiscoveredDeviceComponent discoveredDeviceComponent))
            {
                // Unknown ids fall through to Add, so this works as an upsert.
                Add(discoveredDeviceModel);
                return;
            }

            discoveredDeviceComponent.Initialize(discoveredDeviceModel, _onSelected);
        }

        /// <summary>
        /// Hides every tracked object, then empties the dictionary; on an empty list this does
        /// nothing.
        /// </summary>
        public void Clear()
        {
            foreach (var deviceComponent in _discoveredDeviceModels.Values)
            {
                deviceComponent.gameObject.SetActive(false);
            }
            _discoveredDeviceModels.Clear();
        }
    }
}
