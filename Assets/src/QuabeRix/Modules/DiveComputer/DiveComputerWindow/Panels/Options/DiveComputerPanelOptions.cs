/*
 * Drives the options panel for one linked dive computer. Init supplies the persistence service and
 * the forget and subscription callbacks, and SetAgent binds an agent, shows or hides the toggles
 * by connection type and loads their saved states. Toggle changes are written through
 * DiveComputerCustomize, and the forget button passes the device serial number to the forget
 * callback. The button is disabled while the agent is connected and refreshed on each Bluetooth
 * detection response. Awake, Init and SetAgent must all run before the user touches a control.
 */
using System;
using UnityEngine;
using QuabeRix.TELBETEC.Buttons;
using UnityEngine.UI;
using QuabeRix.Modules.DiveComputer.Controllers.DiveComputerAgent;
using QuabeRix.Modules.DiveComputer.Persistence;
using QuabeRix.Modules.DiveComputer.Controllers.Customize;
using QuabeRix.Modules.DiveComputer.Controllers;
using QuabeRix.Modules.DiveComputer.Controllers.DiveComputerAgent.DCAgentComponents;
using Assets.Scripts.Communication.DeviceCommunication.Discovery;


namespace QuabeRix.Modules.DiveComputer.DiveComputerWindow.Panels.Options
{
    public class DiveComputerPanelOptions : MonoBehaviour
    {
        [SerializeField]
        private Button _forget;
        [SerializeField]
        private RowSwitchButton _autoConnectToggle;
        [SerializeField]
        private RowSwitchButton _autoDownloadToggle;

        /// <summary>
        /// Set by SetAgent. Every handler except OnDestroy dereferences it without a null check.
        /// </summary>
        private DCDeviceAgent _dcAgent;
        private CustomDiveComputerService _customDCService;

        public Action OnDiveComputerForgot;
        private Action<long> _forgetDevice;
        private Action<DCDeviceAgent> _updateAutoConnectSubscription;

        public void Awake()
        {
            _forget.onClick.AddListener(OnForget);
            _autoConnectToggle.OnValueChanged += OnAutoConnectUpdate;
            _autoDownloadToggle.OnValueChanged += OnAutoLogUpdate;
        }

        public void OnDestroy()
        {
            if (_dcAgent != null)
            {
                _dcAgent.BluetoothObserver.BluetoothDetectionResponse -= UpdateButtonState;
            }
        }

        public void Init(CustomDiveComputerService customDiveComputerService, Action<long> forgetAction, Action<DCDeviceAgent> updateSubscriptionAction)
        {
            _customDCService = customDiveComputerService;
            _forgetDevice = forgetAction;
            _updateAutoConnectSubscription = updateSubscriptionAction;
        }

        internal void SetAgent(DCDeviceAgent agent)
        {
            _dcAgent = agent;
            // Classic Bluetooth devices get neither toggle; the auto download toggle also requires
            // full quick connect support.
            _autoConnectToggle.gameObject.SetActive(!DCAgentUtil.IsBTClassic(agent));
            _autoDownloadToggle.gameObject.SetActive(!DCAgentUtil.IsBTClassic(agent) && DCAgentUtil.IsFullQuickConnctSupport(agent));
            _dcAgent.BluetoothObserver.BluetoothDetectionResponse += UpdateButtonState;

            UpdateButtonState();
            // Stored flags are integers, where 1 means on.
            _autoConnectToggle.SetInitialState(_dcAgent.CustomDiveComputer.AutoConnect == 1);
            _autoDownloadToggle.SetInitialState(_dcAgent.CustomDiveComputer.AutoDownload == 1);
        }

        /// <summary>
        /// The default parameter lets this method serve both as the detection event handler, which
        /// passes a device id, and as a direct call. The id is ignored either way.
        /// </summary>
        private void UpdateButtonState(string deviceId = "")
        {
            var isConnected = _dcAgent.BluetoothObserver.IsAgentInGivenState(AgentBluetoothDetectionObserver.DiveComputerState.Connected);
            // Only has an effect when the forget button also carries a MaterialButton component.
            if (_forget.TryGetComponent<MaterialUI.MaterialButton>(out var button))
            {
                button.interactable = !isConnected;
            }
        }

        private void OnAutoConnectUpdate(bool state)
        {
            var autoConnectValue = state ? 1 : 0;
            // Turning auto connect off always clears auto download. Turning it on sets auto
            // download only with full quick connect support: on without support gives connect 1
            // and download 0.
            var autoDownloadValue = (state && DCAgentUtil.IsFullQuickConnctSupport(_dcAgent)) ? 1 : 0;
            DiveComputerCustomize.AutoConnectStatusChange(autoConnectValue, _dcAgent, _customDCService);
            DiveComputerCustomize.AutoDownloadStatusChange(autoDownloadValue, _dcAgent, _customDCService);
            _updateAutoConnectSubscription(_dcAgent);
            // The auto download toggle is interactable, and shown as on, only while auto connect
            // is on.
            _autoDownloadToggle.SetInteractble(state);
            _autoDownloadToggle.SetInitialState(state);
        }

        private void OnAutoLogUpdate(bool state)
        {
            // Skipped when both flags are off and the connection is Bluetooth LE.
            if (_dcAgent.CustomDiveComputer.AutoDownload == 0 && _dcAgent.CustomDiveComputer.AutoConnect == 0 && _dcAgent.CachedLinkedDevice.ConnectionType == ConnectionType.BLUETOOTH_LOW_ENERGY)
            {
                return;
            }
            DiveComputerCustomize.AutoDownloadStatusChange(state ? 1 : 0, _dcAgent, _customDCService);
        }

        private void OnForget()
        {
            // The serial number is cast to long for the forget callback, and OnDiveComputerForgot
            // listeners are notified afterwards.
            _forgetDevice((long)_dcAgent.CachedLinkedDevice.SerialNumber);
            OnDiveComputerForgot?.Invoke();
        }
    }
}
