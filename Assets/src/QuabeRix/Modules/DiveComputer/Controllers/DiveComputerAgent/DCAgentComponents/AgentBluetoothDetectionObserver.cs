/*
 * Tracks whether one agent's dive computer is currently seen over Bluetooth, turning scanner alert
 * types into a stored state and notifying listeners with the agent id whenever that state is set.
 * A Removed alert is ignored while the supplied connectivity callback reports the agent as
 * connected. The Connected value is only ever stored by an outside call to SetDetectionState.
 */
using QuabeRix.Modules.DiveComputer.Bluetooth.Connection;
using System;
using static QuabeRix.Modules.DiveComputer.Bluetooth.Scanning.BluetoothPersistentDeviceDiscover;

namespace QuabeRix.Modules.DiveComputer.Controllers.DiveComputerAgent.DCAgentComponents
{
    public class AgentBluetoothDetectionObserver
    {
        /// <summary>
        /// Until a state is set, _currentState holds NotDetected because it is the enum's first
        /// value.
        /// </summary>
        public enum DiveComputerState { NotDetected, Detected, Connected }

        /// <summary>
        /// Receives the agent id rather than the new state, so listeners read the state back
        /// through GetDetectionState.
        /// </summary>
        public Action<string> BluetoothDetectionResponse;

        private readonly Func<bool> _getAgentConnectivity;
        private readonly string _agentId;
        private DiveComputerState _currentState;

        public AgentBluetoothDetectionObserver(Func<bool> getConnected, string deviceId)
        {
            _getAgentConnectivity = getConnected;
            _agentId = deviceId;
        }

        public void SetDetectionState(DiveComputerState state)
        {
            _currentState = state;
            // Notifies on every call, even when the state has not changed.
            BluetoothDetectionResponse?.Invoke(_agentId);
        }

        public DiveComputerState GetDetectionState()
        {
            return _currentState;
        }

        public bool IsAgentInGivenState(DiveComputerState state)
        {
            return _currentState == state;
        }

        public void DetermineDetectionState(DeviceAlertType alertType)
        {
            // Discovered and Updated both map to Detected, whatever the current state; alert types
            // other than these and Removed change nothing.
            if (alertType == DeviceAlertType.Discovered || alertType == DeviceAlertType.Updated)
            {
                SetDetectionState(DiveComputerState.Detected);
            }

            if (alertType == DeviceAlertType.Removed)
            {
                if (_getAgentConnectivity.Invoke()) { return; }
                SetDetectionState(DiveComputerState.NotDetected);
            }
        }
    }
}
