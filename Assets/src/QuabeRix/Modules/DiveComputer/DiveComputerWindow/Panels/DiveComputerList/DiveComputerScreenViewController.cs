/*
 * Shows the dive computer agents as rows, most recently seen first, and keeps the rows current.
 * Init wires the list, the add button and the Bluetooth discover's DeviceUpdated event, and each
 * device update or selection change rebuilds every row through Reload. Reload and ToModel read the
 * agents from the DCAgentController given to Init, so Init must run before either. Choosing a row
 * looks its device id up again in that controller and hands the result to the DCPanels panel.
 */
using System;
using System.Linq;
using QuabeRix.Modules.DiveComputer.Bluetooth.Scanning;
using QuabeRix.Modules.DiveComputer.Controllers.DiveComputerAgent;
using QuabeRix.Modules.DiveComputer.DiveComputerWindow.Panels.DiveComputerAdd.LinkedDevicesList;
using QuabeRix.Modules.DiveComputer.Persistence;
using UnityEngine;
using UnityEngine.UI;

namespace QuabeRix.Modules.DiveComputer.DiveComputerWindow.Panels.DiveComputerList
{
    /// <summary>
    /// The list of linked dive computers, most recently seen first: a row opens that computer's
    /// panel, the add button opens the add wizard.
    /// </summary>
    public class DiveComputerScreenViewController : MonoBehaviour
    {
        [SerializeField] private LinkedDevicesList _linkedDevicesList;
        [SerializeField] private Button _addButton;

        private DCPanels _dcPanels;
        private DCAgentController _dcAgentController;
        /// <summary>
        /// Device id of the row drawn with a "&gt; " prefix; null means no row is marked.
        /// </summary>
        private string _selectedDeviceId;

        public void Init(DCPanels dcPanels, BluetoothPersistentDeviceDiscover bluetoothDeviceDiscover,
            CustomDiveComputerService customDiveComputerService, DCAgentController dcAgentController,
            Func<StoredDiveComputer[]> getStoredDiveComputers)
        {
            // Listeners and the DeviceUpdated subscription are added only on the first Init. A
            // later Init only swaps the panels and controller that the lambdas read at click time,
            // and a different discover passed then is not subscribed.
            if (_dcPanels == null)
            {
                _linkedDevicesList.Initialize(OnRowSelected);
                // Passes the device id of every current agent, linked or not, to the add wizard.
                _addButton.onClick.AddListener(() => _dcPanels.ShowAddDiveComputer(_dcAgentController.GetAgentList().Select(a => a.DeviceId).ToList()));
                bluetoothDeviceDiscover.DeviceUpdated += (sender, device) => Reload();
            }
            _dcPanels = dcPanels;
            _dcAgentController = dcAgentController;
        }

        public void Reload()
        {
            _linkedDevicesList.Clear();
            foreach (var agent in _dcAgentController.GetAgentList().OrderByDescending(a => a.CachedLinkedDevice.LastSeen))
            {
                _linkedDevicesList.Add(ToModel(agent));
            }
        }

        public void SetAgentSelected(DCDeviceAgent agent)
        {
            // A null agent clears the mark, so every name is drawn plain.
            _selectedDeviceId = agent?.DeviceId;
            Reload();
        }

        private LinkedDeviceModel ToModel(DCDeviceAgent agent)
        {
            return new LinkedDeviceModel
            {
                deviceId = agent.DeviceId,
                diveComputerText = agent.DeviceId == _selectedDeviceId ? "> " + agent.CustomOrDefaultName : agent.CustomOrDefaultName,
                LastSeen = agent.CachedLinkedDevice.LastSeen,
                Connected = agent.IsConnected,
                FirmwareInfo = agent.CachedLinkedDevice.FirmwareVersion.ToString()
            };
        }

        private void OnRowSelected(LinkedDeviceModel model)
        {
            _dcPanels.ShowDiveComputerPanel(_dcAgentController.GetModelByDeviceId(model.deviceId));
        }
    }
}
