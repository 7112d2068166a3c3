/*
 * Keeps the Bluetooth scanner's per-device subscriptions in step with the logged-in user's dive
 * computer agents, and starts automatic connections when a subscribed device is seen. The
 * constructor wires the scanner's auto-connect action, the static user and stored-device events
 * and the disconnect handler. OnDatabaseLoaded then loads the agent list, subscribes each agent
 * and starts scanning. Discovery alerts flow into ConnectToSubscribedDeviceById, which passes a
 * chain of guards, waits, and asks DeviceConnectionController to connect. Two lists carry state
 * between these paths: devices with a connection under way, released on failure or disconnect, and
 * device ids on a short cooldown after a disconnect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using QuabeRix.Modules.DiveComputer.Bluetooth.Connection;
using QuabeRix.Modules.DiveComputer.Bluetooth.Scanning;
using QuabeRix.Modules.DiveComputer.Controllers.DiveComputerAgent;
using QuabeRix.Modules.DiveComputer.Controllers.DownloadHandlers;
using QuabeRix.Modules.DiveComputer.Controllers.StoredDevices;
using QuabeRix.Modules.DiveComputer.DeviceCommunication.Application;
using Assets.Scripts.Communication.DeviceCommunication.Application;
using Assets.Scripts.Communication.DeviceCommunication.Discovery;
using Assets.QuabeRix.Modules.Analytics.AppBehaviour;
using QuabeRix.Modules.DiveComputer.ExternalApps;
using RalbeVia;
using UnityEngine;
using ConnectedOneTimeDevice = QuabeRix.Modules.DiveComputer.DeviceCommunication.Application.ConnectedOneTimeDevice;

namespace QuabeRix.Modules.DiveComputer.Controllers
{
    /// <summary>
    /// Responsible for right time registration of Active devices against bluetooth scanner
    /// </summary>
    public class AgentWatchDog
    {
        /// <summary>
        /// Milliseconds between accepting a discovered device and calling Connect; if another
        /// connection attempt begins during this wait, the auto-connect is dropped.
        /// </summary>
        private const int BT_DEVICE_INIT_DELAY_MS = 3000;
        /// <summary>
        /// Milliseconds a device id stays in _deviceConnectionCooldown after a disconnect;
        /// discovery alerts for that id are ignored meanwhile.
        /// </summary>
        private const int CONNECTION_CD_DELAY = 5000;
        
        private readonly DeviceConnectionController _deviceConnectionController;
        private readonly DCAgentController _dcAgentContainerController;
        private readonly BluetoothPersistentDeviceDiscover _bluetoothPersistentDeviceDiscover;
        /// <summary>
        /// Set by OnDatabaseLoaded and cleared on logout; tells OnActiveUserChanged whether there
        /// are subscriptions and connections to tear down.
        /// </summary>
        private bool _userWasLoggedIn;
        /// <summary>
        /// Null until OnDatabaseLoaded or UpdateDeviceList assigns it; RefreshScan, the subscribe
        /// methods and RemoveForgottenDevice read it without a null check, so the database must be
        /// loaded first.
        /// </summary>
        private List<DCDeviceAgent> _dcAgentList;
        /// <summary>
        /// Devices with an auto-connect in progress or completed; an entry blocks further attempts
        /// for that device until ReleaseConnecting removes it on failure or disconnect.
        /// </summary>
        private readonly List<DiscoveredDevice> _activelyConnectedDevices = new List<DiscoveredDevice>();
        /// <summary>
        /// A list rather than a set: two disconnects of one id within 5 s add it twice, and each
        /// ConnectDelay removes one copy, so the cooldown ends 5 s after the later disconnect.
        /// </summary>
        private readonly List<string> _deviceConnectionCooldown = new List<string>();
        
        private readonly DiveComputerDownloadHandlerFactory _downloadHandler;


        public AgentWatchDog(BluetoothPersistentDeviceDiscover bluetoothPersistentDeviceDiscover, DeviceConnectionController deviceConnectionController, DCAgentController dcAgentContainerController)
        {
            _bluetoothPersistentDeviceDiscover = bluetoothPersistentDeviceDiscover;
            _deviceConnectionController = deviceConnectionController;
            _dcAgentContainerController = dcAgentContainerController;

            // Discovery results reach ConnectToSubscribedDeviceById through this action as well as
            // through the per-device subscriptions made in SubscribeToUserDevices.
            _bluetoothPersistentDeviceDiscover.SetAutoConnectAction(ConnectToSubscribedDeviceById);
            
            _bluetoothPersistentDeviceDiscover.EnableBackgroundScanning();
            
            UserAccountsPersistence.OnActiveUserChanged += OnActiveUserChanged;
            // The added device itself is ignored; the whole agent list is reloaded and every
            // subscription rebuilt.
            StoredDiveComputerController.OnStoredDiveComputerAdded += device => UpdateDeviceList();
            StoredDiveComputerController.OnStoredDiveComputerRemoved += RemoveForgottenDevice;
            
            SetupDisconnectionHandlers();
        }

        private void SetupDisconnectionHandlers()
        {
            _deviceConnectionController.onDisconnected +=
                (device, result) =>
                {
                    // Disconnects while no user is logged in start no cooldown and reset no agent.
                    if (!UserAccountsPersistence.HasActiveUser)
                        return;
                    
                    // The cooldown and scanner removal run even when no agent matches, so an
                    // unknown device is also kept from reconnecting for 5 s.
                    ConnectDelay(device);
                    
                    DCDeviceAgent agent = _dcAgentContainerController .GetModelByDeviceId(device.DeviceId);
                    _bluetoothPersistentDeviceDiscover.RemoveDevice(device.DeviceId);
                    if (agent == null) return;

                    
                    // Clearing the in-progress entry lets the device be auto-connected again once
                    // the cooldown has passed and the scanner reports it.
                    ReleaseConnecting(device.DeviceId);
                    agent.Reset();
                    
                };
        }
        

        private void OnActiveUserChanged(string user)
        {
            // Teardown runs only when a user was fully loaded; unsubscribing comes before the
            // agents are cleared and walks the list the subscriptions were made from.
            if (_userWasLoggedIn)
            {
                UnsubscribeFromUserDevices();
                _dcAgentContainerController.DCAgentClear();
                _deviceConnectionController.DisconnectAllKnownDevices();
            }
            // A non-empty user leaves _userWasLoggedIn unchanged; it becomes true only when
            // OnDatabaseLoaded runs.
            if(string.IsNullOrEmpty(user))
            {
                _bluetoothPersistentDeviceDiscover.StopScan();
                _userWasLoggedIn = false;
            }
        }
        

        /// <summary>
        /// Must run after the user's data is loaded and before any member that reads _dcAgentList;
        /// the list is loaded before subscribing and scanning because RefreshScan decides from it.
        /// </summary>
        public void OnDatabaseLoaded()
        {
            _dcAgentList = _dcAgentContainerController.GetAgentList();
            SubscribeToUserDevices();
            RefreshScan();
            _userWasLoggedIn = true;
        }
        

        public void RefreshScan()
        {
            // Scanning is stopped first, so both early returns below leave the scanner idle: cable
            // mode, or no agent linked over Bluetooth.
            _bluetoothPersistentDeviceDiscover.StopScan();
            
            if (Settings.BluetoothUiMode == (int)BluetoothUIModes.CableConnection)
            {
                return;
            }

            if (!_dcAgentList.Any(agent => agent.CachedLinkedDevice.ConnectionType == ConnectionType.Bluetooth)) return;
            

            _bluetoothPersistentDeviceDiscover.StartBackgroundScan(5);
        }
        
        private void UnsubscribeFromUserDevices()
        {
            // Removes both callbacks for every agent, including agents that never received the
            // auto-connect subscription.
            foreach (DCDeviceAgent agent in _dcAgentList)
            {
                _bluetoothPersistentDeviceDiscover.UnsubscribeForOnDeviceId(agent.DeviceId, UpdateDetectionStatus);
                _bluetoothPersistentDeviceDiscover.UnsubscribeForOnDeviceId(agent.DeviceId, ConnectToSubscribedDeviceById);
            }
        }

        
        private void SubscribeToUserDevices()
        {
            foreach (DCDeviceAgent agent in _dcAgentList)
            {
                // Every agent gets detection-state updates; only agents with AutoConnect non-zero
                // and a Bluetooth link also get the connect callback. Example: an auto-connect
                // agent linked by cable receives only UpdateDetectionStatus.
                _bluetoothPersistentDeviceDiscover.SubscribeForDeviceId(agent.DeviceId, UpdateDetectionStatus);
                
                if (agent.CustomDiveComputer.AutoConnect == 0) 
                    continue;
                
                if (agent.CachedLinkedDevice.ConnectionType != ConnectionType.Bluetooth)
                    continue;
                
                _bluetoothPersistentDeviceDiscover.SubscribeForDeviceId(agent.DeviceId, ConnectToSubscribedDeviceById);
            }
            
        }

        private void SubscribeToUserDevicesByModel()
        {
            
        }

        /// <summary>
        /// async void, so callers do not wait: the id enters the cooldown at once and leaves it
        /// about 5000 ms later on the continuation.
        /// </summary>
        private async void ConnectDelay(ConnectedOneTimeDevice device)
        {
            string id = device.DeviceId;
            _deviceConnectionCooldown.Add(id);

            await Task.Delay(CONNECTION_CD_DELAY);
            
            _deviceConnectionCooldown.Remove(id);
        }


        /// <summary>
        /// Any failing guard drops the alert silently: already in progress, zero signal strength,
        /// in cooldown, a Removed alert, scanner not background scanning, a device already
        /// connected, cable mode, or the player not running.
        /// </summary>
        private async void ConnectToSubscribedDeviceById(BluetoothPersistentDeviceDiscover.DeviceAlertType alertType, DiscoveredDevice device)
        {
            if (_activelyConnectedDevices.Contains(device))
                return;

            if (device.SignalStrength == 0)
                return;
            
            if (_deviceConnectionCooldown.Contains(device.Id))
                return;
            
            if (alertType == BluetoothPersistentDeviceDiscover.DeviceAlertType.Removed)
                return;
            
            if (!_bluetoothPersistentDeviceDiscover.CurrentlyBackgroundScanning)
                return;
            
            if (_deviceConnectionController.IsADeviceConnected)
                return;

            if (Settings.BluetoothUiMode == (int)BluetoothUIModes.CableConnection)
                return;
            
            if (!UnityEngine.Application.isPlaying)
                return;

            // Added before the delay so alerts for the same device that arrive during the 3 s wait
            // are rejected by the first guard.
            _activelyConnectedDevices.Add(device);
            
            //giving dc 3 seconds to power on and establish BT.
            await Task.Delay(BT_DEVICE_INIT_DELAY_MS);

            // Only an attempt in progress is rechecked after the wait; the entry is removed so a
            // later alert can retry.
            if (_deviceConnectionController.IsAttemptingConnection)
            {
                _activelyConnectedDevices.Remove(device);
                return;
            }
         
            // On success the device stays in _activelyConnectedDevices until the disconnect
            // handler releases it; on failure OnDiveComputerAutoConnectFailed releases it.
            DCDeviceAgent agent = _dcAgentContainerController.GetModelByDeviceId(device.Id);
            _deviceConnectionController.Connect(device.Id, agent.CachedLinkedDevice.BroadcastName,
                agent.CachedLinkedDevice.ConnectionType, null, OnDiveComputerAutoConnectFailed);
        }


        /// <summary>
        /// Failure callback for auto-connect: records the error code for analytics, then frees the
        /// device so a later discovery alert may try again.
        /// </summary>
        public void OnDiveComputerAutoConnectFailed(ConnectToDiveComputerResult result)
        {
            AppBehaviourAnalyticsTracker.RegisterError(BluetoothEvents.BT_ConnectionFail.ToString(),result.ErrorCode.ToString());
            
            ReleaseConnecting(result.DeviceId);
        }

        
        /// <summary>
        /// The list is reloaded before unsubscribing, so only agents in the new list are
        /// unsubscribed; agents dropped from the container must be unsubscribed beforehand, as
        /// RemoveForgottenDevice does.
        /// </summary>
        private void UpdateDeviceList()
        {
            _dcAgentList = _dcAgentContainerController.GetAgentList();
            
            UnsubscribeFromUserDevices();
            SubscribeToUserDevices();
        }

        private void ReleaseConnecting(string deviceId)
        {
            // Matches by Id rather than by object, so a release works with only the id from a
            // disconnect or a result; an absent id is a no-op.
            int index = _activelyConnectedDevices.FindIndex(device => deviceId == device.Id);
            if(index < 0) return;
            
            _activelyConnectedDevices.RemoveAt(index);
        }

        
        /// <summary>
        /// Finds the agent by serial number in the list still held from before the removal and
        /// unsubscribes it, then reloads the list and re-evaluates scanning, which stays stopped if
        /// no Bluetooth agent remains.
        /// </summary>
        private void RemoveForgottenDevice(long serialNumber)
        {
            DCDeviceAgent model = _dcAgentList.Find(agent => (long)agent.CachedLinkedDevice.SerialNumber == serialNumber);
            
            _bluetoothPersistentDeviceDiscover.UnsubscribeForOnDeviceId(model.DeviceId, ConnectToSubscribedDeviceById);
            _bluetoothPersistentDeviceDiscover.UnsubscribeForOnDeviceId(model.DeviceId, UpdateDetectionStatus);
            
            UpdateDeviceList();
            
            RefreshScan();
        }

        public void UpdateTimesForBackgroundDownloader()
        {
            // Agents with BackgroundDownloadEnabled equal to 0 are skipped; the others give the
            // downloader their id and most recent timestamp.
            foreach (DCDeviceAgent agent in _dcAgentList)
            {
                if(agent.CustomDiveComputer.BackgroundDownloadEnabled == 0)
                    continue;
                
                BackgroundLogDownloader.SetDiveComputer(agent.DeviceId, BackgroundLogDownloader.GetMostRecentTimeStamp(agent));
            }
        }


        private void UpdateDetectionStatus(BluetoothPersistentDeviceDiscover.DeviceAlertType alertType, DiscoveredDevice device)
        {
            // The null-conditional call ignores alerts for ids that have no agent.
            _dcAgentContainerController.GetModelByDeviceId(device.Id)?.BluetoothObserver.DetermineDetectionState(alertType);
        }
    }
}
