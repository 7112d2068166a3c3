/*
 * Reconnects silently to a previously linked dive computer by trying, one at a time, each
 * discovered device whose name and connection type match the cached link. Connect filters the
 * list, subscribes to the connector's result event and starts at index zero. Each connect result
 * either confirms the device by comparing its serial number with the cached one, or disconnects it
 * and advances the shared index to the next candidate. Running past the end of the list reports
 * failure through CompleteFailed, which clears IsActive and unsubscribes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Assets.Scripts.Communication.DeviceCommunication.Application;
using Assets.Scripts.Communication.DeviceCommunication.Connection;
using Assets.Scripts.Communication.DeviceCommunication.Discovery;
using Assets.Scripts.Extensions;
using Assets.Scripts.FileFormats.Import.DiveLogParser.Utility;
using UnityEngine;
using CalraTo;
using ConnectedOneTimeDevice = QuabeRix.Modules.DiveComputer.DeviceCommunication.Application.ConnectedOneTimeDevice;

namespace Assets.QuabeRix.Modules.DiveComputerPanels.DiveComputersView.Scripts
{
    public class DiveComputerConnectByList
    {
        private readonly IDeviceConnector _deviceConnector;
        private Action<ConnectToDiveComputerResult> _onConnected;
        private Action<ConnectToDiveComputerResult> _onFailed;
        private CachedLinkedDevice _cachedLinkedDevice;
        private int _index;
        private List<DiscoveredDevice> _discoveredDevices = new List<DiscoveredDevice>();

        public bool IsActive;

        public DiveComputerConnectByList(IDeviceConnector deviceConnector)
        {
            _deviceConnector = deviceConnector;
        }

        public DiscoveredDevice[] Connect(DiscoveredDevice[] discoveredDevices, CachedLinkedDevice cachedLinkedDevice, Action<ConnectToDiveComputerResult> onConnected,
            Action<ConnectToDiveComputerResult> onFailed)
        {
            Debug.Log("RecursiveSilentConnectSearch: Start the silent connection with a discovered" + discoveredDevices.Length);
            _onConnected = onConnected;
            _onFailed = onFailed;
            _discoveredDevices.Clear();
            _cachedLinkedDevice = cachedLinkedDevice;
            Debug.Log($"RecursiveSilentConnectSearch: cachedLinkedDevice Target name[{cachedLinkedDevice.DeviceName}] cType[{cachedLinkedDevice.ConnectionType}]");

            // Only exact matches on name and connection type are kept, so three discovered devices
            // with one match leave a single candidate; the serial number is checked only after
            // connecting.
            _discoveredDevices = discoveredDevices
                .Where(x => x.Name == _cachedLinkedDevice.DeviceName && x.ConnectionType == _cachedLinkedDevice.ConnectionType).ToList();

            Debug.Log($"Available devices " + string.Join(",", _discoveredDevices.Select(x => x.Name)));

            // With no candidates the failure callback receives null rather than a result object,
            // and no event subscription has been made yet.
            if (_discoveredDevices.Count == 0)
            {
                IsActive = false;
                _onFailed.Invoke(null);
                return _discoveredDevices.ToArray();
            }
            
            IsActive = true;

            // Subscribed before the first attempt so that the result of that connection is
            // received; CompleteConnected and CompleteFailed remove the handler again.
            _deviceConnector.DiveComputerConnectResult += DeviceConnectorOnDiveComputerConnectResult;
            // _index marks the candidate currently being tried, and the result handler advances
            // it.
            _index = 0;
            RecursiveSilentConnectSearch(0);
            return _discoveredDevices.ToArray();
        }

        private async void RecursiveSilentConnectSearch(int index)
        {
            await new WaitForUpdate();

            // Reached once every candidate has been tried without a matching serial; the failure
            // result passed on is a new, empty ConnectToDiveComputerResult.
            if (index >= _discoveredDevices.Count)
            {
                Debug.Log($"None left");
                CompleteFailed(new ConnectToDiveComputerResult());
                return;
            }

            var discovered = _discoveredDevices[index];
            Debug.Log($"RecursiveSilentConnectSearch Connect to name[{discovered.Name}] ct[{discovered.ConnectionType}]");
            // This only starts the connection; the outcome arrives through the
            // DiveComputerConnectResult event and is handled by
            // DeviceConnectorOnDiveComputerConnectResult.
            _deviceConnector.ConnectToDevice(discovered.Id, discovered.ConnectionType);
        }

        private void CompleteConnected(ConnectToDiveComputerResult result)
        {
            _onConnected.Invoke(result);
            _deviceConnector.DiveComputerConnectResult -= DeviceConnectorOnDiveComputerConnectResult;
            IsActive = false;
        }
        private void CompleteFailed(ConnectToDiveComputerResult result)
        {
            IsActive = false;
            _onFailed.Invoke(result);
            _deviceConnector.DiveComputerConnectResult -= DeviceConnectorOnDiveComputerConnectResult;
        }

        private async void DeviceConnectorOnDiveComputerConnectResult(object sender, ConnectToDiveComputerResult result)
        {
            bool connectedToCorrectDevice = false;

            if (result.Success)
            {
                var connectedDevice = (ConnectedOneTimeDevice)result.ConnectedDevice;
                var serialNumberResult = await connectedDevice.Communicator.GetSerialNumberAsync();
                // The device reports its serial as hex text, which is parsed and compared with the
                // cached serial; for example "1A" parses to 26. A null cached link makes the
                // comparison false.
                if (_cachedLinkedDevice?.SerialNumber == long.Parse(serialNumberResult.Data, NumberStyles.AllowHexSpecifier))
                {
                    _onConnected.Invoke(result);
                    connectedToCorrectDevice = true;
                }
                else
                {
                    // A device with the wrong serial is disconnected without awaiting, and the
                    // search moves on.
                    connectedDevice?.Communicator.SendGracefulDisconnectAsync();
                }
            }
            
            try
            {
                LogManager.Trace($"DeviceConnectorOnDiveComputerConnectResult Next[{_index} {_cachedLinkedDevice?.ToJson() }");
                
                // A failed connection and a wrong serial both fall through to the next candidate;
                // ++_index updates the shared index before it is passed on.
                if (!connectedToCorrectDevice)
                {
                    RecursiveSilentConnectSearch(++_index);
                }
            }
            catch (Exception e)
            {
                // Exceptions raised here are only traced, and neither callback is told about them.
                LogManager.Trace($"Error: index{_index} _discoveredDevices[{_discoveredDevices.Count} \n{e}");
            }
        }
    }
}
