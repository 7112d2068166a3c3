/*
 * Drives a Unity panel that shows one dive computer agent's state and turns its button clicks into
 * connect, disconnect, download and navigation actions. Awake wires the click listeners. Init runs
 * only once: it stores the services and subscribes to language, connection and stored-device
 * events. SetDiveComputer swaps the shown agent by unsubscribing from the previous agent's events,
 * subscribing to the new agent's relay, queue, cache and Bluetooth events and redrawing the whole
 * view. Those agent events then refresh single parts of the panel, such as the progress text, the
 * queue button or the download button. The click handlers use _dcAgent without a null check, so an
 * agent must be set before they fire.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Extensions;
using Assets.Scripts.UI.GUI.LanguageSource;
using Assets.Scripts.Utility;
using I2.Loc;
using MaterialUI;
using QuabeRix.Modules.DiveComputer.Bluetooth.Connection;
using QuabeRix.Modules.DiveComputer.Controllers;
using QuabeRix.Modules.DiveComputer.Controllers.ConnectionUtility;
using QuabeRix.Modules.DiveComputer.Controllers.DiveComputerAgent;
using QuabeRix.Modules.DiveComputer.Controllers.DiveComputerAgent.DCAgentComponents;
using QuabeRix.Modules.DiveComputer.Controllers.DownloadHandlers;
using QuabeRix.Modules.DiveComputer.Controllers.DownloadLibs;
using QuabeRix.Modules.DiveComputer.Controllers.StoredDevices;
using QuabeRix.Modules.DiveComputer.Controllers.Customize;
using Assets.Scripts.Communication.DeviceCommunication.Discovery;
using QuabeRix.Modules.DiveComputer.DiveComputerWindow.Panels.Common;
using QuabeRix.Modules.DiveComputer.Firmware;
using QuabeRix.Modules.DiveComputer.Persistence;
using QuabeRix.TELBETEC.Buttons;
using QuabeRix.TELBETEC.Widgets;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Communication.DeviceCommunication.Helpers;
using FirmwareManager = QuabeRix.Modules.DiveComputer.Firmware.FirmwareManager;
using LogSupportedFormat = Assets.Scripts.UI.DeviceCommunication.LogSupportedFormat;

namespace QuabeRix.Modules.DiveComputer.DiveComputerWindow.Panels.DveComputerView
{
    public class DiveComputerPanelView : MonoBehaviour
    {
        [Header("Title")]
        [SerializeField] private Text Title;
        [Header("Info Box")]
        [SerializeField] private ImageIconDiveComputerWidget _diveComputerImage;
        
        [Header("Buttons")]
        [SerializeField] private Button DownloadDivesButton;
        [SerializeField] private Button DownloadNewDives;
        
        [Header("Navigation Buttons")]
        [SerializeField] private Button DivesButton;
        [SerializeField] private Button FirmwareButton;
        [SerializeField] private Button _optionsButton;
        [SerializeField] private Button _aboutButton;
        [SerializeField] private Button _moreButton;
        
        [Header("Main Buttons and Toggles")]
        [SerializeField] private Text _autoConnectText;
        [SerializeField] private Button ConnectButton;
        [SerializeField] private Button DisconnectButton;
        [SerializeField] private RowSwitchButton _backgroundToggle;
        
        [Header("Status Panel data")]
        [SerializeField] private Text ConnectionStatus;
        [SerializeField] private ProgressSlider _progressSlider;
        [SerializeField] private Button _queueButton;
        [SerializeField] private GameObject _queueButtonIcon;
        
        [Header("Communication tools")]
        [SerializeField] private Assets.QuabeRix.Modules.CommonTools.Ui.SimpleTweet CommandStatusTweeter;
        [SerializeField] private Color ErrorColour;
        
        
        
        

        /// <summary>
        /// Returns the firmware list for an agent. UpdateFirmwareButton treats entry 0 as the
        /// newest release.
        /// </summary>
        private Func<DCDeviceAgent, List<FirmwareManager.FirmwareInformation>> _getAvailableFirmware;
        private CustomDiveComputerService _customDiveComputerService;
        private DiveComputerDownloadHandlerFactory _diveComputerDownloadHandler;
        private DeviceConnectionController _deviceConnectionController;
        private DCPanels _dcPanels;

        private DCDeviceAgent _dcAgent;
        /// <summary>
        /// Set by the first Init call so that later calls neither replace the services nor
        /// subscribe the handlers a second time.
        /// </summary>
        private bool _didInit = false;

        /// <summary>
        /// Listeners are added here, before Init runs. The Dives button starts non-interactive
        /// until CalculateButtonState learns the agent's connection state.
        /// </summary>
        public void Awake()
        {
            SetupSimpleButtons();
            SetupNavigationButtons();
            ToggleButtonsDCForUI(false);
        }

        /// <summary>
        /// Removes every subscription made by BindEvents and BindToAgent, so none of those sources
        /// call into this panel after it is destroyed.
        /// </summary>
        public void OnDestroy()
        {
            UnbindEvents();
        }


        private void SetupSimpleButtons()
        {
            // The Disconnect and Connect buttons are reached through ?., so a missing reference
            // just skips adding that listener.
            DisconnectButton?.onClick.AddListener(Disconnect);
            ConnectButton?.onClick.AddListener(OnConnectClicked);
            DownloadDivesButton.onClick.AddListener(OnLegacyDownloadClicked);
            DownloadNewDives.onClick.AddListener(OnDownloadNewDivesClicked);
        }

        /// <summary>
        /// Each lambda reads _dcPanels and _dcAgent when the click happens, not when it is wired,
        /// so it always passes the agent most recently given to SetDiveComputer.
        /// </summary>
        private void SetupNavigationButtons()
        {
            _moreButton.onClick.AddListener(() =>
            {
                _dcPanels.ShowMore(_dcAgent);
            });
            
            _queueButton.onClick.AddListener(() =>
            {
                _dcPanels.ShowQueue(_dcAgent);
            });
            
            DivesButton.onClick.AddListener(() =>
            {
                _dcPanels.ShowDiveLogManifest(_dcAgent);
            });
            
            FirmwareButton.onClick.AddListener(() =>
            {
                _dcPanels.ShowFirmwareUpdate(_dcAgent);
            });
        }
        
        public void Init(DCPanels dcPanels,
            CustomDiveComputerService customDCService,
            DiveComputerDownloadHandlerFactory downloadHandlerFactory,
            DeviceConnectionController deviceConnectionController,
            Func<DCDeviceAgent, List<FirmwareManager.FirmwareInformation>> getAvailableFirmware)
        {
            // A repeated call returns here and leaves the first set of services and subscriptions
            // in place.
            if (_didInit)
            {
                return;
            }        
            _didInit = true;
            _dcPanels = dcPanels;
            _customDiveComputerService = customDCService;
            _diveComputerDownloadHandler = downloadHandlerFactory;
            _deviceConnectionController = deviceConnectionController;
            _getAvailableFirmware = getAvailableFirmware;

            // An empty tweet clears any leftover status text.
            CommandStatusTweeter.Tweet(""); //clear status text
            // Text copied out of the status widget's FIFO is prefixed with the system info JSON.
            CommandStatusTweeter.TextFiFoWidget.FifoCopyPrefix = 
                CommandStatusTweeter.TextFiFoWidget.FifoCopyPrefix = "SystemInfo:\n" + EmailUtil.GetSystemInfoPropertiesJson();
            // Subscribing is done only after _deviceConnectionController is assigned, because
            // BindEvents dereferences it.
            BindEvents();
        }


        private void BindEvents()
        {
            Settings.displayLanguageChanged += UpdateLocalzationForCPM;
            _deviceConnectionController.onStartConnection += ShowConnecting;
            _deviceConnectionController.onFailedConnection += ConnectionFailed;
            StoredDiveComputerController.OnStoredDiveComputerUpdated += FirmwareButtonUpdateOnStoredDC;
            
        }

        private void UnbindEvents()
        {
            Settings.displayLanguageChanged -= UpdateLocalzationForCPM;
            // The null check covers a panel that is destroyed without Init ever running, since
            // BindEvents would then never have subscribed.
            if (_deviceConnectionController != null)
            {
                _deviceConnectionController.onStartConnection -= ShowConnecting;
                _deviceConnectionController.onFailedConnection -= ConnectionFailed;
            }
            StoredDiveComputerController.OnStoredDiveComputerUpdated -= FirmwareButtonUpdateOnStoredDC;
            UnbindFromLastDC();
            
        }

        private void Disconnect()
        {
            // While the agent is busy, nothing is sent and no disconnecting status is shown.
            if (DiveComputerDialogues.IsDiveComputerBusy(_dcAgent)) { return; }

            CommandStatusTweeter.Tweet(ScriptLocalization.common.disconnecting);
            ConnectionUtil.Disconnect(_dcAgent);
        }


        private void OnConnectClicked()
        {
            // A click during a connection attempt is ignored, so a second attempt is never
            // started.
            if (_deviceConnectionController.IsAttemptingConnection)
            {
                return;
            }

            // Any connected device is dropped first, so the new connection for _dcAgent does not
            // run beside an old one.
            if (_deviceConnectionController.IsADeviceConnected)
            {
                _deviceConnectionController.DisconnectAllKnownDevices();
            }

            _deviceConnectionController.ConnectByDeviceFallbackWithModel(_dcAgent);
        }

        private void OnLegacyDownloadClicked()
        {
            // Agents without full quick-connect support open the dive log manifest instead, by
            // reusing the Dives button's own click handler.
            if (!_dcAgent.IsFullQuickConnctSupport())
            {
                DivesButton.onClick.Invoke();
                return;
            }
            OnDownloadPredatorDivesClicked();
        }
        
        private void OnDownloadPredatorDivesClicked()
        {
            // Uses the PNF handler and passes an empty record list instead of a selection.
            IDiveComputerDownloadHandler downloadHandler = _diveComputerDownloadHandler.GetHandler(_dcAgent, DiveComputerDownloadHandlerFactory.TypeOfHandler.PNF);
            DiveLogDownloadUtil.DownloadSelectedDives(_dcAgent, new List<ManifestRecordParsers.ManifestRecord>(), downloadHandler);
        }

        public void OnDownloadNewDivesClicked()
        {
            List<ManifestRecordParsers.ManifestRecord> divesToDownload = DiveLogDownloadUtil.GetUnQueuedDives(_dcAgent);
            // No unqueued dives means there is nothing to start, so no download handler is
            // created.
            if (divesToDownload.Count == 0)
            {
                return; // already have all dives!
            }

            // Nothing is queued while the running command will disconnect the device.
            if (_dcAgent.DCCommandQ.WillCurrentCommandDisconnect())
            {
                return;
            }

            IDiveComputerDownloadHandler downloadHandler = _diveComputerDownloadHandler.GetHandler(_dcAgent, DiveComputerDownloadHandlerFactory.TypeOfHandler.PNF);
            DiveLogDownloadUtil.DownloadSelectedDives(_dcAgent, divesToDownload, downloadHandler);
        }


        #region EventHandlers

        private void SetCurrentDCActionMessage(string message)
        {
            CommandStatusTweeter.Tweet(message);
        }


        private void ShowConnecting(string id, int connectType)
        {
            // Connection events are raised for any device, so this reacts only while an agent is
            // shown and the event's id matches it.
            if (_dcAgent == null)
            {
                return;
            }

            if (_dcAgent.DeviceId != id)
            {
                return;
            }

            // With auto-connect on, UpdateConnectArea already keeps the slider visible and the
            // Connect button hidden, so nothing needs to change.
            if (_dcAgent.CustomDiveComputer.AutoConnect == 1)
            {
                return;
            }

            ConnectButton.gameObject.SetActive(false);
            _progressSlider.gameObject.SetActive(true);
            _progressSlider.SetProgress(0, ScriptLocalization.dc_bt.connecting);
        }

        /// <summary>
        /// Undoes ShowConnecting for the shown agent: the Connect button is shown again and the
        /// slider hidden, under the same id and auto-connect checks.
        /// </summary>
        private void ConnectionFailed(ConnectToDiveComputerResult result)
        {
            if (_dcAgent == null)
            {
                return;
            }

            if (result.DeviceId != _dcAgent.DeviceId)
            {
                return;
            }

            if (_dcAgent.CustomDiveComputer.AutoConnect == 1)
            {
                return;
            }

            ConnectButton.gameObject.SetActive(true);
            _progressSlider.gameObject.SetActive(false);
        }

        #endregion
        public void SetDiveComputer(DCDeviceAgent agent)
        {
            // Must run before _dcAgent is replaced, because UnbindFromLastDC unsubscribes through
            // that field. Otherwise the old agent's events would keep updating this panel.
            UnbindFromLastDC();
            _dcAgent = agent;
            BindToAgent();
            UpdateDiveComputerView();
        }

        private void UpdateDiveComputerView()
        {
            CachedLinkedDevice dcd = _dcAgent.CachedLinkedDevice;

            // The title is optional; every other reference used here is dereferenced directly.
            if (Title != null)
                Title.text = _dcAgent.CustomOrDefaultName;

            _diveComputerImage.SetDiveComputerByModelName(dcd.DeviceName);
            
            UpdateConnectArea();
            TweetConnectStatus();
            // When connected, the relay's last message replaces the Bluetooth prompt that
            // TweetConnectStatus may have just shown.
            if(_dcAgent.IsConnected)
                CommandStatusTweeter.Tweet(_dcAgent.ConnectionRelay.LastSeenMessage);
            UpdateSliderString();
            
            CalculateButtonState();
        }

        /// <summary>
        /// Each of the seven subscriptions here has a matching removal in UnbindFromLastDC. Adding
        /// a subscription needs a matching removal there too.
        /// </summary>
        private void BindToAgent()
        {
            _progressSlider.EnableTimeEstimate = true;
            _dcAgent.ConnectionRelay.OnDCTransferProgress += _progressSlider.SetProgress;
            _dcAgent.ConnectionRelay.OnReportDiveComputerResponse += DisplayResult;
            _dcAgent.ConnectionRelay.UpdateDisplayedMessage += SetCurrentDCActionMessage;
            _dcAgent.BluetoothObserver.BluetoothDetectionResponse += OnAgentBluetoothDetectionResponse;
            _dcAgent.DCCommandQ.OnCommandCountChanged += UpdateQueue;
            _dcAgent.DCCommandQ.OnCommandComplete += UpdateOnCommandFinished;
            _dcAgent.CacheInterface.OnDivesAdded += UpdateNewDownloadDivesButton;
        }

        private void UnbindFromLastDC()
        {
            if (_dcAgent == null)
            {
                return;
            }

            _dcAgent.ConnectionRelay.OnDCTransferProgress -= _progressSlider.SetProgress;
            _dcAgent.ConnectionRelay.UpdateDisplayedMessage -= SetCurrentDCActionMessage;
            _dcAgent.DCCommandQ.OnCommandCountChanged -= UpdateQueue;
            _dcAgent.DCCommandQ.OnCommandComplete -= UpdateOnCommandFinished;
            _dcAgent.ConnectionRelay.OnReportDiveComputerResponse -= DisplayResult;
            _dcAgent.BluetoothObserver.BluetoothDetectionResponse -= OnAgentBluetoothDetectionResponse;
            _dcAgent.CacheInterface.OnDivesAdded -= UpdateNewDownloadDivesButton;
        }

        /// <summary>
        /// The id is not checked, so every detection response from this agent redraws the full
        /// view.
        /// </summary>
        private void OnAgentBluetoothDetectionResponse(string id)
        {        
            UpdateDiveComputerView();
        }
        

        private void UpdateConnectArea()
        {
            // Example: if connected, Connect is hidden and the slider shown. If disconnected with
            // AutoConnect 0, Connect is shown and the slider hidden. If disconnected with
            // AutoConnect 1, Connect is hidden and the slider shown. With any other AutoConnect
            // value while disconnected, both are hidden.
            ConnectButton.gameObject.SetActive(!_dcAgent.IsConnected && _dcAgent.CustomDiveComputer.AutoConnect == 0);
            _progressSlider.gameObject.SetActive(_dcAgent.IsConnected || _dcAgent.CustomDiveComputer.AutoConnect == 1);
            UpdateProgressString();
            // The Disconnect button is always hidden by this view refresh.
            DisconnectButton.gameObject.SetActive(false);
        }

        private void UpdateProgressString()
        {
            var progressStr = _dcAgent.IsConnected ? ScriptLocalization.dc_bt.connected : ScriptLocalization.common.disconnected;
            // Resets the slider to 0 with a connected or disconnected label.
            _progressSlider.SetProgress(0, progressStr);
        }

        private void UpdateOnCommandFinished(QuabeRix.Mediation.CommandPattern.ICommand command)
        {
            // A finished DC_CONFIG command causes the download buttons to be re-evaluated, because
            // they depend on the agent's log format and quick-connect support.
            if(command.SubjectId == "DC_CONFIG")
            {
                UpdateDiveDownloadListButtons();
            }

            // The label is reset only once the queue is empty, so a running queue keeps its
            // progress text.
            if (_dcAgent.DCCommandQ.TotalCommands() != 0)
            {
                return;
            }
            UpdateProgressString();
        }

        private void UpdateLocalzationForCPM()
        {
            if(_dcAgent == null)
            {
                return;
            }
            UpdateDiveComputerView();
        }

        private void CalculateButtonState()
        {
            UpdateConnectArea();
            UpdateDiveDownloadListButtons();
            UpdateFirmwareButton();
            ToggleButtonsDCForUI(_dcAgent.IsConnected);
            UpdateQueueNavigatorButton();
            UpdateNewDownloadDivesButton();
        }
        private void UpdateDiveDownloadListButtons()
        {
            // Example: Predator format shows the full download button, interactive only when
            // connected, and hides Dives. A non-Predator agent with full quick-connect support
            // shows Dives and hides the full download button. A non-Predator agent without that
            // support shows the full download button.
            bool show_predator_download = _dcAgent.SupportedLogFormat == LogSupportedFormat.Predator;
            bool is_connected = _dcAgent.IsConnected;
            bool show_full_download_button = show_predator_download || !_dcAgent.IsFullQuickConnctSupport();
            DownloadDivesButton.gameObject.SetActive(show_full_download_button);
            if (DownloadDivesButton.TryGetComponent(out MaterialButton button))
                button.interactable = is_connected;
            DivesButton.gameObject.SetActive(!show_full_download_button);
        }

        private void UpdateNewDownloadDivesButton()
        {
            bool is_predator = _dcAgent.SupportedLogFormat == LogSupportedFormat.Predator;
            var manifestLists = DiveLogDownloadUtil.GetUnQueuedDives(_dcAgent);
            // Enabling requires at least one unqueued dive whose StartTime string is in neither
            // the download queue nor the success list. The count in the label, however, is every
            // unqueued dive.
            bool dives_found = manifestLists.Any(x => !_dcAgent.DownloadsManagement.IsInDownloadQueue(x.StartTime.ToString()) && !_dcAgent.DownloadsManagement.IsInSuccess(x.StartTime.ToString()));
            bool download_dives_active = _dcAgent.IsConnected && dives_found && !is_predator;
            
            // Example: connected, not Predator, with 3 unqueued dives of which one is not yet
            // queued or downloaded, gives the download label plus " (3)", and the button is
            // enabled. Any failed condition gives " (0)" and a disabled button.
            string title = download_dives_active 
                ? ScriptLocalization.dc_bt.download_dives + string.Format(" ({0})",manifestLists.Count) 
                : ScriptLocalization.dc_bt.download_dives + $" (0)";
            // The label lives on a child object named "Text" that has a TextMeshProUGUI component.
            // Renaming that child breaks this lookup.
            DownloadNewDives.transform.Find("Text").gameObject.GetComponent<TextMeshProUGUI>().text = title;

            SetButtonInteractivity(DownloadNewDives, download_dives_active);
            
            // Visibility depends only on the format and quick-connect support, so the button can
            // be visible but disabled.
            bool dive_found_to_download =
                !is_predator && _dcAgent.IsFullQuickConnctSupport();
            DownloadNewDives.gameObject.SetActive(dive_found_to_download);
        }
        
        private void UpdateFirmwareButton()
        {        
            // Example: newest firmware Version 12 against a cached FirmwareVersion of 11 switches
            // the label to the update text. Versions 11 against 11, or an empty list, keep the
            // plain firmware label.
            bool firmwareAvailable = _getAvailableFirmware.Invoke(_dcAgent).TryGetValue(0, out FirmwareManager.FirmwareInformation latest_firmware);
            string text = ScriptLocalization.dc_bt.firmware;
            int DCFirmwareVersion = _dcAgent.CachedLinkedDevice.FirmwareVersion;
            if (firmwareAvailable && latest_firmware.Version > DCFirmwareVersion)
            {
                text = ScriptLocalization.update_firmware;
            }
            FirmwareButton.transform.Find("Text").gameObject.GetComponent<TextMeshProUGUI>().text = text;
            SetButtonInteractivity(FirmwareButton, _dcAgent.IsConnected);
        }
        
        private void FirmwareButtonUpdateOnStoredDC(CachedLinkedDevice cld)
        {
            // Stored-device updates for other devices, or arriving before an agent is set, are
            // ignored.
            if (_dcAgent == null || _dcAgent.DeviceId != cld.DeviceID)
            {
                return;
            }
            UpdateFirmwareButton();
        }

        private void ToggleButtonsDCForUI(bool state)
        {            
            SetButtonInteractivity(DivesButton, state);
        }

        private void SetButtonInteractivity(Button button, bool enabled)
        {
            // Buttons without a MaterialButton component are left unchanged.
            if (button.TryGetComponent(out MaterialButton materialButton))
            {
                materialButton.interactable = enabled;
            }
        }
        
        private void UpdateQueueNavigatorButton()
        {
            // The queue button and its icon are shown only while the queue holds a command meant
            // to be shown to the user.
            if (_dcAgent.DCCommandQ.GetNextUserShowingCommand() == null)
            {
                _queueButton.gameObject.SetActive(false);
                _queueButtonIcon.SetActive(false);
                return;
            }
            _queueButton.gameObject.SetActive(true);
            _queueButtonIcon.SetActive(true);
        }

        private void TweetConnectStatus()
        {
            // A detected device gets no prompt. Otherwise the user is asked to enable Bluetooth,
            // with an extra line when auto-connect is on.
            if (_dcAgent.BluetoothObserver.IsAgentInGivenState(AgentBluetoothDetectionObserver.DiveComputerState.Detected))
                return;
            string message = string.Format(ScriptLocalization.dc_bt.f_enable_dc_bluetooth_0, _dcAgent.CustomOrDefaultName);
            if (_dcAgent.CustomDiveComputer.AutoConnect == 1)
                message += "\n" + ScriptLocalization.dc_bt.auto_connect_is_on;
            CommandStatusTweeter.Tweet(message);
        }

        private void DisplayResult(IResponseDTO response)
        {
            // Successful responses show nothing; only failures reach the status text.
            if (response.Success)
            {
                return;
            }

            TweetResultErrorMessage(response);
        }

        private void UpdateQueue()
        {
            UpdateSliderString();
            UpdateQueueNavigatorButton();
            UpdateNewDownloadDivesButton();
        }

        private void UpdateSliderString()
        {
            var currCmd = _dcAgent.DCCommandQ.CurrentCommand();
            // With no current command the string is empty, and the slider keeps its previous text
            // format.
            string progress_string = currCmd == null ? "" : CommandEvent.CommandDisplayStrings[currCmd.SubjectId];
            if (!string.IsNullOrEmpty(progress_string))
                _progressSlider.SetTextFormat(progress_string);
        }

        public void TweetResultErrorMessage(IResponseDTO response)
        {
            var actionToUse = response.GetErrorPopup();
            string message = response.ErrorMessage;
            // The error code and raw message are turned into friendly text, which is tweeted in
            // ErrorColour together with the response's popup action.
            message = LanguageBTErrorMessageFriendly.GetErrorMessage(response.ErrorCode, message);
            CommandStatusTweeter.Tweet(message, actionToUse, true, ErrorColour);
        }
        
        public async void LockAi()
        {
            // Returns without sending when the agent reports that enabling AI is not available.
            // Otherwise it awaits DisableAi and passes the response to DisplayResult.
            if (!_dcAgent.IsSendEnableAIAvailable())
            {
                return;
            }

            var resp = await DiveComputerCustomize.DisableAi(_dcAgent);
            
            DisplayResult(resp);
        }
    }
}
