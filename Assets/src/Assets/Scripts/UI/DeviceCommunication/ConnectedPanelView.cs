/*
 * Drives the panel shown while a dive computer is connected. Initialize wires the panel's buttons
 * to callbacks supplied by the caller, and the caller later calls the Display and Show methods
 * with results to update text and open dialogs. Pressing an action button switches the action
 * buttons off through SetButtonsEnabled, and several result paths switch them back on. The dive
 * manifest flow keeps only records not downloaded before, shows them as a checkbox list, and maps
 * the ticked indices back to records for the download callback. One progress dialog is kept in
 * _loadingDialog; ShowLoadingDialog replaces it and OnProgress feeds it fractions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Communication.DeviceCommunication.Application.DiveCAN.UDS;
using Assets.Scripts.Communication.DeviceCommunication.Application.DiveCAN.UDS.SessionPacket;
using Assets.Scripts.Communication.DeviceCommunication.Helpers;
using Assets.Scripts.Communication.Firmware;
using Assets.Scripts.DataModels.Variable_Classes;
using Assets.Scripts.Extensions;
using Assets.Scripts.FileFormats.Import.DiveLogParser.Utility;
using Assets.Scripts.UI.Helpers;
using Assets.Scripts.Utility;
using I2.Loc;
using MaterialUI;
using SimpleFileBrowser;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.DeviceCommunication
{
    public partial class ConnectedPanelView : MonoBehaviour
    {
        [Header("Buttons")]
        [SerializeField]
        private Button DownloadDivesButton;
        [SerializeField]
        private Button UpdateFirmwareButton;
        [SerializeField]
        private Button EnableAiButton;
        [SerializeField]
        private Button GetInfoButton;
        [SerializeField]
        private Button DisconnectButton;
        [SerializeField]
        private Button AdvancedOptionsButton;
        [Header("Display")]
        [SerializeField]
        private Text ConnectedText;
        [SerializeField]
        private Text OptionText;
        [SerializeField]
        private Image DiveComputerImage;

        /// <summary>
        /// Month-day-year pattern used for the start date in each manifest checkbox line.
        /// </summary>
        public static string TO_STRING_FORMAT = "MM-dd-yyyy";

        public static string FIRMWARE_TRANSFER_SUCCESS => ScriptLocalization.dc_bt.firmware_transfer_success_title;
        public static string FIRMWARE_TRANSFER_SUCCESS_TITLE => ScriptLocalization.dc_bt.firmware_transfer_success_title;

        /// <summary>
        /// Holds the filtered records behind the most recent manifest dialog, in the same order as
        /// its checkbox lines.
        /// </summary>
        private ManifestCheckboxListVo _manifestCheckboxList;
        private MaterialUI.DialogCheckboxList _manifestListDialog;
        /// <summary>
        /// The single progress dialog; it stays null until the first ShowLoadingDialog call.
        /// </summary>
        private MaterialUI.DialogProgress _loadingDialog;
        private Action _onDownloadDivesButtonClicked;
        private Action _onUpdateFirmwareButtonClicked;
        private Action _onEnableAiButtonClicked;
        private Action _onDeviceDisconnectClicked;
        /// <summary>
        /// Receives only the manifest records whose checkboxes were ticked.
        /// </summary>
        private Action<List<ManifestRecord>> _onDownloadSelectedDivesAction;
        private Action<FirmwareInformation> _onFirmwareUpdateSelectedAction;
        private Action _onGetInfoButtonClicked;

        /// <summary>
        /// Stores the callbacks and attaches click listeners. Listeners are added rather than
        /// replaced, so a second call would run each callback twice per click.
        /// </summary>
        public void Initialize(
            Action onDownloadDivesButtonClicked,
            Action onUpdateFirmwareButtonClicked,
            Action onEnableAiButtonClicked,
            Action onGetInfoButtonClicked,
            Action onDeviceDisconnectClicked,
            Action<List<ManifestRecord>> onDownloadSelectedDivesAction,
            Action<FirmwareInformation> onFirmwareUpdateSelectedAction,
            Action<string> onUpdateFirmwareClicked)
        {
            _onDownloadDivesButtonClicked = onDownloadDivesButtonClicked;
            _onUpdateFirmwareButtonClicked = onUpdateFirmwareButtonClicked;
            _onEnableAiButtonClicked = onEnableAiButtonClicked;
            _onGetInfoButtonClicked = onGetInfoButtonClicked;
            _onDeviceDisconnectClicked = onDeviceDisconnectClicked;
            _onDownloadSelectedDivesAction = onDownloadSelectedDivesAction;
            _onFirmwareUpdateSelectedAction = onFirmwareUpdateSelectedAction;

            // Buttons are switched off before the callback runs, so no second command can start
            // until a result method turns them back on.
            DownloadDivesButton.onClick.AddListener(() =>
            {
                SetButtonsEnabled(false);
                _onDownloadDivesButtonClicked();
            });
            UpdateFirmwareButton.onClick.AddListener(() =>
            {
                // Unlike the other actions, this one leaves the buttons on and hands the chosen
                // path straight to the onUpdateFirmwareClicked parameter, which the closure
                // captures and no field stores.
                FileBrowser.ShowLoadDialog((path) =>
                {
                    LogManager.Trace($"Selected {path}");
                    onUpdateFirmwareClicked(path);
                },
                () =>
                {
                    LogManager.Trace($"Cancelled");
                },
                false, null, "Load", "Select");
            });
            EnableAiButton.onClick.AddListener(() =>
            {
                SetButtonsEnabled(false);
                _onEnableAiButtonClicked();
            });
            GetInfoButton.onClick.AddListener(() =>
            {
                SetButtonsEnabled(false);
                _onGetInfoButtonClicked();
            });
            AdvancedOptionsButton.onClick.AddListener(() =>
            {

            });
            // The disconnect button is not in SetButtonsEnabled's set, so it stays usable while a
            // command is running.
            DisconnectButton.onClick.AddListener(async () =>
            {
                _onDeviceDisconnectClicked();
            });
        }

        /// <summary>
        /// Sets the component's enabled flag on the five action buttons. The disconnect button is
        /// left out on purpose of this set.
        /// </summary>
        private void SetButtonsEnabled(bool value)
        {
            DownloadDivesButton.enabled = value;
            UpdateFirmwareButton.enabled = value;
            EnableAiButton.enabled = value;
            AdvancedOptionsButton.enabled = value;
            GetInfoButton.enabled = value;
        }

        /// <summary>
        /// Activates the panel and resets it for a new connection: buttons on, the AI button shown
        /// only when the model allows it, and the result line cleared.
        /// </summary>
        public void DisplayConnectedDiveComputer(ConnectedPanelModel cpm)
        {
            gameObject.SetActive(true);

            SetButtonsEnabled(true);
            
            EnableAiButton.gameObject.SetActive(cpm.EnableAiEnabled);
            DiveComputerImage.SetImage(SWDiveComputerImageHelper.Instance.GetImageData(cpm.DiveComputerName));
            ConnectedText.text = ScriptLocalization.dc_bt.successfully_connected__;
            OptionText.text = string.Empty;
        }

        /// <summary>
        /// Shows a success line or the failure text with the response's error code, then lets the
        /// user issue the next command.
        /// </summary>
        public void DisplayResult(IResponseDTO response)
        {
            if (response.Success)
            {
                OptionText.text = ScriptLocalization.dc_bt.command_success;
            }
            else
            {
                OptionText.text = string.Format(ScriptLocalization.dc_bt.f_command_failed_0, response.ErrorCode);
            }

            SetButtonsEnabled(true);
        }

        public void DisplayManifest(List<ManifestRecordDto> manifestRecords)
        {
            // With an empty list, only a trace is written; no dialog opens and the buttons are not
            // touched here.
            if (manifestRecords.Count > 0)
            {
                var skippedRecords = new List<ManifestRecordDto>();

                // Only records not downloaded before are offered for selection.
                skippedRecords.AddRange(manifestRecords.Where(dto => !dto.DownloadedPreviously));

                _manifestCheckboxList = new ManifestCheckboxListVo() { ManifestRecordDtos = skippedRecords };

                // Built from the same filter and order as skippedRecords, so checkbox i always
                // describes skippedRecords[i].
                var manifestStrings = manifestRecords
                    .Where(dto => !dto.DownloadedPreviously)
                    .Select(dto => dto.ManifestRecord)
                    .Select(GetManifestCheckboxDisplayString);

                // Cancelling the dialog turns the buttons back on; OK passes the ticked flags to
                // OnDivesToDownloadSelected together with the filtered list.
                _manifestListDialog = DialogManager.ShowCheckboxList(
                    manifestStrings.ToArray(),
                    selectedIndices => OnDivesToDownloadSelected(selectedIndices, skippedRecords),
                    ScriptLocalization.common.ok,
                    ScriptLocalization.dive_list.dives,
                    MaterialIconHelper.GetIcon(MaterialIconEnum.PLAYLIST_ADD),
                        () => SetButtonsEnabled(true),
                    ScriptLocalization.common.cancel,
                    ShowDownloadedDives
                    );
            }
            else
            {
                LogManager.Trace(
                    "manifestRecords array was empty in OnManifestDownloadComplete in ImportDesktopWindowUI");
            }
        }

        /// <summary>
        /// Builds one checkbox line from the localized dive label, the dive number, the start date,
        /// the depth converted for the record's unit system, and the friendly duration in
        /// parentheses.
        /// </summary>
        public string GetManifestCheckboxDisplayString(ManifestRecord manifestRecord)
        {
            var diveNumber = manifestRecord.DiveNumber;
            // StartTime is read as Unix time and turned into a date string, so this variable holds
            // formatted text, not seconds.
            var startTimeInSeconds = DiveLogUtil.FromUnixTime(manifestRecord.StartTime)
                .ToString(TO_STRING_FORMAT);
            var depth = UnitFormatter.AutomaticConverterString(manifestRecord.MaxDepth, (int)manifestRecord.UnitSystem);

            return
                $"{ScriptLocalization.dive_details.dive_number} {diveNumber} {startTimeInSeconds} {depth} ({UnitFormatter.FriendlyTimeFromSeconds((int)manifestRecord.DiveTimeInSeconds)})";
        }

        private void OnDivesToDownloadSelected(bool[] selectedIndices, List<ManifestRecordDto> manifestRecords)
        {
            LogManager.Trace($"Selected these: {selectedIndices.ToJson()}");
            LogManager.Trace($"There are a total of: {manifestRecords?.Count.ToString() ?? "none"}");
            // Keeps the record at position i only when flag i is true and exists. For example,
            // flags [true, false, true] over three records keep records 0 and 2. A flags array
            // shorter than the list drops the records past its end.
            var result = manifestRecords.Select(dto => dto.ManifestRecord)
                .Where((t, i) => i < selectedIndices.Length && selectedIndices[i])?.ToList();

            _onDownloadSelectedDivesAction?.Invoke(result);
        }

        public void DisplayFirmwareList(List<FirmwareInformation> firmwareInformationList, string modelName, string currentLanguage, string currentVersion)
        {
            // With no firmware available, an info alert is shown and the method returns before any
            // list is built.
            if (firmwareInformationList.Count == 0)
            {
                DialogManager.ShowAlert(
                    ScriptLocalization.dc_bt.no_firmware_update_available,
                    title: ScriptLocalization.dc_bt.no_firmware_title_string,
                    iconInfo: MaterialUI.MaterialIconHelper.GetIcon(MaterialIconEnum.INFO));

                // Let users interact with the device
                SetButtonsEnabled(true);

                return;
            }

            // Each option reads "Language (Version)", and the selected index points back into
            // firmwareInformationList to pick the entry passed to the callback.
            DialogManager.ShowRadioList
            (
                options: firmwareInformationList.Select(firmwareInformation =>
                    $"{firmwareInformation.Language} ({firmwareInformation.Version})").ToArray(),
                (selectedIndex) => _onFirmwareUpdateSelectedAction?.Invoke(firmwareInformationList[selectedIndex]),
                onCancel: () => SetButtonsEnabled(true)
            );

            // Let users interact with the device
            SetButtonsEnabled(true);
        }

        public void HideLoadingDialog()
        {
            // With no dialog, or one that is already inactive, nothing happens, and the buttons
            // keep their current state.
            if (_loadingDialog == null || !_loadingDialog.isActiveAndEnabled)
            {
                return;
            }

            // Before hiding, the bar is put back to zero and into indeterminate mode.
            _loadingDialog.progressIndicator.SetProgress(0f);
            _loadingDialog.progressIndicator.StartIndeterminate();
            _loadingDialog.Hide();

            SetButtonsEnabled(true);
        }

        public void ShowLoadingDialog(int currentItem, int totalItems)
        {
            // Any dialog that is still open is hidden first, so only one progress dialog is on
            // screen.
            HideLoadingDialog();

            string message = ScriptLocalization.common.loading;

            // currentItem counts from zero. For example, currentItem 0 with totalItems 5 shows
            // "Loading: 1/5". A totalItems of zero or less shows just the loading word.
            if (totalItems > 0)
            {
                message = $"{ScriptLocalization.common.loading}: {currentItem + 1}/{totalItems}";
            }

            _loadingDialog = DialogManager.ShowProgressLinear(
            ScriptLocalization.common.transfer_in_progress_string,
            message,
                MaterialIconHelper.GetIcon(MaterialIconEnum.HOURGLASS_EMPTY),
                onClose: new System.Action(OnCloseProgressDialogAction));
        }

        /// <summary>
        /// When the user closes the progress dialog, this goes through HideLoadingDialog, which
        /// also turns the buttons back on.
        /// </summary>
        private void OnCloseProgressDialogAction()
        {
            HideLoadingDialog();
        }

        public void OnProgress(object sender, TransferProgressEventArgs args)
        {
            // Progress events that arrive while no dialog is shown are ignored.
            if (_loadingDialog == null || !_loadingDialog.isActiveAndEnabled)
            {
                return;
            }

            float value = 0.0f;

            // Guards against dividing by zero and keeps the bar at zero until some work is done.
            // For example, Complete 30 of Total 120 gives 0.25.
            if (args.Total > 0 && args.Complete > 0)
            {
                value = (float)args.Complete / args.Total;
            }

            _loadingDialog.progressIndicator.SetProgress(value);
        }

        public void Close()
        {
            // Only deactivates the panel; the stored callbacks and listeners stay in place for the
            // next DisplayConnectedDiveComputer.
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Shows the success alert and then turns the action buttons back on.
        /// </summary>
        public void DisplaySuccessfulFirmwareResult(FirmwareInformation firmwareInformation)
        {
            DialogManager.ShowAlert(
                FIRMWARE_TRANSFER_SUCCESS,
                title: ConnectedPanelView.FIRMWARE_TRANSFER_SUCCESS_TITLE,
                iconInfo: MaterialIconHelper.GetIcon(MaterialIconEnum.INFO));

            // Let users interact with the device
            SetButtonsEnabled(true);
        }
    }
}
