/*
 * Builds the "more" view for one dive computer agent. Init hands the agent and the caller's
 * callbacks to the options, customize and about sub-panels and sets the title. It also subscribes
 * to Bluetooth detection responses so the customize toggle follows the agent's connection state.
 * Init must run before OnDestroy, because OnDestroy unsubscribes through the stored agent.
 */
using Assets.Scripts.UI.GUI.Mobile.Details;
using QuabeRix.Modules.DiveComputer.Controllers.DiveComputerAgent;
using QuabeRix.Modules.DiveComputer.DiveComputerWindow.Panels.Customize;
using QuabeRix.Modules.DiveComputer.DiveComputerWindow.Panels.DCAbout;
using QuabeRix.Modules.DiveComputer.DiveComputerWindow.Panels.Options;
using QuabeRix.Modules.DiveComputer.Persistence;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace QuabeRix.Modules.DiveComputer.DiveComputerWindow.Panels.DCMore
{
    public class DCMorePanel : MonoBehaviour
    {
        [SerializeField] private Text _title;

        [SerializeField]
        private PanelToggle _customPanelToggle;

        [SerializeField]
        private DiveComputerPanelOptions _optionsPanel;

        [SerializeField]
        private DCPanelAbout _dcPanelAbout;

        [SerializeField]
        private CustomizePanel _customizePanel;

        private DCDeviceAgent _agent;

        public void Init(DCDeviceAgent agent, DCPanels dcPanels, CustomDiveComputerService customDCService, Action closingAction, Action<long> forgetAction, Action<DCDeviceAgent> updateConnectSubscription)
        {
            _agent = agent;

            UpdateCustomPanelToggle();
            SetTitle(_agent.CustomOrDefaultName);

            _optionsPanel.Init(customDCService, forgetAction,updateConnectSubscription);
            _optionsPanel.SetAgent(agent);
            // Once the options panel has forgotten the device, this view is closed first and the
            // platform panel is shown after it.
            _optionsPanel.OnDiveComputerForgot = () =>
            {
                closingAction();
                dcPanels.ShowDiveComputerPlatform();
            };
            _customizePanel.Init(dcPanels, customDCService);
            _customizePanel.SetAgent(agent);

            _dcPanelAbout.SetAgent(agent);
            // Detection responses for every agent arrive on this event, so the handler filters
            // them by DeviceId.
            agent.BluetoothObserver.BluetoothDetectionResponse += OnAgentBluetoothDetectionResponse;
        }

        private void OnDestroy()
        {
            _agent.BluetoothObserver.BluetoothDetectionResponse -= OnAgentBluetoothDetectionResponse;
            _customizePanel.OnDestroy();
        }

        private void OnAgentBluetoothDetectionResponse(string agentId)
        {
            // A response for another device leaves the toggle unchanged.
            if (_agent.DeviceId != agentId)
                return;

            UpdateCustomPanelToggle();
        }

        void SetTitle(string title)
        {
            // The title text is optional, so a missing reference skips the update.
            if (_title == null)
                return;

            _title.text = title;
        }

        /// <summary>
        /// The customize section is usable only while connected. The subtext is visible only when
        /// disconnected, and the button is interactable only when connected. The panel is always
        /// closed first and then reopened only if connected, so a disconnect collapses it.
        /// </summary>
        void UpdateCustomPanelToggle()
        {
            _customPanelToggle.TitleSubText.gameObject.SetActive(!_agent.IsConnected);
            _customPanelToggle.TitleButton.interactable = _agent.IsConnected;

            _customPanelToggle.ClosePanel();
            if (_agent.IsConnected)
            {
                _customPanelToggle.OpenPanel();
            }
        }
    }
}
