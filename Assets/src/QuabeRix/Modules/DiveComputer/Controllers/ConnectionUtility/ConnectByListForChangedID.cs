/*
 * Reconnects to a known dive computer whose radio ID may have changed. It keeps only the
 * discovered devices whose name and connection type match the cached device, then tries them one
 * at a time. Connect subscribes to the connector's result event and starts the first attempt. Each
 * result event either stops the search or starts the next attempt. A successful connection is
 * checked by reading its serial number. If it differs from the cached one, that device is sent a
 * graceful disconnect and the next candidate is tried. The search ends, unsubscribes and clears
 * IsActive at the first matching serial number or once every candidate has been tried.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuabeRix.Modules.DiveComputer.DeviceCommunication.Application;
using Assets.Scripts.Communication.DeviceCommunication.Application;
using QuabeRix.Modules.DiveComputer.DeviceCommunication.Connection;
using Assets.Scripts.Communication.DeviceCommunication.Connection;
using Assets.Scripts.Communication.DeviceCommunication.Discovery;
using QuabeRix.Modules.DiveComputer.Persistence;
using CalraTo;
using UnityEngine;
using CachedLinkedDevice = QuabeRix.Modules.DiveComputer.Persistence.CachedLinkedDevice;

namespace QuabeRix.Modules.DiveComputer.Controllers.ConnectionUtility
{
    /// <summary>
    /// Sequentially pick a device from a list and attempt connection to it.
    /// The first device that connects and reports the cached serial number aborts the rest of the attempts.
    /// </summary>
    public class ConnectByListForChangedID
    {
        private readonly IDeviceConnector _deviceConnector;
        /// <summary>
        /// Replaced in Connect by the filtered candidates and indexed by the attempt chain.
        /// </summary>
        private List<DiscoveredDevice> _discoveredDevices = new List<DiscoveredDevice>();
        private CachedLinkedDevice _cachedLinkedDevice;
        /// <summary>
        /// Position of the attempt in progress. Only the result handler advances it.
        /// </summary>
        private int _index;
        /// <summary>
        /// True from a Connect call that finds candidates until DisableConnectResultCallback runs.
        /// </summary>
        public bool IsActive;

        public ConnectByListForChangedID(IDeviceConnector deviceConnector)
        {
            _deviceConnector = deviceConnector;
        }

        public DiscoveredDevice[] Connect(DiscoveredDevice[] discoveredDevices,
            CachedLinkedDevice cachedLinkedDevice)
        {
            Debug.Log("RecursiveSilentConnectSearch: Start the silent connection with a discovered" +
                     discoveredDevices.Length);
            _discoveredDevices.Clear();
            _cachedLinkedDevice = cachedLinkedDevice;
            Debug.Log($"RecursiveSilentConnectSearch: cachedLinkedDevice Target name[{cachedLinkedDevice.DeviceName}] cType[{cachedLinkedDevice.ConnectionType}]");

            // if name is the same, add devices to the list
            _discoveredDevices = discoveredDevices.Where(x =>
                x.Name == _cachedLinkedDevice.DeviceName && x.ConnectionType == _cachedLinkedDevice.ConnectionType).ToList();

            Debug.Log("Available devices " + string.Join(",", _discoveredDevices.Select(x => x.Name)));

            // With no candidates nothing is subscribed, so no result events are handled.
            if (_discoveredDevices.Count <= 0)
            {
                IsActive = false;
                return _discoveredDevices.ToArray(); 
            }
            IsActive = true;

            // Subscribes before the first attempt so that its result is received.
            _deviceConnector.DiveComputerConnectResult += DeviceConnectorOnDiveComputerConnectResult;
            
            _index = 0;
            // Not awaited. Connect returns the filtered candidates while the attempts continue
            // afterwards.
            RecursiveSilentConnectSearch(0);
            return _discoveredDevices.ToArray();
        }
        
        /// <summary>
        /// Awaits WaitForUpdate, then either connects to the candidate at index or ends the search.
        /// With two candidates, indexes 0 and 1 connect and index 2 ends the search.
        /// </summary>
        private async void RecursiveSilentConnectSearch(int index)
        {
            await new WaitForUpdate();
            if (index >= _discoveredDevices.Count)
            {
                Debug.Log("None left");
                // The list is used up without a matching serial number. The only visible sign is
                // IsActive turning false.
                DisableConnectResultCallback();
                return;
            }
            var device = _discoveredDevices[index];
            Debug.Log($"RecursiveSilentConnectSearch Connect to name[{device.Name}] ct[{device.ConnectionType}]");
            // The outcome of this call arrives later through
            // DeviceConnectorOnDiveComputerConnectResult, not through a return value.
            _deviceConnector.ConnectToDevice(device.Id, device.ConnectionType, device.Name);
        }  
        private void DisableConnectResultCallback()
        {
            _deviceConnector.DiveComputerConnectResult -= DeviceConnectorOnDiveComputerConnectResult;
            IsActive = false;
        }

        /// <summary>
        /// Handles each connect result while subscribed. A failed connection and a wrong serial
        /// number are treated the same way: both move on to the next candidate.
        /// </summary>
        private async void DeviceConnectorOnDiveComputerConnectResult(object sender, ConnectToDiveComputerResult result)
        {
            var connectedToCorrectDevice = false;
            if (result.Success)
            {
                var connectedDevice = (ConnectedOneTimeDevice)result.ConnectedDevice;
                // Parses the serial as hexadecimal. "1A2B" gives 6699, which is then compared with
                // the cached device's SerialNumber.
                var serialNumber = long.Parse((await connectedDevice.Communicator.GetSerialNumberAsync()).Data,
                    System.Globalization.NumberStyles.AllowHexSpecifier);

                // If _cachedLinkedDevice is null, the lifted comparison is false, so the device
                // counts as the wrong one.
                if (_cachedLinkedDevice?.SerialNumber == serialNumber)
                {
                    connectedToCorrectDevice = true;
                }
                else
                {
                    // Not awaited. It releases the mismatched device before the next candidate is
                    // tried.
                    connectedDevice?.Communicator.SendGracefulDisconnectAsync();
                }
            }
            // mark connect Success is initialized
            if (connectedToCorrectDevice)
            {
                // The matching device stays connected. Only the event subscription is removed.
                DisableConnectResultCallback();
            }
            else
            {
                try
                {
                    // try to find next available device
                    LogManager.Trace(
                        $"DeviceConnectorOnDiveComputerConnectResult Next[{_index} {_cachedLinkedDevice?.ToJson()}",
                        LogManager.LOGLEVEL.TRACE);
                    // The pre-increment moves to the next candidate before the call.
                    RecursiveSilentConnectSearch(++_index);
                }
                catch (Exception ex)
                {
                    LogManager.Trace($"Error: index{_index} _discoveredDevices[{_discoveredDevices.Count} \n{ex}",
                        LogManager.LOGLEVEL.TRACE);
                }
            }
        }
    }
}
