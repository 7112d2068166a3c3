/*
 * Drives a mobile window for importing from a dive computer: it lists Bluetooth devices found by a
 * scan and connects to one through the CommandManager singleton. Once connected, the user can
 * download dive logs, upload diagnostics, enable AI or install firmware. Init creates a
 * MobileConnector and subscribes to its events and to CommandManager events, and OnDestroy removes
 * the CommandManager subscriptions and disposes the connector. Dive downloads take two steps:
 * DisplayManifest shows the manifest as a checkbox list checked against stored dive logs, then the
 * chosen records go back to CommandManager. Downloads, diagnostics and firmware installs all share
 * one progress dialog field, which connector and CommandManager callbacks advance or hide.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Communication.Cloud.Users;
using Assets.Scripts.DataModels.Variable_Classes;
using Assets.Scripts.UI;
using Assets.Scripts.UI.GUI.Mobile;
using Assets.Scripts.UI.Helpers;
using Assets.Scripts.Utility;
using DiveLogModels;
using I2.Loc;
using ManifestRecordParsers;
using MaterialUI;
using QuabeRix.Modules.DiveComputer.Controllers.ManifestLib;
using Assets.Scripts.Communication.DeviceCommunication.Application.DiveCAN.UDS;
using QuabeRix.Modules.DiveComputer.DiveComputerWindow.Panels.Common;
using QuabeRix.Modules.DiveComputer.Firmware.FirmwareManager;
using QuabeRix.Modules.DiveComputer.Legacy.CommandManager;
using Assets.Scripts.Communication.Legacy.DeviceConnector;
using Assets.Scripts.Communication.Legacy.DeviceConnector.mobile;
using QuabeRix.Modules.DiveComputer.Legacy.CommandManager.DeviceConnector.mobile;
using QuabeRix.Modules.DiveComputer.Legacy.DivingComputer;
using CalraTo;
using UnityEngine;
using UnityEngine.UI;
using LStr = I2.Loc.ScriptLocalization;

namespace QuabeRix.Modules.DiveComputer.Legacy
{
    using FirmwareManager = QuabeRix.Modules.DiveComputer.Firmware.FirmwareManager;

    public class ImportWindowUI : MonoBehaviour, IMobileWindow
    {
        /// <summary>
        /// The value that OnDivesSelectedButtonClick resets the item counter to before a batch;
        /// with 0, the first dialog title reads 1/N.
        /// </summary>
        private static int STARTING_DOWNLOADING_ITEM_COUNT = 0;
        public ScanningPanel ScanningPanel;
        public GameObject ConnectedPanel;
        public GameObject BTHintText;

        [Header("ConnectorUI")] public Text ConnectorText;
        
        /// <summary>
        /// Position in the current batch, shown in the dialog title; OnDiveDownloaded raises it and
        /// OnDivesSelectedButtonClick resets it.
        /// </summary>
        private int _currentDownloadingItem = 1;
        
        /// <summary>
        /// The one progress dialog for downloads, diagnostics and firmware installs; each
        /// ShowProgressLinear call replaces the reference.
        /// </summary>
        private DialogProgress _dialog;

        /// <summary>
        /// Public, but Start overwrites it with the first FirmwareManager found in the scene.
        /// </summary>
        public FirmwareManager.FirmwareManager _firmwareManager;
        public BTDeviceSimpleList BTDeviceList;
        public const float REFRESH_RATE = 3f;

        public const string TO_STRING_FORMAT = "yyyy-MM-dd";

        public const int CONNECTION_ATTEMPT_THRESHOLD = 1;

        /// <summary>
        /// Item count for the open dialog; 0 or less makes the next CommandComplete hide the dialog
        /// instead of counting.
        /// </summary>
        private int _totalDownloadingItems;
        private IDiveComputerConnector _diveComputerConnector;
        public DialogCheckboxList DiveDialogCheckboxList = null;
        /// <summary>
        /// Selects which checkbox list is shown and, with it, which record list the selection
        /// indexes refer to.
        /// </summary>
        private bool _displayDownloadedDives;
        private ManifestCheckboxListVo _manifestCheckboxList;
        private bool _refreshUi;

        /// <summary>
        /// Maps a dive computer serial number, parsed as a long, to the dive logs already stored;
        /// it is set through SetDiveLogGetter.
        /// </summary>
        private Func<long, List<DiveLog>> _getDiveLogs;

        public ImageIconDiveComputerWidget DiveComputerImage;

        public GameObject enableAIButton;
        private FirmwareManifestDownloadDialogueUI _firmwareManifestDownloadDialogueUi;
        /// <summary>
        /// The computer handed over by OnConnectionFinalized; its protocol and serial number are
        /// read later.
        /// </summary>
        private DivingComputer.DiveComputer _diveComputer;

        private void Start()
        {
            // Init runs first, so the connector and every event subscription exist before the
            // firmware dialogs are built.
            Init();
            
            _firmwareManager = FindObjectOfType<FirmwareManager.FirmwareManager>();
            _firmwareManifestDownloadDialogueUi = new FirmwareManifestDownloadDialogueUI();
            _firmwareManifestDownloadDialogueUi.InitializeUIDialogues();
        }

        void OnDisable()
        {
            // Disabling the window drops the connector link and puts the panels back in the
            // scanning state.
            OnStopScanButtonClick();
        }
        
        public void OnDestroy()
        {
            // CommandManager is a singleton, so its event handlers are removed here; otherwise
            // they would keep calling into this destroyed window.
            Settings.blueToothModeChange -= OnBluetoothModeChangeCallback;
            var commandManager = CommandManager.CommandManager.instance;
            if (commandManager != null)
            {
                commandManager.OnDivesDownloaded -= OnDivesDownloaded;
                commandManager.OnFailedInitialization -= FailedInitializationDialog;
                commandManager.OnFirmwareUpdated -= OnFirmwareTransferComplete;
                commandManager.OnManifestDownloadComplete -= DisplayManifest;
                commandManager.OnConnectionFinalized -= OnConnectionFinalized;
                commandManager.OnDisconnect -= HidePanelsOnDisconnect;
            }
            _diveComputerConnector?.Dispose();
        }

        #region Method and event mapping

        private void Init()
        {
            // The connector has to exist before ImportWindowMapping, which subscribes to its
            // events.
            _diveComputerConnector = new MobileConnector(DiveCANTransport.instance, BluetoothConnection.instance);
            _refreshUi = true;
            ScanningPanel.EnableScan();

            ImportWindowMapping();
            // A tapped row passes its BTDevicePanelData to ConnectToComputer.
            BTDeviceList.Initialize(new BTDevicePanelDataList(), ConnectToComputer);
            CommandManager.CommandManager.instance.InitializeBluetooth(null);
            // The list starts empty; OnDeviceDiscovered fills it as devices are reported.
            ClearBTList();
            Settings.blueToothModeChange += OnBluetoothModeChangeCallback;
        }

        void OnBluetoothModeChangeCallback(int state)
        {
            // Any mode other than ON disconnects and stops scanning through Dispose.
            if (state != (int) BluetoothMode.ON)
            {
                Dispose();
            }
        }

        public void SetDiveLogGetter(Func<long, List<DiveLog>> getDiveLogs)
        {
            _getDiveLogs = getDiveLogs;
        }

        private void ImportWindowMapping()
        {
            EventProcessor.instance.Init();
            
            // The connector raises CommandComplete after each finished command; OnDiveDownloaded
            // uses it to step the batch counter.
            _diveComputerConnector.CommandComplete += OnDiveDownloaded;
            _diveComputerConnector.TransferProgress += OnProgress;
            _diveComputerConnector.Info += ConnectorMessage;
            _diveComputerConnector.Error += ConnectorError;
            _diveComputerConnector.DeviceDiscovered += OnDeviceDiscovered;
            
            CommandManager.CommandManager.instance.OnDivesDownloaded += OnDivesDownloaded;
            CommandManager.CommandManager.instance.OnFailedInitialization += FailedInitializationDialog;
            CommandManager.CommandManager.instance.OnFirmwareUpdated += OnFirmwareTransferComplete;
            CommandManager.CommandManager.instance.OnManifestDownloadComplete += DisplayManifest;
            CommandManager.CommandManager.instance.OnConnectionFinalized += OnConnectionFinalized;
            CommandManager.CommandManager.instance.OnDisconnect += HidePanelsOnDisconnect;
        }

        #endregion

        #region DiveComputerConnector

        public void ConnectorMessage(object sender, LinkStatusInfoEventArgs args)
        {
            // Unity's overloaded bool test, so a destroyed Text also returns here.
            if (!ConnectorText)
            {
                return;
            }
            
            if (ConnectorText.isActiveAndEnabled) 
            { 
                // A null message clears the label instead of leaving the old text.
                ConnectorText.text = args.Text ?? "";
            }

        }

        public void ConnectorError(object sender, LinkStatusErrorEventArgs args)
        {
            // These four codes still reset the list item but raise no alert; any other code shows
            // its code and text.
            if (args.Code != 170 && args.Code != 525 &&
                args.Code != 526 && args.Code != 515)
            {
                string text = string.Format(LStr.common.f_error_code_0_1, args.Code, args.Text);
                DialogManager.ShowAlert(text);
            }

            // Runs for every error, including the codes that are not alerted.
            BTDeviceList.OnItemError();
        }

        public void OnDeviceDiscovered(object sender, DeviceDiscoveredEvent args)
        {
            // Fallback image, used when no image helper instance exists.
            ImageData sprite = new ImageData(new VectorImageData());
            if (SWDiveComputerImageHelper.Instance != null)
            {
                sprite = SWDiveComputerImageHelper.Instance.GetImageData(args.Name);
            }

            Debug.Log($"Scan for peripheral: a:{args.Address} - n: {args.Name} - s: {args.Service}");
            // The device address becomes deviceId, and ConnectToComputer later passes it to
            // CommandManager.ConnectTo.
            BTDevicePanelData newBTDevicePanelData = new BTDevicePanelData
            {
                deviceId = args.Address, 
                diveComputerText = args.Name, 
                imageData = sprite
            };
            BTDeviceList.AddItemToList(newBTDevicePanelData);
        }

        public void ConnectToComputer(BTDevicePanelData devicePanelData)
        {
            Debug.Log("-=-=-=-=-=- ImportWindowUI.ConnectTo(address = " + devicePanelData + ") -=-=-=-=-=- ");
            _refreshUi = false;
            CommandManager.CommandManager.instance.ConnectTo(devicePanelData.deviceId);
        }

        public void ClearBTList()
        {
            _refreshUi = false;
            BTDeviceList.Clear();
        }

        #endregion
        #region Dialog

        /// <summary>
        /// One completed command counts as one finished item. With no batch count set, for example
        /// after a plain download or diagnostics request, any completion closes the dialog.
        /// </summary>
        private void OnDiveDownloaded(object sender, EventArgs e)
        {
            if (_totalDownloadingItems <= 0)
            {
                HideLoadingDialog();
                return;
            }

            // Example: with 3 selected, the counter starts at 0 and the dialog shows 1/3; the
            // first completion makes it 1 (title 1/3), the second makes it 2 (title 2/3).
            _currentDownloadingItem++;


            if (_dialog != null && _dialog.isActiveAndEnabled)
            {
                _dialog.titleSection.SetTitle(
                    $"{LStr.common.loading} : {_currentDownloadingItem}/{_totalDownloadingItems}",
                    MaterialIconHelper.GetIcon(MaterialIconEnum.HOURGLASS_EMPTY)
                );
            }
        }

        private void OnProgress(object sender, TransferProgressEventArgs args)
        {
            Debug.Log($"dialog: {_dialog} dialog active: {_dialog?.isActiveAndEnabled}");
            if (_dialog == null || !_dialog.isActiveAndEnabled)
            {
                return;
            }

            var progress = 0f;
            // A missing or zero total gives 0 instead of dividing by zero; 30 of 120 bytes gives
            // 0.25.
            if (args.Total > 0 && args.Complete > 0)
            {
                progress = (float)args.Complete / (float)args.Total;
            }
            
            _dialog.progressIndicator.SetProgress(progress);
        }
        
        
        
        /// <summary>
        /// Returns to the scanning panel with scanning turned off; the user has to turn it back on
        /// through ToggleScan.
        /// </summary>
        public void FailedInitializationDialog()
        {
            ScanningPanel.DisableScan();
            ScanningPanel.gameObject.SetActive(true);
            ConnectedPanel.SetActive(false);
        }

        #endregion

        #region OnConnectionFinalized

        public void ToggleScan(MaterialSwitch toggleSwitch)
        {
            // The switch state decides both branches; turning it on re-initializes Bluetooth so a
            // new scan begins.
            _refreshUi = toggleSwitch.toggle.isOn;
            if (!_refreshUi)
            {
                ScanningPanel.DisableScan();
                ClearBTList();
            }
            else
            {
                ScanningPanel.EnableScan();
                CommandManager.CommandManager.instance.InitializeBluetooth(null);
            }
        }
        
        public void OnConnectionFinalized(DivingComputer.DiveComputer diveComputer)
        {
            _diveComputer = diveComputer;
            
            Debug.Log("=- On Subscribe started -=");

            _refreshUi = false;
            BTHintText.SetActive(false);
            Debug.Log("=- On Subscribe called -=");
            ConnectedPanel.SetActive(true);
            // The picture is chosen by the model name derived from the hardware type's firmware
            // ID.
            var modelName = diveComputer.HardwareType.GetModelNameFromFWID();
            DiveComputerImage.SetDiveComputerByModelName(modelName);

            ScanningPanel.DisableScan();
            ScanningPanel.gameObject.SetActive(false);
            Debug.Log("=- On Subscribe finished -=");

            // The AI button is shown only when the connected computer reports that AI still needs
            // enabling.
            enableAIButton.SetActive(diveComputer.AINeedsToBeEnabled);
        }

        #endregion

        #region  DivesDownloaded

        public void OnDivesDownloaded(int totalDownloaded)
        {
            // The completion alert hides the dialog too; the second call does nothing because
            // HideLoadingDialog returns once the dialog is inactive.
            HideLoadingDialog();
            ShowDivesDownloadCompleteAlert(totalDownloaded);
        }

        private void ShowDivesDownloadCompleteAlert(int numDivesDownloaded)
        {
            HideLoadingDialog();

            DialogManager.ShowAlert(
                string.Format(LStr.dc_bt.f_downloaded_dives_successfully_0, numDivesDownloaded)
                , null, LStr.common.ok, LStr.common.download_complete,
                MaterialIconHelper.GetIcon(MaterialIconEnum.FILE_DOWNLOAD));
        }

        /// <summary>
        /// Hiding is skipped when there is no active dialog. Otherwise the indicator is set back to
        /// zero and indeterminate before the dialog closes.
        /// </summary>
        void HideLoadingDialog()
        {
            if (_dialog == null || !_dialog.isActiveAndEnabled)
            {
                return;
            }

            _dialog.progressIndicator.SetProgress(0f);
            _dialog.progressIndicator.StartIndeterminate();

            _dialog.Hide();
        }

        /// <summary>
        /// With the default 0 the title is plain loading text; with a count it shows the next item
        /// number, such as 1/5 when the counter is 0.
        /// </summary>
        void ShowLoadingDialog(int totalItems = 0)
        {
            String loadingText = LStr.common.loading;
            _totalDownloadingItems = totalItems;
            if (totalItems > 0)
            {
                loadingText = $"{LStr.common.loading} : {_currentDownloadingItem + 1}/{totalItems}";
            }

            // The dialog button calls OnDisconnectButtonClick, so pressing it ends the connection
            // rather than just closing the dialog.
            _dialog = DialogManager.ShowProgressLinear(LStr.common.transfer_in_progress_string,
                loadingText, MaterialIconHelper.GetIcon(MaterialIconEnum.HOURGLASS_EMPTY),
                false, OnDisconnectButtonClick);
        }

        public void OnDownloadDivesButtonClick()
        {
           // On the "BTLE" protocol a speed boost check is requested before the transfer starts; a
           // null computer skips it.
           if (_diveComputer?.BluetoothProtocol == "BTLE")
           {
               CommandManager.CommandManager.instance.CheckIfSpeedBoostIsSupported();
           }
            ShowLoadingDialog();
            CommandManager.CommandManager.instance.StartDiveLogFlow();
        }
        
        public void OnDiagnosticsButtonClick()
        {
            ShowLoadingDialog();
            CommandManager.CommandManager.instance.UploadDiagnosticsManifest();
        }

        /// <summary>
        /// The manifest is saved to the active user's folder before the empty check, so an empty
        /// manifest is still written and the dialog still closes.
        /// </summary>
        public void DisplayManifest(ManifestRecord[] manifestRecords)
        {
            ManifestSaver.WriteManifestFileToActiveUserFolder(_diveComputer.GetModelNameFromDiveCANDeviceVO(),
                _diveComputer.SerialNumber, manifestRecords.ToArray());
            
            HideLoadingDialog();
            if (manifestRecords.Length <= 0)
            {
                Debug.Log("manifestRecords array was empty in OnManifestDownloadComplete in ImportDesktopWindowUI");
                return;
            }
            
            List<ManifestRecordDto> manifestRecordDtos = new List<ManifestRecordDto>();
            foreach (var manifestRecord in manifestRecords)
            {
                // The stored file name comes from the current computer, the dive number and the
                // Unix start time; it becomes the record's FileLocation.
                string diveLogFileName = DiveLogFileNameUtilLegacy.GetDiveLogFileName(CommandManager.CommandManager.CurrentDiveComputer,
                    Convert.ToInt32(manifestRecord.DiveNumber), ((long)manifestRecord.StartTime).FromUnixTime());
                manifestRecord.FileLocation = diveLogFileName;
                
                // The serial string is parsed as base 16, so "1A2B" becomes 6699; a string that is
                // not hex throws here.
                long serialInLong = 
                    Convert.ToInt64(CommandManager.CommandManager.CurrentDiveComputer.SerialNumber, 16);
                // SetDiveLogGetter must have supplied a delegate before a manifest arrives; this
                // lookup runs once per record.
                var diveLogsFromDB = _getDiveLogs(serialInLong);
                
                // Records that match a stored log are flagged, so the default list can leave them
                // out and only the toggled list shows them.
                bool wasDownloadedPreviously = DiveManifestDownloadUtil
                    .IsDiveLogRecordInList(manifestRecord,diveLogsFromDB);
                ManifestRecordDto manifestRecordDto = new ManifestRecordDto 
                { 
                    ManifestRecord = manifestRecord,
                    DownloadedPreviously = wasDownloadedPreviously,
                    DialogBoxName = GetManifestCheckboxDisplayString(manifestRecord),
                    FileName = manifestRecord.FileLocation
                };
                manifestRecordDtos.Add(manifestRecordDto);
            }
            _manifestCheckboxList = new ManifestCheckboxListVo() {ManifestRecordDtos = manifestRecordDtos};
            
            // A new dialog lists the new dives alone, so the toggle starts from there.
            _displayDownloadedDives = false;
            // ShowDownloadedDives is passed as the extra button action that switches between
            // new-only and all dives.
            DiveDialogCheckboxList = DialogManager.ShowCheckboxList(_manifestCheckboxList.GetCheckboxListStrings(),
                OnDivesSelectedButtonClick, LStr.common.ok, LStr.dive_list.dives, 
                MaterialIconHelper.GetIcon(MaterialIconEnum.PLAYLIST_ADD), () => { // Empty lambda to show the cancel button
                },LStr.common.cancel, ShowDownloadedDives);
        }

        public string GetManifestCheckboxDisplayString(ManifestRecord manifestRecord)
        {
            // Builds entries such as "#12 <year-month-day> <depth> (<duration>)"; depth is
            // formatted from the record's unit system to the user's length unit with one decimal.
            uint diveNumber = manifestRecord.DiveNumber;
            string diveDate = ((long)manifestRecord.StartTime)
                .FromUnixTime().ToString(TO_STRING_FORMAT);
            var depth = UnitFormatter.FormatDepth(
                (float)manifestRecord.MaxDepth, 
                manifestRecord.UnitSystem, (int)Settings.LengthUnit, "#.0");
            return $"{LStr.dive_list.dive_number_hash}{diveNumber} {diveDate} {depth}" +
                   $" ({UnitFormatter.FriendlyTimeFromSeconds((int)manifestRecord.DiveTimeInSeconds)})"; 
        }

        public void OnDivesSelectedButtonClick(bool[] selectedDives)
        {
            // selectedDives matches the list on screen, so the record list is picked by the same
            // flag. With 4 entries and [true,false,true,false], records 0 and 2 are downloaded.
            var selectedManifestRecords = (_displayDownloadedDives
                ? _manifestCheckboxList.GetCheckboxListManifestRecordsWithExistingDives()
                : _manifestCheckboxList.GetCheckboxListManifestRecords()).Where((t, i) => selectedDives[i]).ToList();
            // The counter is reset before ShowLoadingDialog, which reads it to build the first
            // title.
            _currentDownloadingItem = STARTING_DOWNLOADING_ITEM_COUNT;
            _totalDownloadingItems = selectedManifestRecords.Count;
            ShowLoadingDialog(_totalDownloadingItems);
            
            CommandManager.CommandManager.instance.DownloadAllDiveLogs(selectedManifestRecords.ToArray());
        }

        /// <summary>
        /// Each call flips the flag and rebuilds the checkbox strings in the open dialog: every dive,
        /// or the new ones alone.
        /// </summary>
        public void ShowDownloadedDives()
        {
            // The flag flips first, so the rebuilt strings and any later selection both follow the
            // new mode.
            _displayDownloadedDives = !_displayDownloadedDives;
            DiveDialogCheckboxList.RepopulateList(_displayDownloadedDives
                ? _manifestCheckboxList.GetCheckboxListStringsWithExistingDives()
                : _manifestCheckboxList.GetCheckboxListStrings());
        }

        /// <summary>
        /// The button needs a connected computer, since the result arrives through the connector's
        /// CommandComplete event.
        /// </summary>
        public void OnEnableAIButtonClick()
        {
            // A one-shot subscription: OnEnableAIComplete removes itself on the first completion,
            // whichever command it belongs to.
            _diveComputerConnector.CommandComplete += OnEnableAIComplete;
            CommandManager.CommandManager.instance.EnableAi();
        }

        public void OnEnableAIComplete(object sender, CommandCompleteEventArgs args)
        {
            _diveComputerConnector.CommandComplete -= OnEnableAIComplete;
            // On success the button is hidden because AI no longer needs enabling; on failure it
            // stays so the user can retry.
            if (args.Succeeded)
            {
                DialogManager.ShowAlert(LStr.dc_bt.ai_enabled_successfully, LStr.common.success);
                enableAIButton.SetActive(false);
            }
            else
            {
                DialogManager.ShowAlert(string.Format(LStr.dc_bt.f_ai_could_not_be_enabled_alert_0, "info@divecomputers.example"), LStr.common.error);
            }
        }

        public void OnUpdateFirmwareButtonClick()
        {
            // Same "BTLE" speed boost check as the dive download, made before any firmware
            // transfer.
            if (_diveComputer?.BluetoothProtocol == "BTLE")
            {
                CommandManager.CommandManager.instance.CheckIfSpeedBoostIsSupported();
            }
            // The retrieval dialog starts at 0 and animates to 0.25 while the firmware list is
            // fetched.
            _firmwareManifestDownloadDialogueUi.FirmwareUpdateManifestRetrieval.ShowModal();
            _firmwareManifestDownloadDialogueUi.FirmwareUpdateManifestRetrieval.progressIndicator.SetProgress(0);
            _firmwareManifestDownloadDialogueUi.FirmwareUpdateManifestRetrieval.progressIndicator.SetProgress(0.25f, true);
            // The success callback moves progress to 0.5, then 1.0, waiting one second at each
            // step, and then closes the retrieval dialog. The options list is built from firmware
            // entries matching the current computer.
            _firmwareManager.BeginRefreshFirmwareList(async response =>
            {
                _firmwareManifestDownloadDialogueUi.FirmwareUpdateManifestRetrieval.progressIndicator.SetProgress(0.5f, true);
                await new WaitForSeconds(1);
                
                _firmwareManifestDownloadDialogueUi.FirmwareUpdateManifestRetrieval.progressIndicator.SetProgress(1.0f, true);
                await new WaitForSeconds(1);

                _firmwareManifestDownloadDialogueUi.FirmwareUpdateManifestRetrieval.Hide();

                var currentDiveComputer = CommandManager.CommandManager.CurrentDiveComputer;
                var firmwareListForDiveComputer =
                    FirmwareManager.FirmwareManager.GetFirmwareListForDiveComputer(response.FirmwareManifest, currentDiveComputer);
                var firmwareInformationList = firmwareListForDiveComputer.ToList();
                var languageList =
                    firmwareInformationList.Select(firmwareInformation => $"{firmwareInformation.Language} ({firmwareInformation.Version})");
                var languageOptionArray = languageList.ToArray();
                // Connectivity is checked after the list is built; without internet the flow stops
                // at an alert and nothing is installed.
                if (!InternetVerifier.IsInternetOn())
                {
                    DialogManager.ShowAlert(LStr.profile.internet_not_on_string, LStr.common.error);
                    return;
                }

                // The radio list opens with index 0 preselected. Choosing an entry opens a
                // confirmation alert before any download starts.
                DialogManager.ShowRadioList(languageOptionArray.ToArray(), selectedIndex =>
                {
                    // Only the part of the software version before the first space is shown, so
                    // "1.2.3 beta" appears as 1.2.3.
                    DialogManager.ShowAlert(
                        string.Format(LStr.dc_bt.f_on_update_firmware_button_click_0_1_2_3,
                            currentDiveComputer.FriendlyNameOrModelName(), currentDiveComputer.GetFirmwareLangMap(),
                            currentDiveComputer.SoftwareVersion.Split(' ')[0],
                            languageOptionArray.ElementAt(selectedIndex)), () =>
                        {
                            // Firmware files are stored under the current account's data path in a
                            // firmware subfolder; the success callback does nothing here.
                            _firmwareManager.BeginFirmwareUpdate(firmwareInformationList[selectedIndex],
                                AccountManager.Instance.GetCurrentDataPath() + "/firmware",
                                result => { },
                                result =>
                                {
                                    _dialog.Hide();
                                    
                                    // A failure to fetch the firmware list gets its own message;
                                    // every other error code gets the generic download failure
                                    // alert.
                                    if (result.ErrorCode == Firmware.InstallFirmwareResult.ErrorCodes
                                            .UNABLE_TO_RETRIEVE_FIRMWARE_LIST)
                                    {
                                        DialogManager.ShowAlert(LStr.dc_bt.could_not_fetch_updates, LStr.common.error, 
                                            MaterialIconHelper.GetIcon(MaterialIconEnum.INFO));
                                    }
                                    else
                                    {
                                        DialogManager.ShowAlert(LStr.dc_bt.firmware_update_could_not_be_downloaded, LStr.common.error,
                                            MaterialIconHelper.GetIcon(MaterialIconEnum.INFO));
                                    }
                                });
                            // The shared progress dialog is opened after the install starts;
                            // OnFirmwareTransferComplete hides it through HideLoadingDialog.
                            _dialog = DialogManager.ShowProgressLinear(LStr.common.transfer_in_progress_string,
                                LStr.common.loading, MaterialIconHelper.GetIcon(MaterialIconEnum.HOURGLASS_EMPTY),
                                false, OnDisconnectButtonClick);
                        }, LStr.common.proceed, LStr.dc_bt.firmware_detection, null, null, LStr.common.cancel);
                },
                    LStr.common.ok, LStr.settings.select_language_string,MaterialIconHelper.GetIcon(MaterialIconEnum.UPDATE), 
                    null, LStr.common.cancel, 0);
            }, response =>
            {
                // A refresh failure with no internet gets a connectivity alert; any other refresh
                // error reports that updates could not be fetched.
                if (response.ErrorCode == RefreshFirmwareResponse.ErrorCodes.NO_INTERNET)
                {
                    DialogManager.ShowAlert(LStr.profile.internet_not_on_string, LStr.common.error,
                        MaterialIconHelper.GetIcon(MaterialIconEnum.ERROR));
                }
                else
                {
                    DialogManager.ShowAlert(LStr.dc_bt.could_not_fetch_updates, LStr.common.error,
                        MaterialIconHelper.GetIcon(MaterialIconEnum.ERROR));
                }
            });
        }

        /// <summary>
        /// Called through CommandManager.OnFirmwareUpdated; it only closes the shared progress
        /// dialog.
        /// </summary>
        public void OnFirmwareTransferComplete()
        {
            HideLoadingDialog();
        }

        public void OnStopScanButtonClick()
        {
            // The connector may still be null if Init has not run, so the call is
            // null-conditional.
            _diveComputerConnector?.Disconnect();
            ScanningPanel.DisableScan();
            ScanningPanel.gameObject.SetActive(true);
            ConnectedPanel.SetActive(false);
            if (ConnectorText != null)
            {
                ConnectorText.text = "";
            }
        }

        public void OnDisconnectButtonClick()
        {
            // A disconnect requested through CommandManager; the panels are reset when
            // CommandManager raises OnDisconnect and HidePanelsOnDisconnect runs.
            CommandManager.CommandManager.instance.Disconnect();
        }

        /// <summary>
        /// Leaves the window in the scanning state with scanning off and an empty device list.
        /// </summary>
        public void HidePanelsOnDisconnect()
        {
            HideLoadingDialog();
            ScanningPanel.gameObject.SetActive(true);
            ScanningPanel.DisableScan();
            ConnectedPanel.SetActive(false);
            ClearBTList();
        }

        #endregion
        
        #region IMobileWindow methods

        public void Open()
        {
            this.gameObject.SetActive(true);
        }

        public void Close()
        {
            this.gameObject.SetActive(false);
        }

        public bool IsOpen()
        {
            // activeInHierarchy also reports closed when a parent object is inactive, even if this
            // object is active.
            return this.gameObject.activeInHierarchy;
        }

        /// <summary>
        /// Disconnects through CommandManager first, then drops the local connector link and resets
        /// the panels.
        /// </summary>
        public void Dispose()
        {
            OnDisconnectButtonClick();
            OnStopScanButtonClick();
        }
        #endregion
    }
}
