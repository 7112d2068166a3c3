/*
 * Drives the firmware options panel for one connected dive computer. Init stores the firmware
 * cache and close callback and wires the three buttons. SetAgent then subscribes to the agent's
 * Bluetooth, command-queue and transfer-progress events and syncs with the queue's current state.
 * OnDestroy removes those same four subscriptions. While the queue's current command will
 * disconnect the device, the buttons are made non-interactive and every click handler returns
 * early. The progress slider is visible only while the current command's subject is
 * "DOWNLOAD_FIRMWARE".
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using QuabeRix.Mediation.CommandPattern;
using QuabeRix.Modules.DiveComputer.Controllers.DiveComputerAgent;
using QuabeRix.Modules.DiveComputer.Controllers.Firmware;
using QuabeRix.Modules.DiveComputer.DiveComputerWindow.Panels.Common;
using QuabeRix.Modules.DiveComputer.Firmware;
using QuabeRix.Modules.DiveComputer.Firmware.FirmwareManager;
using QuabeRix.TELBETEC.Widgets;
using UnityEngine;
using UnityEngine.UI;
using static QuabeRix.Modules.DiveComputer.Controllers.DiveComputerAgent.DCAgentComponents.AgentBluetoothDetectionObserver;

namespace QuabeRix.Modules.DiveComputer.DiveComputerWindow.Panels.DiveComputerFirmwareOptions
{
    public class FirmwareUpdatePanel : MonoBehaviour
    {
        #region --- Serializedfields ---

        [SerializeField] private Button SetFirmwareLanguageButton;
        [SerializeField] private Button UpdateFirmwareFromFileButton;
        [SerializeField] private Button FirmwareUpdateButton;
        [SerializeField] private ProgressSlider _firmwareProgressSlider;

        #endregion --- Serializedfields ---

        #region --- Privatefields ---

        private DCDeviceAgent _dcAgent;
        private FirmwareCache _firmwareCache;
        private Action _closeFrame;

        #endregion --- Privatefields ---

        #region --- Init ---

        /// <summary>
        /// Every call adds another set of click listeners, so calling this twice makes each click
        /// run its handler twice.
        /// </summary>
        public void Init(FirmwareCache firmwareCache, Action closingAction)
        {
            _firmwareCache = firmwareCache;
            _closeFrame = closingAction;
            SetupButtons();
        }

        private void SetupButtons()
        {
            FirmwareUpdateButton.onClick.AddListener(OpenUpdateFirmwareFromButtonClicked);
            SetFirmwareLanguageButton.onClick.AddListener(OpenLanguageSelectionFromButtonClicked);
            UpdateFirmwareFromFileButton.onClick.AddListener(OnFirmwareUpFromFileClicked);
            // The slider starts hidden here, and SetAgent may show it for a download that is
            // already running. Init therefore has to run before SetAgent, or this line would hide
            // that slider again.
            _firmwareProgressSlider.gameObject.SetActive(false);
            _firmwareProgressSlider.EnableTimeEstimate = true;
            _firmwareProgressSlider.SetTextFormat(ScriptLocalization.update_firmware);
        }

        public void SetAgent(DCDeviceAgent agent)
        {
            _dcAgent = agent;
            // The detection event passes an id that the handler ignores, because it reads the
            // connection state from the agent itself.
            agent.BluetoothObserver.BluetoothDetectionResponse += CloseFrameIfDisconnected;
            agent.DCCommandQ.OnCommandCountChanged += UpdateButtonsForDisconnectingActions;
            agent.DCCommandQ.OnStartCommand += SliderUpdate;
            agent.ConnectionRelay.OnDCTransferProgress += _firmwareProgressSlider.SetProgress;
            // The subscribed events report only later changes, so the slider and buttons are
            // brought up to date with the command that is running now.
            SliderUpdate(agent.DCCommandQ.CurrentCommand());
            UpdateButtonsForDisconnectingActions();
        }

        private void CloseFrameIfDisconnected(string id)
        {
            // Any state other than Connected closes the frame through the callback supplied to
            // Init.
            if (_dcAgent.BluetoothObserver.IsAgentInGivenState(DiveComputerState.Connected) == false)
            {
                _closeFrame();
            }
        }

        private void UpdateButtonsForDisconnectingActions()
        {
            // The flag is true when the current command will not disconnect. All three buttons
            // share it and are enabled or disabled together.
            bool updatesDC = _dcAgent.DCCommandQ.WillCurrentCommandDisconnect() == false;
            SetButtonInteractibility(FirmwareUpdateButton, updatesDC);
            SetButtonInteractibility(SetFirmwareLanguageButton, updatesDC);
            SetButtonInteractibility(UpdateFirmwareFromFileButton, updatesDC);
        }

        private void SetButtonInteractibility(Button button, bool state)
        {
            // A button without a MaterialButton component is left unchanged, which is one reason
            // each click handler repeats the disconnect check.
            if (button.TryGetComponent(out MaterialUI.MaterialButton materialButton))
            {
                materialButton.interactable = state;
            }
        }

        private void SliderUpdate(ICommand command)
        {
            // A null command or any other subject hides the slider. For example, when the queue
            // goes idle and passes null, the slider disappears.
            if (command == null || (command.SubjectId == "DOWNLOAD_FIRMWARE") == false)
            {
                _firmwareProgressSlider.gameObject.SetActive(false);
                return;
            }

            _firmwareProgressSlider.gameObject.SetActive(true);
        }

        #endregion --- Init ---

        #region --- Buttonclicks ---

        private void OpenLanguageSelectionFromButtonClicked()
        {
            if (_dcAgent.DCCommandQ.WillCurrentCommandDisconnect())
            {
                return;
            }

            string linkedDeviceLanguage = _dcAgent.CachedLinkedDevice.FirmwareLanguage;
            List<FirmwareInformation> firmwareInfo = FirmwareSupportUtil.UpdateModelLanguageOptions(_dcAgent, _firmwareCache);

            // An empty option list shows a message that names the language the device currently
            // uses.
            if (firmwareInfo.Count <= 0)
            {
                DiveComputerDialogues.ShowNoFirmwareLanguageAvailable(linkedDeviceLanguage);
            }
            else
            {
                DiveComputerDialogues.ShowAvailableLanguagesFirmware(_dcAgent, firmwareInfo);
            }
        }

        private void OpenUpdateFirmwareFromButtonClicked()
        {
            if (_dcAgent.DCCommandQ.WillCurrentCommandDisconnect())
            {
                return;
            }

            List<FirmwareInformation> firmwareForUpdateInfo = FirmwareSupportUtil.GetAvailableFirmware(_dcAgent, _firmwareCache);

            // A null result and an empty list are treated the same, and both show the no-update
            // dialog.
            if (firmwareForUpdateInfo == null || firmwareForUpdateInfo.Count == 0)
            {
                DiveComputerDialogues.ShowNoFirmwareUpdateAvailable();
                return;
            }

            // Only the first entry is used, so the order returned by GetAvailableFirmware decides
            // which firmware gets installed.
            FirmwareSupportUtil.FirmwareUpdateMacroFunction(_dcAgent, firmwareForUpdateInfo[0]);
        }

        public async void OnFirmwareUpFromFileClicked()
        {
            if (_dcAgent.DCCommandQ.WillCurrentCommandDisconnect())
            {
                return;
            }

            // The disconnect check above runs before this dialog opens and is not repeated after
            // the await.
            bool confirmFirmwareUpdate = await DiveComputerDialogues.ConfirmFirmwareFileUpdate();
            if (!confirmFirmwareUpdate)
            {
                return;
            }

            FirmwareHelper.BrowseForFirmwareFile(path =>
            {
                // A null or empty path from the file browser ends the flow without starting an
                // update.
                if (!string.IsNullOrEmpty(path))
                {
                    FirmwareSupportUtil.UpdateFirmwareFromFile(path, _dcAgent);
                }
            });
        }

        #endregion --- Buttonclicks ---

        /// <summary>
        /// Each handler subscribed in SetAgent is removed here, including the slider's SetProgress,
        /// so the agent stops calling into this destroyed panel.
        /// </summary>
        public void OnDestroy()
        {
            _dcAgent.BluetoothObserver.BluetoothDetectionResponse -= CloseFrameIfDisconnected;
            _dcAgent.DCCommandQ.OnStartCommand -= SliderUpdate;
            _dcAgent.ConnectionRelay.OnDCTransferProgress -= _firmwareProgressSlider.SetProgress;
            _dcAgent.DCCommandQ.OnCommandCountChanged -= UpdateButtonsForDisconnectingActions;
        }
    }
}
