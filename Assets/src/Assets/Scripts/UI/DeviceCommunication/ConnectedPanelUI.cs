/*
 * Drives the Unity panel shown while a dive computer is connected. Initialize binds the panel's
 * buttons to caller callbacks and stores two selection callbacks that the dialogs report to later.
 * DisplayManifest keeps only dives not downloaded before and shows them as a checkbox dialog. The
 * ticked indices are mapped back to records and passed to the download callback.
 * DisplayFirmwareList works the same way with a radio list. One progress dialog is held in a field
 * shared by ShowLoadingDialog, HideLoadingDialog and OnProgress, and OnProgress only updates it
 * while it is active.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Communication.DeviceCommunication.Application.DiveCAN.UDS;
using Assets.Scripts.Communication.DeviceCommunication.Helpers;
using Assets.Scripts.Communication.Firmware;
using Assets.Scripts.DataModels.Variable_Classes;
using Assets.Scripts.FileFormats.Import.DiveLogParser.Utility;
using Assets.Scripts.UI.Helpers;
using Assets.Scripts.Utility;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.DeviceCommunication
{
    public partial class ConnectedPanelUI : MonoBehaviour
    {
        [Header("Buttons")]
        [SerializeField]
        private Button DownloadDivesButton;
        [SerializeField]
        private Button UpdateFirmwareButton;
        [SerializeField]
        private Button EnableAiButton;
        [SerializeField]
        private Button DisconnectButton;
        [SerializeField]
        private Button AdvancedOptionsButton;
        [Header("Display")]
        [SerializeField]
        private Text ConnectedText;
        [SerializeField]
        private Text OptionText;
        [SerializeField] Image DiveComputerImage;
        /// <summary>
        /// Holds the filtered records that supply the checkbox labels, so label order matches the
        /// list passed to OnDivesToDownloadSelected.
        /// </summary>
        private ManifestCheckboxListVo _manifestCheckboxList;
        /// <summary>
        /// Set by Initialize; it is invoked with ?. so nothing happens if Initialize was never
        /// called.
        /// </summary>
        private Action<List<ManifestRecord>> _onDownloadSelectedDivesAction;
        private Action<FirmwareInformation> _onFirmwareUpdateSelectedAction;
        private MaterialUI.DialogCheckboxList _manifestListDialog;
        /// <summary>
        /// The only progress dialog this panel tracks; ShowLoadingDialog replaces it, and
        /// HideLoadingDialog and OnProgress act on it only while it is active.
        /// </summary>
        private MaterialUI.DialogProgress _loadingDialog;

        /// <summary>
        /// AddListener accumulates, so calling this more than once makes each click fire its
        /// callback once per call.
        /// </summary>
        public void Initialize(Action onDownloadDivesButtonClicked, Action onUpdateFirmwareButtonClicked, Action onEnableAiButtonClicked,
            Action onDisconnectButtonClicked, Action<List<ManifestRecord>> onDownloadSelectedDivesAction, Action<FirmwareInformation> onFirmwareUpdateSelectedAction)
        {
            DownloadDivesButton.onClick.AddListener(() => { onDownloadDivesButtonClicked.Invoke(); });
            UpdateFirmwareButton.onClick.AddListener(() => { onUpdateFirmwareButtonClicked.Invoke(); });
            EnableAiButton.onClick.AddListener(() => { onEnableAiButtonClicked.Invoke(); });
            // The disconnect callback runs only after an end-of-frame wait rather than straight
            // from the click.
            DisconnectButton.onClick.AddListener(async () =>
            {
                await new WaitForEndOfFrame();
                LogManager.Trace("Totes calling disconnect ");
                onDisconnectButtonClicked.Invoke();
            });
            AdvancedOptionsButton.onClick.AddListener(() => { });

            _onDownloadSelectedDivesAction = onDownloadSelectedDivesAction;
            _onFirmwareUpdateSelectedAction = onFirmwareUpdateSelectedAction;
        }

        /// <summary>
        /// Toggles the Button components only, so the GameObjects stay visible; the disconnect
        /// button is left out, and DisplayResult turns these back on.
        /// </summary>
        private void setButtonsEnabled(bool value)
        {
            DownloadDivesButton.enabled = value;
            UpdateFirmwareButton.enabled = value;
            EnableAiButton.enabled = value;
            AdvancedOptionsButton.enabled = value;
        }

        public void DisplayConnectedDiveComputer(ConnectedPanelModel cpm)
        {
            // Hides the AI button entirely when the model says it is unavailable, rather than just
            // disabling it.
            EnableAiButton.gameObject.SetActive(cpm.EnableAiEnabled);
            
            DiveComputerImage.SetImage(new SWDiveComputerImageHelper().GetImageData(cpm.DiveComputerName));
            ConnectedText.text = ScriptLocalization.dc_bt.connected;
        }

        public void Open()
        {
            gameObject.SetActive(true);
        }

        public void Close()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// On failure the error code is inserted into the localized message; in both cases the
        /// action buttons are enabled again.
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

            setButtonsEnabled(true);
        }

        public void DisplayManifest(List<ManifestRecordDto> manifestRecords)
        {
            // The count check is on the unfiltered input: an empty list only logs a trace and
            // opens no dialog.
            if (manifestRecords.Count > 0)
            {
                // The callback captures this filtered list, so checkbox index i refers to list[i],
                // not to manifestRecords[i].
                var list = new List<ManifestRecordDto>();
                list.AddRange(
                    manifestRecords.Where(dto => !dto.DownloadedPreviously)
                );
                _manifestCheckboxList = new ManifestCheckboxListVo()
                {
                    ManifestRecordDtos = list
                };

                _manifestListDialog = MaterialUI.DialogManager.ShowCheckboxList(_manifestCheckboxList.GetCheckboxListStrings(),
                    selectedIndices =>
                    {
                        OnDivesToDownloadSelected(selectedIndices, list);
                    },
                    I2.Loc.ScriptLocalization.common.ok, I2.Loc.ScriptLocalization.dive_list.dives,
                    MaterialUI.MaterialIconHelper.GetIcon(MaterialUI.MaterialIconEnum.PLAYLIST_ADD),
                    () => { }, I2.Loc.ScriptLocalization.common.cancel, ShowDownloadedDives);
            }
            else
            {
                Assets.Scripts.FileFormats.Import.DiveLogParser.Utility.
                    LogManager.Trace("manifestRecords array was empty in OnManifestDownloadComplete in ImportDesktopWindowUI");
            }
        }

        /// <summary>
        /// Builds the label from the localized dive-number label, the number, the start time in the
        /// sortable "s" pattern (yyyy-MM-ddTHH:mm:ss), the depth converted for the record's unit
        /// system, and a friendly duration in parentheses; the int cast drops fractional seconds.
        /// </summary>
        public string GetManifestCheckboxDisplayString(ManifestRecord manifestRecord)
        {
            var diveNumber = manifestRecord.DiveNumber;
            var diveStart = DiveLogUtil.FromUnixTime(manifestRecord.StartTime).ToString("s");
            var maxDepth = UnitFormatter.AutomaticConverterString(manifestRecord.MaxDepth, (int)manifestRecord.UnitSystem);
            return $"{ScriptLocalization.dive_details.dive_number} {diveNumber} {diveStart} {maxDepth} ({UnitFormatter.FriendlyTimeFromSeconds((int)manifestRecord.DiveTimeInSeconds)})";
        }

        private void OnDivesToDownloadSelected(bool[] selectedIndices, List<ManifestRecordDto> manifestRecords)
        {
            // Select keeps order, so index i in Where matches checkbox i; selectedIndices must be
            // at least as long as the list. For three records and {true, false, true}, the first
            // and third records are passed on.
            var selectedDives = manifestRecords
                .Select(dto => dto.ManifestRecord)
                .Where((t, i) => selectedIndices[i])
                .ToList();

            _onDownloadSelectedDivesAction?.Invoke(selectedDives);
        }

        public void HideLoadingDialog()
        {
            // Returns early when no dialog was shown or it is already inactive; the field is not
            // cleared, so later calls hit the same check.
            if (_loadingDialog == null || !_loadingDialog.isActiveAndEnabled)
            {
                return;
            }
            
            // Leaves the indicator at zero and in indeterminate mode before hiding the dialog.
            _loadingDialog.progressIndicator.SetProgress(0);
            _loadingDialog.progressIndicator.StartIndeterminate();
            _loadingDialog.Hide();
        }

        public void ShowLoadingDialog(int currentItem, int totalItems)
        {
            // Any dialog still open is closed first, so only one is ever tracked.
            HideLoadingDialog();
            
            var itemString = I2.Loc.ScriptLocalization.common.loading;
            // currentItem is zero-based: currentItem 0 with totalItems 3 shows "<loading>: 1/3".
            // When totalItems is zero or less, only the plain loading text is shown.
            if (totalItems > 0)
                itemString = String.Format("{0}: {1}/{2}", I2.Loc.ScriptLocalization.common.loading, currentItem + 1, totalItems);
            
            // Closing the dialog routes through HideLoadingDialog, which resets the indicator.
            _loadingDialog = MaterialUI.DialogManager.ShowProgressLinear(I2.Loc.ScriptLocalization.common.transfer_in_progress_string, itemString,
                MaterialUI.MaterialIconHelper.GetIcon(MaterialUI.MaterialIconEnum.HOURGLASS_EMPTY), false, OnCloseProgressDialogAction);   
        }

        private void OnCloseProgressDialogAction()
        {
            HideLoadingDialog();
        }

        public void OnProgress(object sender, TransferProgressEventArgs args)
        {
            if (_loadingDialog == null || !_loadingDialog.isActiveAndEnabled)
            {
                return;
            }

            float value = 0f;
            // Total > 0 prevents division by zero; Complete 50 of Total 200 sets the bar to 0.25,
            // and zero progress leaves it at 0.
            if (args.Total > 0 && args.Complete > 0)
            {
                value = (float) args.Complete / args.Total;
            }
            _loadingDialog.progressIndicator.SetProgress(value);
        }

        public void DisplayFirmwareList(List<FirmwareInformation> firmwareInformationList, string modelName, 
            string currentLanguage, string currentVersion)
        {
            // With no firmware entries, only an info alert is shown, and the selection callback is
            // never invoked.
            if(firmwareInformationList.Count == 0)
            {
                MaterialUI.DialogManager.ShowAlert(I2.Loc.ScriptLocalization.dc_bt.no_firmware_update_available, 
                    I2.Loc.ScriptLocalization.dc_bt.no_firmware_title_string,
                    MaterialUI.MaterialIconHelper.GetIcon(MaterialUI.MaterialIconEnum.INFO));
            }
            else
            {
                // Each option reads "Language (Version)", and the chosen index is looked up in the
                // same list, so the list's order decides which firmware is passed on.
                MaterialUI.DialogManager.ShowRadioList(firmwareInformationList.Select(firmwareInformation => firmwareInformation.Language + " (" +
                        firmwareInformation.Version + ")").ToArray().ToArray(), (selectedIndex) =>
                {
                    _onFirmwareUpdateSelectedAction?.Invoke(firmwareInformationList[selectedIndex]);
                    
                }, "ok");
                
            }
        }


    }
}
