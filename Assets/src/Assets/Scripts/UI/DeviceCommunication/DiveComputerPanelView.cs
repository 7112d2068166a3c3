/*
 * Drives the dive computer screen: it shows device details, reflects connection state, runs
 * dialogs and shows transfer progress, and passes every user choice out through callbacks. A
 * controller calls Initialize once to hand over its callbacks and wire the buttons. It then pushes
 * state in through DisplayDiveComputer, OnDiveComputerConnected and OnDiveComputerDisconnected,
 * the result methods and the loading and progress methods. Most of these end in
 * CalculateButtonState, which works out which buttons are visible and usable. Progress goes to the
 * inline ProgressSlider when one is assigned, and otherwise to a DialogProgress opened by
 * ShowLoadingDialog. Initialize must run first, because most handlers call the stored delegates
 * with Invoke and no null check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Communication;
using Assets.Scripts.Communication.DeviceCommunication.Application;
using Assets.Scripts.Communication.DeviceCommunication.Application.DiveCAN;
using Assets.Scripts.Communication.DeviceCommunication.Application.DiveCAN.UDS;
using Assets.Scripts.Communication.DeviceCommunication.Discovery;
using Assets.Scripts.Communication.DeviceCommunication.Helpers;
using Assets.Scripts.Communication.Firmware;
using Assets.Scripts.DataModels.Variable_Classes;
using Assets.Scripts.FileFormats.Import.DiveLogParser.Utility;
using Assets.Scripts.Persistence.DataManagement.DataReaders.DynamicResources;
using Assets.Scripts.Persistence.LocalCache.Schema;
using Assets.Scripts.Platform;
using Assets.Scripts.UI.GUI;
using Assets.Scripts.UI.GUI.LanguageSource;
using Assets.Scripts.UI.GUI.Mobile;
using Assets.Scripts.UI.GUI.Mobile.DeviceOrientation;
using Assets.Scripts.UI.Helpers;
using Assets.Scripts.UI.Utility;
using Assets.Scripts.Utility;
using Assets.QuabeRix.Modules.Bluetooth;
using Assets.QuabeRix.Modules.CommonTools.Ui;
using Assets.QuabeRix.Modules.DiveComputerWindow.Scripts;
using FileBrowserDependancy;
using I2.Loc;
using I2PluralSample;
using MaterialUI;
using QuabeRix.TELBETEC.Widgets.ImageCropper;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Exception = System.Exception;
using DiscoveryNamespaceConflict = Assets.Scripts.Communication.DeviceCommunication.Discovery;
using Object = System.Object;
using MvcNamespaceConflict = Assets.Scripts.Persistence.LocalCache.Schema;

namespace Assets.Scripts.UI.DeviceCommunication {
    /// <summary>
    /// Unity component behind the dive computer window; it also implements IMobileWindow through
    /// Open, Close and IsOpen.
    /// </summary>
    public class DiveComputerPanelView : MonoBehaviour, IMobileWindow {
        /// <summary>
        /// Root object that Open and Close activate and deactivate; Initialize falls back to this
        /// component's own gameObject when it is not assigned.
        /// </summary>
        [SerializeField]
        private GameObject _frame;

        /// <summary>
        /// One of the two croppers; OpenImageSplashImageCapture picks between them by the current
        /// device orientation setting.
        /// </summary>
        [Space]
        [Header("Croppers")]
        [SerializeField]
        private ImageCropperTextureView CropperPortrait;

        [SerializeField]
        private ImageCropperTextureView CropperLandscape;

        /// <summary>
        /// The main button set and the main back button are shown together, and the customize group
        /// is shown only when they are hidden; SetButtonState switches between the two layouts.
        /// </summary>
        [Header("Button Groups")]
        [SerializeField]
        private GameObject _mainButtonSet;

        [SerializeField]
        private EnableGameObjectGroup _customizeSet;

        [SerializeField]
        private GameObject _mainBackButton;

        [Space]
        [Header("Panels")]
        [SerializeField]
        private GameObject StatusPanel;

        [Space]
        [Header("Status Panel One time setup")]
        [SerializeField]
        private Button EnableAiButton;

        [SerializeField]
        private Button WaypointsButton;

        [SerializeField]
        private Button StatusBackButton;

        [SerializeField]
        private Button ViewDivesButton;

        [SerializeField]
        private Button ConnectButton;

        [SerializeField]
        private Button DisconnectButton;

        [SerializeField]
        private Button ChangeDiveComputerNameButton;

        /// <summary>
        /// Each of these buttons gets a primary action and ShowConnectDiveComputerForFeature as its
        /// second action in Initialize, and CalculateButtonState sets their Interactable flag from
        /// the connection state.
        /// </summary>
        [Header("Status Panel Multi behaviour buttons")]
        [SerializeField]
        private UninteractableBehaviourButton FirmwareBehaviourButton;

        [SerializeField]
        private UninteractableBehaviourButton DownloadDivesButton;

        [SerializeField]
        private UninteractableBehaviourButton DownloadDiagnosticDivesButton;

        [SerializeField]
        private UninteractableBehaviourButton SetStartupTextButton;

        [SerializeField]
        private UninteractableBehaviourButton SetStartupImageButton;

        [SerializeField]
        private UninteractableBehaviourButton RevertStartupImageButton;

        [SerializeField]
        private UninteractableBehaviourButton SetFirmwareLanguageButton;

        [SerializeField]
        private UninteractableBehaviourButton CustomizeButton;

        [Space]
        [Header("Status Panel data")]
        [SerializeField]
        private ImageIconDiveComputerWidget DiveComputerImage;

        [SerializeField]
        private Text Title;

        /// <summary>
        /// Holds the connection status text, and SetSliderProgress also writes progress labels into
        /// it.
        /// </summary>
        [SerializeField]
        private Text ConnectionStatus;

        [SerializeField]
        private ImageIconBarSignalStrengthWidget MainSignalStrength;

        /// <summary>
        /// When assigned, progress is shown on this slider and ShowLoadingDialog opens no progress
        /// dialog; when absent, the slider helpers do nothing.
        /// </summary>
        [SerializeField]
        private Slider ProgressSlider;

        [SerializeField]
        private Button ProgressCancelButton;

        [SerializeField]
        private VectorImage ProgressCancelIcon;

        [Space]
        [Header("Info Panel")]
        [SerializeField]
        private Text LastConnectedText;

        [SerializeField]
        private ImageIconBarSignalStrengthWidget InfoSignalStrength;

        [SerializeField]
        private Text DisplayName;

        [SerializeField]
        private Text SerialNumber;

        [SerializeField]
        private Text FirmwareVersion;

        [SerializeField]
        private Text FirmwareIdCode;

        [SerializeField]
        private Text LanguageText;

        [SerializeField]
        private Button ManualButton;

        [SerializeField]
        private Button ReleaseNotesButton;

        [SerializeField]
        private Text DeviceIdText;

        [SerializeField]
        private Text BluetoothStatus;

        [Header("Burger Menu")]
        [SerializeField]
        private Button ForgetDiveComputerButton;

        [SerializeField]
        private Button BurgerManualReleaseButton;

        [SerializeField]
        private Button UnlockDiveComputerButton;

        [SerializeField]
        private Button LogManifestCacheClearButton;

        [Header("Communication tools")]
        public SimpleTweet CommandStatusTweeter;

        /// <summary>
        /// Month-day-year pattern used for the dates in the manifest checkbox list.
        /// </summary>
        public const string TO_STRING_FORMAT = "MM-dd-yyyy";
        private DialogCheckboxList _manifestListDialog;
        private DialogProgress _loadingDialog;
        private Action _onBackButtonClicked;
        private Action<List<ManifestRecord>> _onDownloadSelectedDivesAction;
        private Action<FirmwareInformation> _onFirmwareUpdateSelectedAction;
        private Action<List<ManifestRecord>> _onDownloadDiagnosticLogs;
        private Action _onGetInfoButtonClicked;
        private Action _onUpdateFirmwareActionClicked;
        private Action<string> _onUpdateFirmwareLanguageAction;
        private Action _onEnableAiButtonClicked;
        private Action _onWaypointsButtonClicked;
        private Action _onDisableAiButtonClicked;
        private Action _onDisableAlbeviaClicked;
        private Action<string> _onFirmwareFileUploadAction;
        private Action _onConnectButtonClicked;
        private Action _onDisconnectButtonClicked;
        private Action _onSetStartupTextButtonClicked;
        private string _releaseNotesUrl;
        private string _productPageUrl;
        private string _firmwareVersion;
        private string _firmwareLanguage;
        /// <summary>
        /// Supplies the link opened by the manual, release notes and burger menu buttons;
        /// DisplayDiveComputer sets it from the model's SupportUri.
        /// </summary>
        private Func<string> _manualURL;
        private DialogProgress _connectingDialog;
        /// <summary>
        /// Firmware language choices, with entries that match the current language placed first; it
        /// is filled by UpdateLanguageOptions or UpdateLanguage.
        /// </summary>
        private List<string> _installableFirmwareLanguages;
        private Action _onDownloadDivesClicked;
        private Action _onDownloadDiagnosticsClicked;
        private Action<Texture2D> _startupImageSelectedAction;
        private Action<string> _onSelectFirmwareFileClicked;
        private Action<string> _onChangedNameConfirmAction;
        private Action<string> _onUnlockCodeAction;
        private Action _clearDiveLogManifestAction;
        /// <summary>
        /// DisplayDiveComputer sets this and _currentDiveComputerPanelModel to the same model. This
        /// one is read by the localization refresh and the unlock button check, the other by the
        /// firmware-from-file upload.
        /// </summary>
        private DiveComputerPanelModel _lastCPMDisplayed;
        /// <summary>
        /// Last progress label built by the loading methods.
        /// </summary>
        private string loadingIndicator;
        private DiveComputerPanelModel _currentDiveComputerPanelModel;
        /// <summary>
        /// ShowLoadingDialog clears it, and OnProgress feeds it percentages to estimate the
        /// remaining time.
        /// </summary>
        private RemainingTimeEstimater timeEstimater = new RemainingTimeEstimater();

        public Action onOpen;

        public Action onClose;
        /// <summary>
        /// Must carry a Text component, which UpdateDeviceIsAvailableAlert writes into.
        /// </summary>
        public GameObject IsDeviceAvailable;

        /// <summary>
        /// Stores the controller's callbacks in fields and attaches listeners to the buttons. It
        /// then puts the panel into its disconnected layout with zero progress. Buttons wired with
        /// ?. may be left unassigned, while ViewDivesButton, the behaviour buttons and
        /// CustomizeButton must be assigned.
        /// </summary>
        public void Initialize(
            Action onDownloadDivesClicked,
            Action onViewDivesClicked,
            Action OnBackButtonClicked,
            Action onEnableAiButtonClicked,
            Action onWaypointsButtonClicked,
            Action<FirmwareInformation> onFirmwareUpdateSelectedAction,
            Action<string> onFirmwareLanguageSelectedAction,
            Action onUnlinkButtonSelectedAction,
            Action onUpdateFirmwareClicked,
            Action<string> onSelectFirmwareFileClicked,
            Action onConnectButtonClicked,
            Action onDisconnectButtonClicked,
            Action onStartupTextButtonClicked,
            Action<Texture2D> startupImageSelectedAction,
            Action<string> onChangedNameConfirmAction,
            Action onRevertStartupImageAction,
            Action onLockAiAction,
            Action<string> onFirmwareFileUploadAction,
            Action onDownloadDiagnosticsClicked,
            Action<string> unlockCodeAction,
            Action disableAlbevia,
            Action clearDiveLogManifestAction)
        {
            CommandStatusTweeter.Tweet("");
            // Text copied from the status tweeter is prefixed with a system info JSON block.
            CommandStatusTweeter.TextFiFoWidget.FifoCopyPrefix = CommandStatusTweeter.TextFiFoWidget.FifoCopyPrefix = "SystemInfo:\n" + EmailUtil.GetSystemInfoPropertiesJson();
            UiHelper.SetText(ConnectionStatus, ScriptLocalization.dc_bt.dc_disconnected, gameObject);

            if (_frame == null)
            {
                _frame = gameObject;
            }

            _onUpdateFirmwareLanguageAction = onFirmwareLanguageSelectedAction;
            _onUpdateFirmwareActionClicked = onUpdateFirmwareClicked;
            _onBackButtonClicked = OnBackButtonClicked;
            _onFirmwareUpdateSelectedAction = onFirmwareUpdateSelectedAction;
            _onEnableAiButtonClicked = onEnableAiButtonClicked;
            _onWaypointsButtonClicked = onWaypointsButtonClicked;
            _onConnectButtonClicked = onConnectButtonClicked;
            _onDisconnectButtonClicked = onDisconnectButtonClicked;
            _onSetStartupTextButtonClicked = onStartupTextButtonClicked;
            _onDownloadDivesClicked = onDownloadDivesClicked;
            _startupImageSelectedAction = startupImageSelectedAction;
            _onSelectFirmwareFileClicked = onSelectFirmwareFileClicked;
            _onChangedNameConfirmAction = onChangedNameConfirmAction;
            _onDisableAiButtonClicked = onLockAiAction;
            _onFirmwareFileUploadAction = onFirmwareFileUploadAction;
            _onDownloadDiagnosticsClicked = onDownloadDiagnosticsClicked;
            _onUnlockCodeAction = unlockCodeAction;
            _onDisableAlbeviaClicked = disableAlbevia;
            _clearDiveLogManifestAction = clearDiveLogManifestAction;

            // Connect flow: without Bluetooth it only shows the turn-on prompt. Otherwise it
            // disables the button and opens a connecting dialog titled with the current title, or
            // "Dive Computer" when that is empty. It then waits two seconds before re-enabling the
            // button and calling the connect callback.
            ConnectButton?.onClick.AddListener(async () => {
                if (!BluetoothHardwareState.IsBluetoothEnabled)
                {
                    DiveComputerDialogues.ShowTurnOnBluetooth();
                    return;
                }
                ConnectButton.interactable = false;
                _connectingDialog = DiveComputerDialogues.ShowConnectingDialogue(
                    string.IsNullOrEmpty(Title.text) ? "Dive Computer" : Title.text, HideConnectingDialogue);
                // Clearing the field when the hide animation ends lets HideConnectingDialogue skip
                // a dialog that is already gone.
                _connectingDialog.callbackHideAnimationOver += () => { _connectingDialog = null; };
                await new WaitForSeconds(2f);
                ConnectButton.interactable = true;
                _onConnectButtonClicked.Invoke();
            });
            // The disconnecting message is tweeted before the callback runs, so it shows at once;
            // a later result replaces it.
            DisconnectButton?.onClick.AddListener(() =>
            {
                CommandStatusTweeter.Tweet(ScriptLocalization.common.disconnecting);
                _onDisconnectButtonClicked.Invoke();
            });
            StatusBackButton?.onClick.AddListener(() => { _onBackButtonClicked.Invoke(); });

            // These three buttons open the link from _manualURL; before DisplayDiveComputer runs,
            // ?.Invoke yields null and that null is passed to OpenURL.
            ReleaseNotesButton?.onClick.AddListener(() => { OpenURL(_manualURL?.Invoke()); });

            ManualButton?.onClick.AddListener(() => { OpenURL(_manualURL?.Invoke()); });

            BurgerManualReleaseButton?.onClick.AddListener(() => { OpenURL(_manualURL?.Invoke()); });

            // Calls the captured parameter directly, because no field stores the unlink callback.
            ForgetDiveComputerButton?.onClick.AddListener(() => { onUnlinkButtonSelectedAction.Invoke(); });

            // The unlock dialog gets the unlock callback and hands it the entered code.
            UnlockDiveComputerButton?.onClick.AddListener(() => { DiveComputerDialogues.ShowDiveComputerUnlockCode(_onUnlockCodeAction); });

            LogManifestCacheClearButton?.onClick.AddListener(() => { _clearDiveLogManifestAction.Invoke(); });

            ViewDivesButton.onClick.AddListener(() => { onViewDivesClicked.Invoke(); });
            EnableAiButton?.onClick.AddListener(() => { _onEnableAiButtonClicked.Invoke(); });

            WaypointsButton?.onClick.AddListener(() => { _onWaypointsButtonClicked.Invoke(); });

            UiHelper.SetButtonAction(ChangeDiveComputerNameButton, () =>
            {
                DiveComputerDialogues.ShowNameChange((name) => { _onChangedNameConfirmAction.Invoke(name); });
            }, gameObject);
            // Each behaviour button is initialised before its actions are set.
            FirmwareBehaviourButton.Init();
            DownloadDivesButton.Init();
            DownloadDiagnosticDivesButton.Init();
            SetFirmwareLanguageButton.Init();
            SetStartupImageButton.Init();
            RevertStartupImageButton.Init();
            SetStartupTextButton.Init();

            // The first action in each pair is the feature itself; the second, shared by all, asks
            // the user to connect the dive computer.
            FirmwareBehaviourButton.SetActions(OpenUpdateFirmwareFromButtonClicked,
                DiveComputerDialogues.ShowConnectDiveComputerForFeature);
            DownloadDivesButton.SetActions(_onDownloadDivesClicked,
                DiveComputerDialogues.ShowConnectDiveComputerForFeature);
            DownloadDiagnosticDivesButton.SetActions(_onDownloadDiagnosticsClicked,
                DiveComputerDialogues.ShowConnectDiveComputerForFeature);
            SetFirmwareLanguageButton.SetActions(OpenLanguageSelectionFromButtonClicked,
                DiveComputerDialogues.ShowConnectDiveComputerForFeature);
            SetStartupImageButton.SetActions(OpenStartupImagePanelFromButtonClicked,
                DiveComputerDialogues.ShowConnectDiveComputerForFeature);
            RevertStartupImageButton.SetActions(onRevertStartupImageAction,
                DiveComputerDialogues.ShowConnectDiveComputerForFeature);
            SetStartupTextButton.SetActions(_onSetStartupTextButtonClicked,
                DiveComputerDialogues.ShowConnectDiveComputerForFeature);
            CustomizeButton.Init();
            // Customize only switches the view to the customize group; CalculateButtonState always
            // keeps it interactable, even while disconnected.
            CustomizeButton.SetActions(() => { SetButtonState(false); }, DiveComputerDialogues.ShowConnectDiveComputerForFeature);

            // Starts in the disconnected layout with an empty progress slider until a model or
            // connection event arrives.
            CalculateButtonState(false, false);
            SetSliderProgress(0);

            // Re-renders the language and connection texts in the newly chosen app language for
            // the last displayed model.
            Settings.displayLanguageChanged += UpdateLocalzationForCPM;
        }

        /// <summary>
        /// Shows a dive computer model. The firmware language is cached before
        /// UpdateLanguageOptions runs because that method reads _firmwareLanguage, which must not
        /// be null.
        /// </summary>
        public void DisplayDiveComputer(DiveComputerPanelModel cpm, MvcNamespaceConflict.CustomDiveComputerModel customDiveComputerModel)
        {
            _lastCPMDisplayed = cpm;
            _manualURL = cpm.SupportUri;
            _firmwareVersion = cpm.FirmwareVersion;
            _firmwareLanguage = cpm.FirmwareLanguage;

            Open();
            DiveComputerImage.SetDiveComputerByFirmwareId(cpm.FWID);
            UpdateDiveComputerTitle(cpm.DiveComputerCustomName, cpm.DiveComputerModelName);
            UpdateAdvancedMessage(cpm);
            UpdateLanguageOptions(cpm);
            LastConnectedText.text = "";
            // A non-empty customer name from the custom model takes priority over the model name
            // for the upper-cased display name.
            string deviceModelName = string.IsNullOrEmpty(customDiveComputerModel?.CustomerComputerName)
                ? cpm.DiveComputerModelName
                : customDiveComputerModel.CustomerComputerName;
            DisplayName.text = deviceModelName.ToUpper();
            // Formats the serial as uppercase hex with at least two digits: 10 becomes "0A" and
            // 255 becomes "FF".
            LocalizeFormattedText.SetTextTermParams(SerialNumber, "dc_bt/f_serial_0", cpm.SerialNumber.ToString("X2"));
            FirmwareVersion.text = "FW: V" + cpm.FirmwareVersion;
            FirmwareIdCode.text = "FWID: " + cpm.FWID;
            BluetoothStatus.text = cpm.ConnectionMode;
            DeviceIdText.text = cpm.DeviceId ?? "";

            _currentDiveComputerPanelModel = cpm;
            // HideLoadingDialog always applies a connected button layout, so the
            // CalculateButtonState call after it must follow it to restore the model's real state.
            HideLoadingDialog();
            CalculateButtonState(cpm.IsConnected, cpm.EnableAiAvailable);
            UpdateLocalzationForCPM();
            // The diagnostics download button is hidden only when the model name is exactly
            // "Predator".
            DownloadDiagnosticDivesButton.gameObject.SetActive(cpm.DiveComputerModelName != "Predator");
        }

        /// <summary>
        /// Refreshes the texts that depend on the app language; it is also raised by the language
        /// change event, which can fire before any model has been displayed, hence the null guard.
        /// </summary>
        private void UpdateLocalzationForCPM()
        {
            if (_lastCPMDisplayed == null)
            {
                return;
            }

            LanguageText.text = ScriptLocalization.common.computer_language + ": " + _lastCPMDisplayed.FirmwareLanguage;
            ConnectionStatus.text = _lastCPMDisplayed.IsConnected ? ScriptLocalization.dc_bt.connected : ScriptLocalization.dc_bt.dc_disconnected;
        }

        /// <summary>
        /// Reorders the model's language options so entries equal to the current firmware language,
        /// ignoring case, come first and the rest keep their order. With current "english" and
        /// options German, English, French, the result is English, German, French.
        /// </summary>
        public void UpdateLanguageOptions(DiveComputerPanelModel computerPanelModel)
        {
            _installableFirmwareLanguages = computerPanelModel.FirmwareLanguageOptions
                .Where(lang => lang.ToLower().Equals(_firmwareLanguage.ToLower())).ToList();
            _installableFirmwareLanguages.AddRange(computerPanelModel.FirmwareLanguageOptions
                .Where(lang => !lang.ToLower().Equals(_firmwareLanguage.ToLower())));
        }

        /// <summary>
        /// Connect and Disconnect are mutually exclusive, Enable AI needs both a connection and
        /// support, and Waypoints is always hidden here. The feature buttons follow the connection
        /// flag, while Customize stays usable.
        /// </summary>
        private void CalculateButtonState(bool diveComputerIsConnected, bool isAIEnableAvailable)
        {
            UiHelper.SetActive(ConnectButton, !diveComputerIsConnected, gameObject);
            UiHelper.SetActive(DisconnectButton, diveComputerIsConnected, gameObject);
            UiHelper.SetActive(EnableAiButton, diveComputerIsConnected & isAIEnableAvailable, gameObject);
            WaypointsButton.gameObject.SetActive(false);
            FirmwareBehaviourButton.Interactable = diveComputerIsConnected;
            DownloadDivesButton.Interactable = diveComputerIsConnected;
            DownloadDiagnosticDivesButton.Interactable = diveComputerIsConnected;
            SetFirmwareLanguageButton.Interactable = diveComputerIsConnected;
            SetStartupImageButton.Interactable = diveComputerIsConnected;
            RevertStartupImageButton.Interactable = diveComputerIsConnected;
            SetStartupTextButton.Interactable = diveComputerIsConnected;
            CustomizeButton.Interactable = true;
            UpdateUnlockCodeButton();
        }

        /// <summary>
        /// Shows the unlock button only for a connected model whose FWID is in FWIDProductMap and
        /// whose firmware is new enough. The connection flag is read from the last displayed model,
        /// not from the value passed to CalculateButtonState.
        /// </summary>
        private void UpdateUnlockCodeButton() {
            if (_lastCPMDisplayed == null || !_lastCPMDisplayed.IsConnected ||
                !FirmwareDataUtility.FWIDProductMap.TryGetValue(_lastCPMDisplayed.FWID, out var firmwareData)) {
                UnlockDiveComputerButton.gameObject.SetActive(false);
                return;
            }

            // A version that fails to parse leaves the value at 0, so the button then appears only
            // if the product's minimum is 0 or below.
            int.TryParse(_lastCPMDisplayed.FirmwareVersion, out int currentComputerFWVersion);

            // For example, with a minimum of 120, firmware "125" shows the button and "110" hides
            // it; a negative parsed value always shows it.
            bool enableUnlockCodeButton =
                currentComputerFWVersion >= firmwareData.FWVersSupportUnlockCode ||  // The connected device has a new enough FW version to support unlock codes
                currentComputerFWVersion < 0;

            UnlockDiveComputerButton.gameObject.SetActive(enableUnlockCodeButton);
        }

        /// <summary>
        /// Needs DisplayDiveComputer to have run, since it reads _currentDiveComputerPanelModel.
        /// When disconnected it only prompts the user to connect.
        /// </summary>
        public void OnFirmwareUpFromFileClicked()
        {
            if (!_currentDiveComputerPanelModel.IsConnected)
            {
                DiveComputerDialogues.ShowConnectDiveComputerForFeature();
                return;
            }

            FirmwareHelper.BrowseForFirmwareFile(path =>
            {
                // A null or empty path means the browse was cancelled, so nothing is uploaded.
                if (string.IsNullOrEmpty(path))
                {
                    return;
                }

                _onFirmwareFileUploadAction.Invoke(path);
            });
        }

        private void OpenUpdateFirmwareFromButtonClicked()
        {
            _onUpdateFirmwareActionClicked.Invoke();
        }

        /// <summary>
        /// Offers the ordered language list in a radio dialog, or a no-language notice when the
        /// list is missing or empty.
        /// </summary>
        private void OpenLanguageSelectionFromButtonClicked()
        {
            if (_installableFirmwareLanguages == null || _installableFirmwareLanguages.Count <= 0)
            {
                DiveComputerDialogues.ShowNoFirmwareLanguageAvailable(_firmwareLanguage);
                return;
            }

            DialogManager.ShowRadioList(_installableFirmwareLanguages.ToArray(),
                (selectedIndex) =>
                {
                    // The selected index refers to the same list that was shown, so the order must
                    // not change while the dialog is open.
                    string languageString = _installableFirmwareLanguages[selectedIndex];
                    // This check uses ==, so it only catches an exact, case-sensitive match with
                    // the installed language; any other choice goes on to a confirmation dialog
                    // that calls the language update callback.
                    if (languageString == _firmwareLanguage)
                    {
                        DiveComputerDialogues.ShowLanguageAlreadyInstalled(_firmwareLanguage);
                        return;
                    }

                    DiveComputerDialogues.ShowFirmwareLanguageUpdate(languageString,
                        () => { _onUpdateFirmwareLanguageAction.Invoke(languageString); });
                },
                ScriptLocalization.dc_bt.install, ScriptLocalization.settings.select_language_string,
                MaterialIconHelper.GetIcon(MaterialIconEnum.INFO), () => { },
                ScriptLocalization.common.cancel);
        }

        /// <summary>
        /// Opens a file picker in the user's documents folder, limited to png, jpg and jpeg files;
        /// a cancelled pick does nothing.
        /// </summary>
        private void OpenStartupImagePanelFromButtonClicked()
        {
            string downloadsPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);

            FileBrowser.OpenFilePanel(ScriptLocalization.file.open_file, downloadsPath, new[] { "png", "jpg", "jpeg" },
                null, (canceled, filePath) =>
                {
                    if (canceled)
                    {
                        return;
                    }

                    OpenImageSplashImageCapture(filePath);
                });
        }

        /// <summary>
        /// Loads the chosen file into the cropper for the current orientation and opens it. Each
        /// call replaces OnCapture, so a capture closes the cropper and forwards the texture to the
        /// startup image callback.
        /// </summary>
        private void OpenImageSplashImageCapture(string path)
        {
            var cropper = OrientationHelper.IsValuePortrait(Settings.MobileDeviceOrientation) ? CropperPortrait : CropperLandscape;
            LogManager.Trace($"Selected {path}");
            cropper.LoadImage(path);
            cropper.Open();
            cropper.OnCapture = (Texture2D tex) =>
            {
                cropper.Close();
                CropWindowComplete(tex);
            };
        }

        private void CropWindowComplete(Texture2D tex)
        {
            _startupImageSelectedAction.Invoke(tex);
        }

        /// <summary>
        /// Uses the custom name when it is non-empty, otherwise the model name, and an empty string
        /// when that is null too.
        /// </summary>
        public void UpdateDiveComputerTitle(string customName, string diveComputer)
        {
            Title.text = !string.IsNullOrEmpty(customName) ? customName ?? "" : diveComputer ?? "";
        }

        /// <summary>
        /// The disconnected text here comes from profile.not_connected, which differs from the
        /// dc_disconnected text used by Initialize and the localization refresh. Any connecting
        /// dialog is closed as well.
        /// </summary>
        private void SetConnectionStatus(bool connected)
        {
            ConnectionStatus.text = connected ? ScriptLocalization.dc_bt.connected : ScriptLocalization.profile.not_connected;

            HideConnectingDialogue();
        }

        /// <summary>
        /// Switches to the connected layout. The startup image and revert buttons share one
        /// availability flag, and the startup text button has its own.
        /// </summary>
        public void OnDiveComputerConnected(bool isAiOptionEnableSupported, bool isStartupImageAvailable, bool isStartupTextAvailable)
        {
            CommandStatusTweeter.Tweet("");
            CalculateButtonState(true, isAiOptionEnableSupported);
            SetConnectionStatus(true);
            SetStartupTextButton.gameObject.SetActive(isStartupTextAvailable);
            SetStartupImageButton.gameObject.SetActive(isStartupImageAvailable);
            RevertStartupImageButton.gameObject.SetActive(isStartupImageAvailable);
            PlatformToastHelper.ShowToast(ScriptLocalization.dc_bt.dc_connected, true);
        }

        public void OnDiveComputerDisconnected()
        {
            // The disconnect toast appears only when the Disconnect button is active in the
            // hierarchy, that is, when the panel is visible and showed a connected state.
            if (DisconnectButton.gameObject.activeInHierarchy)
            {
                PlatformToastHelper.ShowToast(ScriptLocalization.dc_bt.dc_disconnected, true);
            }

            CalculateButtonState(false, false);
            SetConnectionStatus(false);
        }

        private void UpdateAdvancedMessage(DiveComputerPanelModel cpm)
        {
            string advancedMessage = $"Current FW: {cpm.FirmwareVersion}\n" + $"FW ID: {cpm.FWID}";
        }

        /// <summary>
        /// Reports a failed firmware transfer both as a dialog and as a red tweet that reopens the
        /// error when tapped.
        /// </summary>
        public void DisplayFirmwareFailResult(IResponseDTO response)
        {
            DiveComputerDialogues.ShowFirmwareTransferFail(response.ErrorCode, response.ErrorMessage);
            TweetResultErrorMessage(response); 
        }

        /// <summary>
        /// Safe to call at any time; it does nothing when no connecting dialog is tracked.
        /// </summary>
        private void HideConnectingDialogue()
        {
            if (_connectingDialog == null)
            {
                return;
            }

            _connectingDialog.Hide();
        }

        /// <summary>
        /// Waits five seconds before closing the connecting dialog and reacting. Only a failed
        /// ConnectToDiveComputerResult gets handled, and every other response is ignored.
        /// </summary>
        public async void DisplayConnectionResult(IResponseDTO response)
        {
            await new WaitForSeconds(5);
            HideConnectingDialogue();
            bool isConnectionResult = response is ConnectToDiveComputerResult;
            bool isSuccess = response.Success;
            if (isConnectionResult && !isSuccess)
            {
                Action action = () =>
                {
                    DiveComputerDialogues.ShowErrorDialogueWithCodeMessageTroubleShootDismissAction(response.ErrorCode, response.ErrorMessage);
                };
                switch (response.ErrorCode)
                {
                    // Error code 4 opens the turn-on-Bluetooth dialog, and 404 opens the
                    // restart-phone troubleshooting dialog.
                    case 4:
                        DiveComputerDialogues.ShowTurnOnBluetooth();
                        action = () => { DiveComputerDialogues.ShowTurnOnBluetooth(); };
                        break;
                    case 404:
                        DiveComputerDialogues.RestartPhoneTroubleShoot();
                        action = () => { DiveComputerDialogues.RestartPhoneTroubleShoot(); };
                        break;
                    default:
                        // Any other code shows the generic error dialog and a red tweet with the
                        // friendly message; tapping the tweet runs the action, which reopens that
                        // dialog.
                        DiveComputerDialogues.ShowErrorDialogueWithCodeMessageTroubleShootDismissAction(response.ErrorCode, response.ErrorMessage);
                        var friendlyMessage = LanguageBTErrorMessageFriendly.GetErrorMessage(response.ErrorMessage);
                        CommandStatusTweeter.Tweet(
                            $"[{response.ErrorCode}] {friendlyMessage}", action,
                            true, Color.red);
                        break;
                }
            }
        }

        /// <summary>
        /// Clears the tweeter and then shows success or failure. On failure it also calls the
        /// disconnect callback, unless the failed command was itself a disconnect, so a failed
        /// disconnect does not start another one.
        /// </summary>
        public void DisplayResult(IResponseDTO response)
        {
            CommandStatusTweeter.Tweet("");
            if (response.Success)
            {
                CommandStatusTweeter.Tweet(ScriptLocalization.dc_bt.command_success);
            }
            else
            {
                DiveComputerDialogues.ShowErrorDialogue(response.ErrorCode, response.ErrorMessage);
                TweetResultErrorMessage(response);
                if (!(response is DisconnectFromDiveComputerResult))
                {
                    _onDisconnectButtonClicked.Invoke();
                }
            }
        }

        /// <summary>
        /// Tweets a red message built from the friendly version of the error code and message;
        /// tapping it reopens the full error dialog.
        /// </summary>
        public void TweetResultErrorMessage(IResponseDTO response)
        {
            var friendlyMessage = LanguageBTErrorMessageFriendly.GetErrorMessage(response.ErrorCode, response.ErrorMessage);
            CommandStatusTweeter.Tweet(
               "Command Failed: " + friendlyMessage, () =>
                {
                    DiveComputerDialogues.ShowErrorDialogue(response.ErrorCode, response.ErrorMessage);
                },
                true, Color.red);
        }

        /// <summary>
        /// Waits for the end of the frame, tweets the text, and reapplies the connected layout
        /// while keeping the current Enable AI visibility.
        /// </summary>
        private async void DisplayText(string text)
        {
            await new WaitForEndOfFrame();
            CommandStatusTweeter.Tweet(text);
            CalculateButtonState(true, EnableAiButton.IsActive());
        }

        /// <summary>
        /// Without internet it shows an alert that includes the link instead of opening it.
        /// </summary>
        private void OpenURL(string url)
        {
            if (!InternetVerifier.IsInternetOn())
            {
                DialogManager.ShowAlert("You need to be connected to the internet to open this link: " + url,
                    "No Network Detected");
                return;
            }

            Application.OpenURL(url);
        }

        /// <summary>
        /// Lists downloadable dives newest first in a checkbox dialog and passes the chosen records
        /// to the callback. An empty list gives a no-new-dives alert, and cancelling restores the
        /// connected button layout.
        /// </summary>
        public void DisplayManifest(List<ManifestRecordDto> manifestRecords,
            Action<List<ManifestRecord>> onSelectedDivesSelectedConfirmAction)
        {
            HideLoadingDialog();
            if (manifestRecords.Count <= 0)
            {
                DialogManager.ShowAlert(ScriptLocalization.dc_bt.display_manifest_no_new_dives,
                    ScriptLocalization.dc_bt.download_dives);
                return;
            }

            // The display strings and the later selection filter both use this sorted list, so
            // checkbox positions line up with records.
            var sortedByDateRecords = manifestRecords
                .OrderByDescending(x => x.ManifestRecord.StartTime)
                .ToList();

            string[] list = sortedByDateRecords.Select(x => GetManifestCheckboxDisplayString(x.ManifestRecord)).ToArray();
            _manifestListDialog = DialogManager.ShowCheckboxList(list, (selectedIndices) =>
                {
                   
                    var selectedManifests = FilterManifestSelectionForDownload(selectedIndices, sortedByDateRecords);
                    onSelectedDivesSelectedConfirmAction(selectedManifests);
                },
                ScriptLocalization.common.ok, ScriptLocalization.dive_list.dives,
                MaterialIconHelper.GetIcon(MaterialIconEnum.PLAYLIST_ADD), () =>
                {
                    CalculateButtonState(true, EnableAiButton.IsActive());
                }, ScriptLocalization.common.cancel, ShowDownloadedDives);
        }

        /// <summary>
        /// Builds "&lt;dive label&gt; &lt;number&gt; &lt;date&gt; &lt;depth&gt;
        /// (&lt;duration&gt;)". The start time is converted with DiveLogUtil.FromUnixTime, the
        /// depth uses the record's own unit system, and the dive time is cut to whole seconds.
        /// </summary>
        public string GetManifestCheckboxDisplayString(ManifestRecord manifestRecord)
        {
            var diveNumber = manifestRecord.DiveNumber;
            var dateString = DiveLogUtil.FromUnixTime(manifestRecord.StartTime).ToString(TO_STRING_FORMAT);
            var maxDepthString = UnitFormatter.AutomaticConverterString(manifestRecord.MaxDepth,
                                    (int)manifestRecord.UnitSystem, 1);

            return string.Format("{0} {1} {2} {3} ({4})",
                ScriptLocalization.dive_details.dive_number,
                diveNumber,
                dateString,
                maxDepthString,
                UnitFormatter.FriendlyTimeFromSeconds((int)manifestRecord.DiveTimeInSeconds));
        }

        /// <summary>
        /// Keeps records whose position is checked and drops any position past the end of the flag
        /// array. Flags true, false, true over four records select the first and third.
        /// </summary>
        private List<ManifestRecord> FilterManifestSelectionForDownload(
            bool[] selectedIndices,
            List<ManifestRecordDto> manifestRecords)
        {
            return manifestRecords
                .Select(dto => dto.ManifestRecord)
                .Where((t, i) => i < selectedIndices.Length && selectedIndices[i])
                .ToList();
        }

        private void ShowDownloadedDives()
        {
        }

        /// <summary>
        /// Filters the offered firmware by the current language, ignoring case, and offers only the
        /// first match against the current version. With no offers at all it says no update exists
        /// and restores the connected layout.
        /// </summary>
        public void DisplayFirmwareUpdatePrompt(List<FirmwareInformation> firmwareInformationList,
            string currentLanguage, int currentVersion)
        {
            if (firmwareInformationList.Count == 0)
            {
                DiveComputerDialogues.ShowNoFirmwareUpdate();
                CalculateButtonState(true, EnableAiButton.IsActive());
                return;
            }

            var fwOfCorrectLang = firmwareInformationList.Where(fwinfo =>
                    string.Equals(fwinfo.Language, currentLanguage, StringComparison.InvariantCultureIgnoreCase))
                .ToList();
            if (!fwOfCorrectLang.Any())
            {
                DiveComputerDialogues.ShowNoFirmwareLanguageAvailable(currentLanguage);
                return;
            }

            DiveComputerDialogues.ShowFirmwareUpdateVersion(currentVersion, fwOfCorrectLang[0].Version,
                () => { _onFirmwareUpdateSelectedAction?.Invoke(fwOfCorrectLang[0]); });
        }

        /// <summary>
        /// Always reapplies the connected layout, keeping the current Enable AI visibility, and
        /// resets the slider to 0 with the connected status text, even when no dialog is open. An
        /// active dialog is then reset to indeterminate and hidden.
        /// </summary>
        public void HideLoadingDialog()
        {
            CalculateButtonState(true, EnableAiButton.IsActive());
            SetSliderProgress(0f, ScriptLocalization.dc_bt.connected);

            if (_loadingDialog == null || !_loadingDialog.isActiveAndEnabled)
            {
                return;
            }

            _loadingDialog.progressIndicator.SetProgress(0.0f, false);
            _loadingDialog.progressIndicator.StartIndeterminate();
            _loadingDialog.Hide();
        }

        /// <summary>
        /// Overload without a cancel action.
        /// </summary>
        public void ShowLoadingDialog(int currentItem, int totalItems)
        {
            ShowLoadingDialog(currentItem, totalItems, null);
        }

        /// <summary>
        /// Resets the dialog's progress and body, then sets the slider to the item fraction and
        /// shows a one-based item label. For item 2 of 5 the slider gets 0.4 and the label ends in
        /// "3/5". The division is done in float, so a total of 0 does not throw.
        /// </summary>
        public void UpdateLoadingDialog(int currentItem, int totalItems)
        {
            UpdateLoadingDialogueProgress(0f);
            UpdateLoadingDialogueBody(ScriptLocalization.common.transfer_in_progress_string);
            var progress = currentItem / (float)totalItems;

            if (totalItems > 0)
            {
                loadingIndicator = String.Format("{0} {1}/{2}",
                                                ScriptLocalization.common.loading,
                                                currentItem + 1,
                                                totalItems);
            }
            else
            {
                loadingIndicator = ScriptLocalization.common.transfer_in_progress_string;
            }

            SetSliderProgress(progress, loadingIndicator);
            UpdateLoadingDialogueTitle(loadingIndicator);
        }

        /// <summary>
        /// Starts a new transfer display by clearing the estimator and closing any previous dialog.
        /// The label reads "&lt;transfer text&gt;: 3/5" for item 2 of 5, or the plain loading text
        /// when the total is 0.
        /// </summary>
        public void ShowLoadingDialog(int currentItem, int totalItems, Action dismissibleAction)
        {
            timeEstimater.Clear();
            HideLoadingDialog();
            loadingIndicator = ScriptLocalization.common.loading;

            if (totalItems > 0)
            {
                loadingIndicator = String.Format("{0}: {1}/{2}",
                                                ScriptLocalization.common.transfer_in_progress_string,
                                                currentItem + 1,
                                                totalItems);
            }

            if (ProgressSlider != null)
            {
                ProgressSlider.value = 0f;

                // Removing earlier listeners keeps only this transfer's cancel action on the
                // button.
                ProgressCancelButton.onClick.RemoveAllListeners();
                ProgressCancelButton.onClick.AddListener(() =>
                {
                    dismissibleAction?.Invoke();
                });
            }
            else
            {
                // Without a slider, a linear progress dialog is used instead; dismissing it hides
                // the loading state and then runs the cancel action.
                _loadingDialog = DialogManager.ShowProgressLinear(ScriptLocalization.common.transfer_in_progress_string,
                    loadingIndicator, MaterialIconHelper.GetIcon(MaterialIconEnum.HOURGLASS_EMPTY), false, () =>
                    {
                        OnCloseProgressDialogAction();
                        dismissibleAction?.Invoke();
                    });
            }
        }

        private void OnCloseProgressDialogAction()
        {
            HideLoadingDialog();
        }

        /// <summary>
        /// Waits for the next update before it touches the UI. The fraction stays 0 unless both
        /// counts are positive; 30 of 120 gives 0.25, and 25 is fed to the estimator.
        /// </summary>
        public async void OnProgress(object sender, TransferProgressEventArgs args)
        {
            await new WaitForUpdate();
            // dlProgress update
            var percentageModifier = 0f;
            if (args.Total > 0 && args.Complete > 0)
            {
                percentageModifier = args.Complete / (float)args.Total;
            }

            timeEstimater.AddDataPoint(percentageModifier * 100, DateTime.Now);
            var eta = timeEstimater.GetEta();
            // The text with the remaining time, in TimeSpan "g" format, is shown only when GetEta
            // returns less than TimeSpan.MaxValue; the bar value is set either way.
            if (eta < TimeSpan.MaxValue)
            {
                var text = string.Format("{0} {1}/{2} ({3:g})",
                    ScriptLocalization.common.transfer_in_progress_string,
                    args.Complete, args.Total, eta);
                SetSliderProgress(percentageModifier, text);
                UpdateLoadingDialogueBody(text);
            }

            SetSliderProgress(percentageModifier);
            UpdateLoadingDialogueProgress(percentageModifier);
        }

        /// <summary>
        /// This helper and the two below do nothing unless a progress dialog exists and is active,
        /// so they are safe to call when progress goes to the slider.
        /// </summary>
        private void UpdateLoadingDialogueTitle(string text)
        {
            if (_loadingDialog == null || !_loadingDialog.isActiveAndEnabled)
            {
                return;
            }

            _loadingDialog.titleSection.SetTitle(text,
                MaterialIconHelper.GetIcon(MaterialIconEnum.HOURGLASS_EMPTY));
        }

        private void UpdateLoadingDialogueProgress(float progress)
        {
            if (_loadingDialog == null || !_loadingDialog.isActiveAndEnabled)
            {
                return;
            }

            _loadingDialog.progressIndicator.SetProgress(progress, false);
        }

        private void UpdateLoadingDialogueBody(string text)
        {
            if (_loadingDialog == null || !_loadingDialog.isActiveAndEnabled)
            {
                return;
            }

            _loadingDialog.SetBodyText(text);
        }

        /// <summary>
        /// Sets the slider and, when text is given, overwrites the connection status label with it.
        /// The cancel icon and button are enabled only while progress is above zero and the button
        /// has persistent, Inspector-set listeners.
        /// </summary>
        private void SetSliderProgress(float value, string text = null)
        {
            if (ProgressSlider == null)
            {
                return;
            }

            ProgressSlider.value = value;
            
            if (text != null)
            {
                ConnectionStatus.text = text;
            }

            var cancelButtonActive = value > 0f && ProgressCancelButton.onClick.GetPersistentEventCount() > 0;
            ProgressCancelIcon.enabled = cancelButtonActive;
            ProgressCancelButton.interactable = cancelButtonActive;
        }

        /// <summary>
        /// Shows the frame and raises onOpen; Close mirrors this with onClose.
        /// </summary>
        public void Open()
        {
            _frame?.SetActive(true);
            onOpen?.Invoke();
        }

        public void Close()
        {
            _frame?.SetActive(false);
            onClose?.Invoke();
        }

        /// <summary>
        /// Uses activeInHierarchy, so this is false whenever any parent is inactive, even if the
        /// frame itself is active.
        /// </summary>
        public bool IsOpen()
        {
            return _frame.activeInHierarchy;
        }

        /// <summary>
        /// True shows the main button set and back button and hides the customize group; false does
        /// the reverse.
        /// </summary>
        public void SetButtonState(bool setMainState)
        {
            _mainButtonSet.gameObject.SetActive(setMainState);
            _mainBackButton.gameObject.SetActive(setMainState);
            _customizeSet.SetActive(!setMainState);
        }

        /// <summary>
        /// Shows the success dialog and restores the connected layout.
        /// </summary>
        public void DisplaySuccessfulFirmwareResult()
        {
            DiveComputerDialogues.ShowFirmwareTransferSuccess();
            CalculateButtonState(true, EnableAiButton.IsActive());
        }

        /// <summary>
        /// Shows the alert when either flag is set. The assignments run in order, so with both
        /// flags set the device text, holding the serial as uppercase hex, replaces the model text.
        /// linkedDevice must be non-null whenever either flag is true.
        /// </summary>
        public void UpdateDeviceIsAvailableAlert(bool isDeviceAvailable, bool isModelAvailable, CachedLinkedDevice linkedDevice)
        {
            IsDeviceAvailable.gameObject.SetActive(isDeviceAvailable | isModelAvailable);
            if (!isDeviceAvailable && !isModelAvailable) IsDeviceAvailable.GetComponent<Text>().text = "";
            if (isModelAvailable) IsDeviceAvailable.GetComponent<Text>().text = $"A {linkedDevice.DeviceName} is available";
            if (isDeviceAvailable) IsDeviceAvailable.GetComponent<Text>().text = $"{linkedDevice.SerialNumber:X} is available";
        }

        /// <summary>
        /// Stores the new firmware language, rebuilds the ordered option list from the given
        /// languages in the same way as UpdateLanguageOptions, and updates the language label.
        /// </summary>
        public void UpdateLanguage(string firmwareLanguage, List<string> firmwareLanguages)
        {
            _firmwareLanguage = firmwareLanguage;
            _installableFirmwareLanguages = firmwareLanguages
                .Where(lang => lang.ToLower().Equals(_firmwareLanguage.ToLower())).ToList();
            _installableFirmwareLanguages.AddRange(firmwareLanguages
                .Where(lang => !lang.ToLower().Equals(_firmwareLanguage.ToLower())));
            LanguageText.text = ScriptLocalization.common.computer_language + ": " + firmwareLanguage;
        }

        /// <summary>
        /// While the Enable AI button is active it only shows an alert; otherwise it calls the lock
        /// callback.
        /// </summary>
        public void LockAi()
        {
            if (EnableAiButton.IsActive())
            {
                DialogManager.ShowAlert("Either the AI is already locked or the feature is not available for the DC",
                    "Not Available",
                    MaterialIconHelper.GetIcon(MaterialIconEnum.INFO));
            }
            else
            {
                _onDisableAiButtonClicked.Invoke();
            }
        }

        /// <summary>
        /// Forwards to the callback that Initialize received as disableAlbevia.
        /// </summary>
        public void LockAlbevia()
        {
            _onDisableAlbeviaClicked.Invoke();
        }
    }
}
