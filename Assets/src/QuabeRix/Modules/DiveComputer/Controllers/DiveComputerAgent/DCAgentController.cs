using System;
using System.Collections.Generic;
using System.Linq;
using DiveLogModels;
using QuabeRix.Modules.DiveComputer.Controllers.ManifestLib;
using QuabeRix.Modules.DiveComputer.Controllers.StoredDevices;
using QuabeRix.Modules.DiveComputer.Firmware;
using QuabeRix.Modules.DiveComputer.Persistence;

namespace QuabeRix.Modules.DiveComputer.Controllers.DiveComputerAgent
{
    /// <summary>
    /// Holds one agent per stored dive computer, keyed by its connection id, and keeps the list in
    /// step with the stored devices.
    /// </summary>
    public class DCAgentController
    {
        private readonly StoredDiveComputerController _storedDiveComputerController;
        private readonly CustomDiveComputerService _customDiveComputerService;
        private readonly Func<long, List<DiveLog>> _getDiveLogs;
        private readonly List<DCDeviceAgent> _agents = new List<DCDeviceAgent>();

        public DCAgentController(StoredDiveComputerController storedDiveComputerController,
            CustomDiveComputerService customDiveComputerService, FirmwareCache firmwareCache,
            Func<long, List<DiveLog>> getDiveLogs)
        {
            _storedDiveComputerController = storedDiveComputerController;
            _customDiveComputerService = customDiveComputerService;
            _getDiveLogs = getDiveLogs;

            StoredDiveComputerController.OnStoredDiveComputerAdded += device => PreloadDCAgents();
            StoredDiveComputerController.OnStoredDiveComputerRemoved += RemoveAgent;
        }

        public int AgentCount => _agents.Count;

        public List<DCDeviceAgent> GetAgentList()
        {
            return _agents.ToList();
        }

        /// <summary>
        /// Makes an agent for each stored device that has none yet; existing agents keep their
        /// connection and queue and only take the newer stored description.
        /// </summary>
        public void PreloadDCAgents()
        {
            foreach (var cachedLinkedDevice in _storedDiveComputerController.GetCachedLinkedDevices().Where(d => d != null))
            {
                var agent = _agents.Find(a => a.CachedLinkedDevice.SerialNumber == cachedLinkedDevice.SerialNumber);
                if (agent != null)
                {
                    agent.CachedLinkedDevice = cachedLinkedDevice;
                    continue;
                }

                agent = new DCDeviceAgent(cachedLinkedDevice,
                    _customDiveComputerService.GetBySerialNumber(cachedLinkedDevice.SerialNumber), _getDiveLogs);
                DiveManifestDownloadUtil.LoadManifestRecordsToAgent(agent);
                _agents.Add(agent);
            }
        }

        public DCDeviceAgent GetModelByDeviceId(string deviceId)
        {
            return _agents.Find(agent => agent.DeviceId == deviceId);
        }

        /// <summary>
        /// The agent of the device seen most recently, or null when none is stored.
        /// </summary>
        public DCDeviceAgent GetLastConnectedAgent()
        {
            var last = _storedDiveComputerController.GetLastConnectedDiveComputer();
            return last == null ? null : _agents.Find(agent => agent.CachedLinkedDevice.SerialNumber == last.SerialNumber);
        }

        public void DCAgentClear()
        {
            _agents.Clear();
        }

        private void RemoveAgent(long serialNumber)
        {
            _agents.RemoveAll(agent => agent.CachedLinkedDevice.SerialNumber == serialNumber);
        }
    }
}
