/*
 * Runs the desktop window for connecting to a dive computer and working with it. It shows one
 * button per paired device and switches between the scan, selected-device, connected, startup-text
 * and startup-image panels. It reacts to events from the command manager singleton, the PC
 * connector and the paired-device list. AwakeInit, reached through Open, wires these events once,
 * and OnDestroy unwires them. Device commands such as time, startup text, startup image and AI
 * enabling share one pattern: subscribe a handler to the connector's CommandComplete event, start
 * the command, and have the handler unsubscribe itself before acting. A single dialog field holds
 * the current progress dialog, and LastActivePanel records which panel to restore after an error
 * or a stopped scan.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Scripts.Communication.Cloud.Users;
using Assets.Scripts.DataModels.Variable_Classes;
using Assets.Scripts.FileFormats.Import.DiveLogParser.Utility;
using Assets.Scripts.Persistence;
using Assets.Scripts.UI;
using Assets.Scripts.UI.GUI.Desktop.HeaderMenu;
using Assets.Scripts.UI.GUI.Mobile;
using Assets.Scripts.Utility;
using Assets.TelveTo.TELBETEC.FileBrowser;
using I2.Loc;
using ManifestRecordParsers;
using MaterialUI;
using PasswordHashing;
using ExtendedCoreParserUtilities;
using Assets.QuabeRix.Modules.CommonTools.Ui;
using QuabeRix.Modules.DiveComputer.Controllers.ManifestLib;
using QuabeRix.Modules.DiveComputer.DeviceCommunication.Application.DiveCAN;
using Assets.Scripts.Communication.DeviceCommunication.Application.DiveCAN.UDS;
using QuabeRix.Modules.DiveComputer.DiveComputerWindow.Panels.Common;
using QuabeRix.Modules.DiveComputer.Firmware.FirmwareManager;
using QuabeRix.Modules.DiveComputer.Legacy.CommandManager;
using Assets.Scripts.Communication.Legacy.DeviceConnector;
using Assets.Scripts.Communication.Legacy.DeviceConnector.pc;
using QuabeRix.Modules.DiveComputer.Legacy.DivingComputer;
using QuabeRix.Modules.DiveComputer.Legacy.Firmware;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DiveLogModels;
using CalraTo;

namespace QuabeRix.Modules.DiveComputer.Legacy
{
    using DiveComputer = QuabeRix.Modules.DiveComputer.Legacy.DivingComputer.DiveComputer;
    using FirmwareManager = QuabeRix.Modules.DiveComputer.Firmware.FirmwareManager.FirmwareManager;

    public class ImportDesktopWindowUI : MonoBehaviour, IMenuView, IMobileWindow
    {
        /// <summary>
        /// Localization category 
        /// </summary>
        private static string LOCALIZATION_CATEGORY = "settings/";
        /// <summary>
        /// Zero-based value that _currentDownloadingItem is reset to before each batch of selected
        /// dives. The number shown to the user is always this index plus one.
        /// </summary>
        private static int STARTING_DOWNLOADING_ITEM_COUNT = 0;
        /// <summary>
        /// Number of dives finished in the current batch. OnDiveDownloaded increments it, and
        /// OnDivesSelectedButtonClick resets it.
        /// </summary>
        private int _currentDownloadingItem = STARTING_DOWNLOADING_ITEM_COUNT;
        /// <summary>
        /// Root object that Open and Close toggle. IsOpen reports its activeSelf.
        /// </summary>
        public GameObject _frame;
        /// <summary>
        /// If not assigned in the inspector, it is looked up by scene name in
        /// SetupAddNewDiveComputerButton. It is also the target ToggleSelectedButtonGraphic
        /// highlights when the add-new view is chosen.
        /// </summary>
        public DCConnectButton AddNewDiveComputerButton;
        /// <summary>
        /// EnableDiveComputerTabList and DisableDiveComputerTabList set this group's interactable
        /// flag and alpha (1.0 or 0.8). This locks the device list while a scan or connection is in
        /// progress.
        /// </summary>
        public CanvasGroup TabCanvasGroup;
        [Header("ConnectorUI")]
        public SimpleTweet SimpleTweet;
        [Header("Dive Computer connection overlays")]
        #region Dive Computer selected overlay
        public GameObject DiveComputerListWindow;


        /// <summary>
        /// First panel shown, and the initial value of LastActivePanel set in AwakeInit.
        /// </summary>
        public GameObject InitalizeScanPanel;
        public GameObject ScanningPanel;
        public GameObject ConnectedPanel;
        //Makes the Uis flow black in the event of failed initialization
        private GameObject LastActivePanel;
        public ImageIconDiveComputerWidget ConnectedDiveComputerImage; 


        /// <summary>
        /// AwakeInit assigns this window's connect and remove callbacks. Its gameObject becomes
        /// LastActivePanel whenever a device is selected or connected, so errors fall back to it.
        /// </summary>
        public DiveComputerStatusUI SelectedComputerConnectWindow;

        public ImageIconDiveComputerWidget SelectedDiveComputerImage;

        public GameObject SelectedComputerInformation;

        public GameObject SelectedComputerConnectButton;        
        #endregion Dive Computer selected overlay
        /// <summary>
        /// Parent transform for every button that refreshDCButtons instantiates.
        /// </summary>
        public GameObject DC_Container;
        /// <summary>
        /// Cloned once per paired dive computer by refreshDCButtons.
        /// </summary>
        public GameObject DiveComputerButtonTemplate;

        #region Start Up Image and Text Flows
        [Header("Start-Up Text Flow objects")]
        public GameObject StartupTextWindow;
        public Text StartUpTextLineOne;
        public Text StartUpTextLineTwo;
        public Text StartUpStatusText;

        [Header("Start-Up Image Flow objects")]
        public GameObject StartUpImageWindow;
        public Text StartUpImageFileDescription;
        public Text StartUpImageStatusText;
        public Image StartUpImagePreview;
        #endregion Start Up Text and Image Flows

        [Header("Connected Panel Panes")] 
        public GameObject DefaultOptionsPanel;
        public GameObject AdvancedOptionsPanel;

        /// <summary>
        /// Current progress dialog. ShowLoadingDialog and both firmware flows replace it, and every
        /// reader checks it for null and isActiveAndEnabled before touching it.
        /// </summary>
        private MaterialUI.DialogProgress dialog;
        [Header("")]
        public FirmwareManager firmwareManager;

        [Header("Conditionally Enabled Buttons")] 
        public GameObject UpdateStartupImageButton;
        public GameObject UpdateStartupTextButton;
        public GameObject EnableAiButton;
        public GameObject UpdateTimeButton;
        public GameObject DownloadDiagnosticsButton;

        /// <summary>
        /// Date format for dive labels in the manifest checkbox list: two-digit month, two-digit
        /// day, four-digit year, joined by dashes.
        /// </summary>
        public const string TO_STRING_FORMAT = "MM-dd-yyyy";
        /// <summary>
        /// Size of the last selected batch. When it is zero or below, OnDiveDownloaded only hides
        /// the loading dialog.
        /// </summary>
        int _totalDownloadingItems = 0;

        /// <summary>
        /// Both this field and _transferstatemachine hold PCConnector.instance. This one is used
        /// for info, error, progress and CommandComplete events and for the device list.
        /// </summary>
        IDiveComputerConnector _diveComputerConnector;

        /// <summary>
        /// Read in OnDivesSelectedButtonClick to tell a diagnostic transfer from a dive-log
        /// transfer. Its per-dive completion event drives OnDiveDownloaded.
        /// </summary>
        ITransferStateMachine _transferstatemachine;

        /// <summary>
        /// Source of the device buttons. Its OnListChanged event rebuilds them through
        /// OnPairedListChanged.
        /// </summary>
        PairedDiveComputers _pairedDiveComputers;
        /// <summary>
        /// Last manifest converted to DTOs. The indices of the booleans returned by the checkbox
        /// dialog refer to its record lists.
        /// </summary>
        ManifestCheckboxListVo manifestCheckboxList;
        /// <summary>
        /// Buttons built by refreshDCButtons. The next refresh destroys them, and
        /// ToggleSelectedButtonGraphic clears their highlight.
        /// </summary>
        private List<GameObject> dc_ButtonList;
        /// <summary>
        /// Open checkbox dialog. ShowDownloadedDives repopulates it, and UnitTestCleanup destroys
        /// it.
        /// </summary>
        private DialogCheckboxList DiveDialogCheckboxList;
        /// <summary>
        /// Toggle state for ShowDownloadedDives. It starts false, so the first toggle switches to
        /// the list that includes existing dives. It is not reset when a new manifest dialog opens.
        /// </summary>
        bool displayDownloadedDives = false;
        /// <summary>
        /// Bytes parsed from the image-supported response. OnImageBrowserClicked passes them to
        /// DiveComputerImageProcessor when building the preview.
        /// </summary>
        private byte[] _deviceResponseData;
        /// <summary>
        /// Set through SetDiveLogGetter. It maps a device id, parsed from the hex serial number, to
        /// the dive logs already held, so that manifest records can be marked as previously
        /// downloaded.
        /// </summary>
        private System.Func<long, List<DiveLog>> _getDiveLogs;
        /// <summary>
        /// Makes AwakeInit run its wiring only once, however often Open is called.
        /// </summary>
        private bool HasInitialized;
        /// <summary>
        /// Created in Start. The firmware update flow drives its retrieval modal.
        /// </summary>
        private FirmwareManifestDownloadDialogueUI _firmwareManifestDownloadDialogueUi;
        /// <summary>
        /// Stopped and cleared when a connection finalizes or the scan is stopped.
        /// </summary>
        private Coroutine _connectTimerCoroutine; 


        /// <summary>
        /// Must be called before a dive manifest arrives, because ManifestToManifestDto calls the
        /// getter once per record.
        /// </summary>
        public void SetDiveLogGetter(System.Func<long,List<DiveLog>> getDiveLogs)
        {
            _getDiveLogs = getDiveLogs;
        }

        /// <summary>
        /// One-time setup, reached through Open. It subscribes to the command manager, the
        /// connector and the paired list, builds the device buttons, and hooks the window
        /// callbacks.
        /// </summary>
        public void AwakeInit()
        {
            if(HasInitialized == true)
                return;
            HasInitialized = true;
            SetupAddNewDiveComputerButton();
            // Initialised here, before OnInitializeScanButtonClick can queue panel changes through
            // it.
            EventProcessor.instance.Init();


            CommandManager.CommandManager.instance.OnDivesDownloaded += OnDivesDownloaded;
            CommandManager.CommandManager.instance.OnFailedInitialization += FailedInitializationDialog;
            CommandManager.CommandManager.instance.OnFirmwareUpdated += OnFirmwareTransferComplete;
            CommandManager.CommandManager.instance.OnConnectionFinalized+= OnConnectionFinalized;
            CommandManager.CommandManager.instance.OnDisconnect += OnDisconnect;

            // PCConnector.instance serves as both the connector and the transfer state machine, so
            // one object raises both sets of events.
            _diveComputerConnector = PCConnector.instance;
            _transferstatemachine = PCConnector.instance;
            _transferstatemachine.OnDiveLogDownloadComplete += OnDiveDownloaded;
            _pairedDiveComputers = PairedDiveComputers.instance;
            _pairedDiveComputers.OnListChanged += OnPairedListChanged;

            // Must come after _pairedDiveComputers is assigned above, since refreshDCButtons reads
            // the paired list.
            refreshDCButtons();
            // Gives UI focus to the first paired-device button, or to the add-new button when
            // nothing is paired.
            if (this.dc_ButtonList != null && this.dc_ButtonList.Count > 0)
            {
                EventSystem.current.SetSelectedGameObject(this.dc_ButtonList[0], null);
            }
            else
            {
                EventSystem.current.SetSelectedGameObject(AddNewDiveComputerButton.gameObject, null);
            }
            
            _diveComputerConnector.Info += ConnectorMessage;
            _diveComputerConnector.Error += ConnectorError;
            _diveComputerConnector.TransferProgress += OnProgress;
            // Replaces whatever the inspector held. OnUpdateFirmwareButtonClick checks the result.
            firmwareManager = FindObjectOfType<FirmwareManager>();
            // Starting fallback panel for ConnectorError and OnStopScanButtonClick.
            LastActivePanel = InitalizeScanPanel;

            // Plain assignment replaces any earlier callback instead of adding to it.
            SelectedComputerConnectWindow.onConnectButtonPressed =  OnConnectButtonPressed;

            SelectedComputerConnectWindow.onRemoveButtonPressed = OnRemoveButtonPressed;
            CommandManager.CommandManager.instance.OnDeviceConnecting += OnDeviceConnecting;

            // Lets text copied from the message log begin with the system information JSON.
            SimpleTweet.TextFiFoWidget.FifoCopyPrefix = "SystemInfo:\n" + Assets.Scripts.Utility.EmailUtil.GetSystemInfoPropertiesJson();

            // OnDestroy removes this subscription.
            Settings.blueToothModeChange += OnBluetoothModeChangeCallback;
        }

        /// <summary>
        /// Every Bluetooth mode change hides the selected-device window and returns to the add-new
        /// scan panel. Only a state other than 1 also tears down the connection through
        /// OnDisconnectButtonClick.
        /// </summary>
        private void OnBluetoothModeChangeCallback(int state)
        {
            SelectedComputerConnectWindow.SetActive(false);
            AddNewDiveComputerButtonPressed();
            if(state == 1)
                return;
            
            if(_diveComputerConnector == null)
            {
                return;
            }
            OnDisconnectButtonClick();
        }

        /// <summary>
        /// Locks the device tab list while a device is connecting.
        /// </summary>
        private void DiveComputerConnectorOnDeviceConnecting(object sender, System.EventArgs e)
        {
            DisableDiveComputerTabList();
        }

        /// <summary>
        /// Keeps the tab list locked once a device is connected.
        /// </summary>
        private void DiveComputerConnectorOnDeviceConnected(object sender, System.EventArgs e)
        {
            DisableDiveComputerTabList();
        }

        /// <summary>
        /// Returns to the selected-device window with the tab list unlocked. It also makes that
        /// window the fallback panel.
        /// </summary>
        private void DiveComputerConnectorOnDeviceDisconnected(object sender, System.EventArgs e)
        {

            DisablePanels();
            ShowSelectedComputerPanel(true);
            EnableDiveComputerTabList();
            LastActivePanel = SelectedComputerConnectWindow.gameObject;
        }

        private void OnDeviceConnecting()
        {
        }

        /// <summary>
        /// Shows or hides only the selected-device window.
        /// </summary>
        private void ShowSelectedComputerPanel(bool show)
        {
            SelectedComputerConnectWindow.SetActive(show);
        }

        private void SetScanningPanel(bool active)
        {
            ScanningPanel.SetActive(active);
        }

        /// <summary>
        /// Handles the selected-device window's remove callback by resetting the UI to the add-new
        /// scan panel.
        /// </summary>
        private void OnRemoveButtonPressed()
        {
            AddNewDiveComputerButtonPressed();
        }
        /// <summary>
        /// Waits 30 seconds and then runs the same teardown as the stop-scan button.
        /// </summary>
        IEnumerator TimeoutCoroutineDueToBadTimingWithCommandManager()
        {
            yield return new WaitForSeconds(30f);
            OnStopScanButtonClick();
        }

        /// <summary>
        /// Finds the add-new button by name when none is assigned and gives it this object's
        /// Button. The click listener is added on every call, so it relies on AwakeInit's one-time
        /// guard.
        /// </summary>
        void SetupAddNewDiveComputerButton()
        {
            if (AddNewDiveComputerButton == null)
            {
                AddNewDiveComputerButton = GameObject.Find("AddNewDiveComputerButton").GetComponent<DCConnectButton>();
                AddNewDiveComputerButton.button = GetComponent<Button>();

            }
            AddNewDiveComputerButton.button.onClick.AddListener(AddNewDiveComputerButtonPressed);
        }

        /// <summary>
        /// Builds the firmware manifest retrieval dialogs that OnUpdateFirmwareButtonClick and
        /// StartUpdateFirmwareFlow use.
        /// </summary>
        private void Start()
        {
            _firmwareManifestDownloadDialogueUi = new FirmwareManifestDownloadDialogueUI();
            _firmwareManifestDownloadDialogueUi.InitializeUIDialogues();
        }

        private void OnPairedListChanged(object sender, EventArgs e)
        {
            refreshDCButtons();
        }

        /// <summary>
        /// Unsubscribes every event handler that AwakeInit or the download buttons may have added.
        /// Removing a delegate that was never added is a no-op in C#, so the diagnostic and
        /// manifest handlers are removed whichever flow ran. Each source is null-checked before
        /// unsubscribing.
        /// </summary>
        public void OnDestroy()
        {
            Settings.blueToothModeChange -= OnBluetoothModeChangeCallback;
            var commandManager = CommandManager.CommandManager.instance;
            if (commandManager != null)
            {
                commandManager.OnDivesDownloaded -= OnDivesDownloaded;
                commandManager.OnDivesDownloaded -= OnDiagnosticsDownloaded;
                commandManager.OnFailedInitialization -= FailedInitializationDialog;
                commandManager.OnFirmwareUpdated -= OnFirmwareTransferComplete;
                commandManager.OnManifestDownloadComplete -= DisplayManifest;
                commandManager.OnManifestDownloadComplete -= DisplayDiagnosticsManifest;
                commandManager.OnConnectionFinalized -= OnConnectionFinalized;
                commandManager.OnDisconnect -= OnDisconnect;
                commandManager.OnDeviceConnecting -= OnDeviceConnecting;
            }
            if (_diveComputerConnector != null)
            {
                _diveComputerConnector.Info -= ConnectorMessage;
                _diveComputerConnector.Error -= ConnectorError;
                _diveComputerConnector.TransferProgress -= OnProgress;
            }
            if (_transferstatemachine != null)
            {
                _transferstatemachine.OnDiveLogDownloadComplete -= OnDiveDownloaded;
            }
            if (_pairedDiveComputers != null)
            {
                _pairedDiveComputers.OnListChanged -= OnPairedListChanged;
            }
        }

        /// <summary>
        /// Hides the startup image, scanning, init-scan and connected panels. The startup text
        /// window and the selected-device window keep their state.
        /// </summary>
        void DisablePanels()
        {
            StartUpImageWindow.SetActive(false);
            SetScanningPanel(false);
            InitalizeScanPanel.SetActive(false);
            ConnectedPanel.SetActive(false);
        }

        /// <summary>
        /// Unpacks the event arguments into the code and message overload.
        /// </summary>
        void ConnectorError(object sender, LinkStatusErrorEventArgs e)
        {
            ConnectorError(e.Code, e.Text);
        }

        /// <summary>
        /// Filters connector errors before showing them. BadBluetoothPair is ignored unless the
        /// selected-device window was the last active panel. WriteNotSupported and
        /// BadBluetoothAddress are always ignored. For example, a BadBluetoothPair error raised
        /// while LastActivePanel is the init-scan panel returns here with no UI change.
        /// </summary>
        void ConnectorError(int code, string message)
        {
            //Just a pairing error
            if (code == (int) LinkstatusErrorCode.BadBluetoothPair)
            {
                if (LastActivePanel != SelectedComputerConnectWindow.gameObject)
                {
                    return;
                }
            }

            if (code == (int) LinkstatusErrorCode.WriteNotSupported)
            {
                return;
            }

            if (code == (int) LinkstatusErrorCode.BadBluetoothAddress)
            {
                return;
            }

            // Any other error resets the panels, brings back the last active panel, unlocks the
            // tabs and shows a dialog with the code and message.
            DisablePanels();
            LastActivePanel.SetActive(true);
            EnableDiveComputerTabList();
            DiveComputerDialogues.ShowErrorDialogueWithCodeMessageTroubleShootDismissAction(code, message);
        }

        /// <summary>
        /// Ignores the disconnect if the scanning panel is visible when the event arrives.
        /// Otherwise it waits one frame so that other UI changes settle, then lets SetDisconnectUi
        /// pick the view.
        /// </summary>
        private async void OnDisconnect()
        {
            //Ugly as shit, but the uistates are cannot be trusted to always be in the correct order. This is the only 
            //one that worked 100% of the time.
            if (ScanningPanel.gameObject.activeInHierarchy)
            {
                return;
            }
            await Awaiters.NextFrame;
            SetDisconnectUi();
        }

        /// <summary>
        /// Handles two cases. If scanning is visible, it resets to the selected-device view and
        /// restores the last panel. If the connected panel is visible, it does the same only when a
        /// current dive computer exists.
        /// </summary>
        void SetDisconnectUi()
        {
            if (ScanningPanel.gameObject.activeInHierarchy)
            {
                HideLoadingDialog();
                HidePanelsOnDisconnect();
                LastActivePanel.SetActive(true);
                return;
            }

            if (ConnectedPanel != null && ConnectedPanel.activeInHierarchy)
            {
                HideLoadingDialog();
                // With no current dive computer, only the dialog is hidden. HidePanelsOnDisconnect
                // would pass that null computer to OnDiveComputerSelected, which reads its model
                // name.
                if (CommandManager.CommandManager.CurrentDiveComputer == null)
                {
                    return;
                }

                HidePanelsOnDisconnect();
                LastActivePanel.SetActive(true);
            }
        }

        public void ConnectorMessage(object sender, LinkStatusInfoEventArgs args)
        {

            SetConnectorText(args.Text);
        }

        /// <summary>
        /// Pushes text into the on-screen message feed. An empty string is used to clear it after a
        /// stopped scan.
        /// </summary>
        public void SetConnectorText(string text)
        {
            SimpleTweet.Tweet(text);
        }

        /// <summary>
        /// Rebuilds the device buttons from the paired list. It destroys the old ones, instantiates
        /// the template once per device, and highlights the button whose serial number matches the
        /// current dive computer.
        /// </summary>
        public void refreshDCButtons()
        {
            if (this.dc_ButtonList != null)
            {
                foreach (GameObject oldButton in dc_ButtonList)
                {
                    Destroy(oldButton);
                }
            }

            dc_ButtonList = new List<GameObject>();
            foreach (var diveComputer in _pairedDiveComputers.List())
            {

                GameObject dc_GO = Instantiate(DiveComputerButtonTemplate, Vector3.zero, Quaternion.identity);
                DCConnectButton dcButton = dc_GO.GetComponent<DCConnectButton>();
                dcButton.Init(diveComputer);
                // dcButton is declared inside the loop, so each listener captures its own button
                // and selects that button's device.
                dcButton.button.onClick.AddListener(() =>
                {
                    OnDiveComputerSelected(dcButton.dc_info);
                    ToggleSelectedButtonGraphic(dcButton);
                    AddNewDiveComputerButton.ToggleActive(false);
                });

                dc_GO.transform.SetParent(DC_Container.transform);
                // SetParent keeps world transforms by default, so the local scale is reset to one
                // to undo any scaling inherited from the container.
                dc_GO.transform.localScale = Vector3.one;
                dc_GO.SetActive(true);
                dc_ButtonList.Add(dc_GO);
                // When the current computer has no serial number, the button's highlight is left
                // as Init set it.
                if (String.IsNullOrEmpty(CommandManager.CommandManager.CurrentDiveComputer.SerialNumber))
                {
                    continue;
                }

                // Highlights only the button whose serial matches the connected computer and turns
                // off every other one.
                dcButton.ToggleActive(CommandManager.CommandManager.CurrentDiveComputer.SerialNumber ==
                                      diveComputer.SerialNumber);

            }
        }
        //Main Panel ---> Connected Panel, Show Info Panel
        private void OnDiveComputerSelected(DiveComputer diveComputer)
        {            
            // Hands the device to the selected-device window and shows its model image. It then
            // shows the list window and the selected panel and hides the scan, connected and
            // startup panels. The selected panel becomes the fallback for errors and stopped
            // scans.
            SelectedComputerConnectWindow.DiveComputer = diveComputer;

            
            
            SelectedDiveComputerImage.SetDiveComputerByModelName(diveComputer.GetModelNameFromDiveCANDeviceVO());            

            DiveComputerListWindow.SetActive(true);
            SetScanningPanel(false);
            InitalizeScanPanel.SetActive(false);
            ConnectedPanel.SetActive(false);
            ShowSelectedComputerPanel(true);
            StartupTextWindow.SetActive(false);
            StartUpImageWindow.SetActive(false);
            LastActivePanel = SelectedComputerConnectWindow.gameObject;
        }

        /// <summary>
        /// Works like a radio group: it clears every paired-device button and then highlights the
        /// target. The target may be the add-new button, which is not in dc_ButtonList.
        /// </summary>
        public void ToggleSelectedButtonGraphic(DCConnectButton target)
        {      
            foreach (var button in dc_ButtonList)
            {
                button.GetComponent<DCConnectButton>().ToggleActive(false);
            }       
            target.ToggleActive(true);
        }

        /// <summary>
        /// Advances the batch counter and retitles the progress dialog. For example, with 3 dives
        /// selected, the first completion makes the counter 1 and the title reads 2 of 3. The third
        /// completion makes it 3, and since 4 is greater than 3 the title switches to download
        /// complete.
        /// </summary>
        public void OnDiveDownloaded(object sender, System.EventArgs e)
        {
            if (_totalDownloadingItems <= 0)
            {
                HideLoadingDialog();
                return;
            }

            // The counter advances even when the dialog is hidden, so the count stays accurate if
            // the dialog reappears.
            _currentDownloadingItem++;

            if (dialog == null || !dialog.isActiveAndEnabled)
            {
                return;
            }            
            if (_currentDownloadingItem + 1 <=_totalDownloadingItems)
            {
                dialog.titleSection.SetTitle(string.Format(I2.Loc.ScriptLocalization.common.f_downloading_0_1, _currentDownloadingItem + 1, _totalDownloadingItems), MaterialIconHelper.GetIcon(MaterialIconEnum.HOURGLASS_EMPTY));
            }
            else
            {
                dialog.titleSection.SetTitle(I2.Loc.ScriptLocalization.dc_bt.on_dive_downloaded_download_complete, MaterialIconHelper.GetIcon(MaterialIconEnum.HOURGLASS_FULL));
            }            
        }

        /// <summary>
        /// Converts byte counts to a 0 to 1 fraction. For example, 512 of 2048 gives 0.25.
        /// </summary>
        public void OnProgress(object sender, TransferProgressEventArgs args)
        {
            if (dialog == null || !dialog.isActiveAndEnabled)
            {
                return;
            }
            
            float value = 0;
            // A zero total or zero completed count leaves the value at 0, which avoids dividing by
            // zero.
            if (args.Total > 0 && args.Complete > 0)
            {
                value = (float)args.Complete/args.Total;
            }
            dialog.progressIndicator.SetProgress(value, false);
        }
        /// <summary>
        /// Command manager callback for a failed initialization. It returns to the init-scan panel
        /// without changing the tab-list lock.
        /// </summary>
        public void FailedInitializationDialog()
        {
            Debug.Log("FailedInitializationDialog");
            DiveComputerListWindow.SetActive(true);
            SetScanningPanel(false);
            InitalizeScanPanel.SetActive(true);
            ConnectedPanel.SetActive(false);
        }

        /// <summary>
        /// After the delay, hides the dialog held in the field through HideLoadingDialog. The
        /// passed dialog is not the one hidden.
        /// </summary>
        public IEnumerator HideWindowAfterSeconds(MaterialDialog dialog, float duration)
        {
            yield return new WaitForSeconds(duration);
            HideLoadingDialog();
        }

        /// <summary>
        /// Highlights the add-new button, hides the other panels and shows the init-scan panel.
        /// That panel becomes the fallback.
        /// </summary>
        private void AddNewDiveComputerButtonPressed()
        {
            AddNewDiveComputerButton.ToggleActive(true);
            ToggleSelectedButtonGraphic(AddNewDiveComputerButton);
            DisablePanels();
            InitalizeScanPanel.SetActive(true);
            LastActivePanel = InitalizeScanPanel;
        }

        /// <summary>
        /// Shows the init-scan view like the add-new button does, but leaves the button highlights
        /// and LastActivePanel unchanged.
        /// </summary>
        public void AddNewDiveComputer()
        {
            DiveComputerListWindow.SetActive(true);            
            SetScanningPanel(false);
            InitalizeScanPanel.SetActive(true);
            ConnectedPanel.SetActive(false);
            ShowSelectedComputerPanel(false);
            StartupTextWindow.SetActive(false);
            StartUpImageWindow.SetActive(false);
        }

        /// <summary>
        /// Clears the message feed, shows the scanning panel and locks the tabs. This method itself
        /// starts no connection.
        /// </summary>
        private void OnConnectButtonPressed()
        {
            SimpleTweet.TextFiFoWidget.Clear();
            SetScanningPanel(true);
            DisableDiveComputerTabList();
        }

        /// <summary>
        /// The panel switch is queued on EventProcessor instead of applied directly, then Bluetooth
        /// initialization is started with a null argument.
        /// </summary>
        public void OnInitializeScanButtonClick()
        {
            SimpleTweet.TextFiFoWidget.Clear();
            DisableDiveComputerTabList();
            EventProcessor.instance.QueueEvent(ToggleOnScanPanel);
            CommandManager.CommandManager.instance.InitializeBluetooth(null);
        }

        private void ToggleOnScanPanel()
        {
            InitalizeScanPanel.SetActive(false);
            ConnectedPanel.SetActive(false);
            ShowSelectedComputerPanel(false);
            SetScanningPanel(true);
            StartupTextWindow.SetActive(false);
            StartUpImageWindow.SetActive(false);
        }

        public async void OnConnectionFinalized(DiveComputer diveComputer)
        {
            //Due to Queueevent elsewhere, we need to await 1 frame before continuing. 
            //Otherwise we mess the queue up.
            await Awaiters.NextFrame;
                            
            Debug.Log("Connected");

            // A connection has completed, so any pending connect timer is cancelled.
            if(_connectTimerCoroutine != null)
            {
                StopCoroutine(_connectTimerCoroutine);
                _connectTimerCoroutine = null;
            }

            SetConnectorText(I2.Loc.ScriptLocalization.dc_bt.connected);
            SetSupportedButtons(diveComputer);
            SetConnectorText(I2.Loc.ScriptLocalization.dc_bt.connected);

            SetSupportedButtons(diveComputer);

            // Requires CommandManager.CurrentDiveComputer to be set, because
            // DisplayConnectedWindow reads its model name.
            DisplayConnectedWindow();

            // Time sync runs only when the auto-update-time setting is enabled.
            if (Settings.AutoUpdateTimeEnabled)
            {
                ProcessAutoUpdateTime(diveComputer);
            }
        }

        /// <summary>
        /// Picks a time-sync path. With auto-update support, it reads the device clock and
        /// OnGetComputerTimeResponse decides whether to push the PC time. With UTC support and a
        /// time zone supported for this software version, it chains three sends: UTC, then time
        /// zone, then daylight savings, each started by the previous command's CommandComplete.
        /// Otherwise it falls back to reading the clock. A device with neither capability is left
        /// alone.
        /// </summary>
        private void ProcessAutoUpdateTime(DiveComputer diveComputer)
        {
            if (diveComputer.IsAutoUpdateTimeSupported())
            {
                _diveComputerConnector.CommandComplete += OnGetComputerTimeResponse;
                CommandManager.CommandManager.instance.GetDiveComputerTimestamp();
            }
            else if (diveComputer.IsUpdateUTCSupported())
            {
                if (TericSupportedTimezone.IsThisTimeZoneSupported(TimeZoneInfo.Local.GetUtcOffset(DateTime.Now), diveComputer.SoftwareVersion))
                {
                    _diveComputerConnector.CommandComplete += OnSendSystemUTCToWdbi;
                    CommandManager.CommandManager.instance.SendSystemUTCToWdbi(DateTime.Now);
                }
                else
                {
                    _diveComputerConnector.CommandComplete += OnGetComputerTimeResponse;
                    CommandManager.CommandManager.instance.GetDiveComputerTimestamp();
                }
            }
        }

        /// <summary>
        /// Second step of the UTC chain. It swaps its own handler for the time-zone handler before
        /// sending, so the next completion moves the chain forward.
        /// </summary>
        private void OnSendSystemUTCToWdbi(object sender, CommandCompleteEventArgs e)
        {
            _diveComputerConnector.CommandComplete -= OnSendSystemUTCToWdbi;
            _diveComputerConnector.CommandComplete += OnSendTimeZoneToWdbi;
            CommandManager.CommandManager.instance.SendSystemTimeZoneToWdbi(); 
        }

        /// <summary>
        /// Last step of the UTC chain. The daylight-savings send has no completion handler
        /// attached.
        /// </summary>
        private void OnSendTimeZoneToWdbi(object sender, CommandCompleteEventArgs e)
        {
            _diveComputerConnector.CommandComplete -= OnSendTimeZoneToWdbi;
            CommandManager.CommandManager.instance.SendSystemDaylightSavingsToWdbi();
        }


        /// <summary>
        /// Shows the connected panel with the default options pane and the connected computer's
        /// image, and hides the scan, selected and startup panels. The selected-device window is
        /// recorded as the fallback panel.
        /// </summary>
        public void DisplayConnectedWindow()
        {
            AddNewDiveComputerButton.ToggleActive(false);
            DiveComputerListWindow.SetActive(true);
            ConnectedPanel.SetActive(true);
            ConnectedDiveComputerImage.SetDiveComputerByModelName(CommandManager.CommandManager.CurrentDiveComputer.GetModelNameFromDiveCANDeviceVO());
            DefaultOptionsPanel.SetActive(true);
            AdvancedOptionsPanel.SetActive(false);
            SetScanningPanel(false);
            InitalizeScanPanel.SetActive(false);
            ShowSelectedComputerPanel(false);
            StartupTextWindow.SetActive(false);
            StartUpImageWindow.SetActive(false);
            LastActivePanel = SelectedComputerConnectWindow.gameObject;
        }

        /// <summary>
        /// Closes the progress dialog and reports how many dives were downloaded.
        /// </summary>
        public void OnDivesDownloaded(int totalDownloaded)
        {
            HideLoadingDialog();
            ShowDivesDownloadCompleteAlert(totalDownloaded);
        }

        /// <summary>
        /// The count argument is not used. Success depends on whether a DiagnosticLog folder exists
        /// under the current user's data path, joined with the platform's directory separator.
        /// </summary>
        public void OnDiagnosticsDownloaded(int totalDownloaded)
        {
            HideLoadingDialog();


            string diagnosticFilePath = string.Format("{0}{1}DiagnosticLog", AccountManager.Instance.GetCurrentDataPath(),
                Path.DirectorySeparatorChar);
            if (Directory.Exists(diagnosticFilePath) == false)
            {
                DiveComputerDialogues.ShowDiagnosticDownloadError();
                return;
            }            
            DiveComputerDialogues.ShowDiagnosticDownloadComplete(diagnosticFilePath);
        }

        private void ShowDivesDownloadCompleteAlert(int numDivesDownloaded)
        {
            HideLoadingDialog();
            DialogManager.ShowAlert(string.Format(I2.Loc.ScriptLocalization.dc_bt.f_downloaded_dives_successfully_0, numDivesDownloaded), null, I2.Loc.ScriptLocalization.common.ok, I2.Loc.ScriptLocalization.dc_bt.on_dive_downloaded_download_complete, MaterialIconHelper.GetIcon(MaterialIconEnum.FILE_DOWNLOAD));
        }

        /// <summary>
        /// Resets the progress bar to zero and to indeterminate before hiding, so the next time the
        /// dialog is shown it does not start from the old value.
        /// </summary>
        public void HideLoadingDialog()
        {
            //Sometime we don't show the loading dialog at all, so hiding will crash
            //because it is never instantiated.
            
            if (dialog == null || !dialog.isActiveAndEnabled)
            {
                return;
            }
            dialog.progressIndicator.SetProgress(0, false);
            dialog.progressIndicator.StartIndeterminate();
            dialog.Hide();
        }

        public void ShowLoadingDialog()
        {
            ShowLoadingDialog(0);
        }

        /// <summary>
        /// Opens a progress dialog whose cancel action disconnects through OnDisconnectButtonClick.
        /// With totalItems 4 and the counter at 0, the body reads loading : 1/4. With 0 items it
        /// reads just loading.
        /// </summary>
        public void ShowLoadingDialog(int totalItems)
        {
            String loading_string = I2.Loc.ScriptLocalization.common.loading;
            if(totalItems > 0)
            {
                loading_string = (I2.Loc.ScriptLocalization.common.loading + " : " + (_currentDownloadingItem + 1).ToString() + "/" + totalItems.ToString());
                
            }
            dialog = DialogManager.ShowProgressLinear(I2.Loc.ScriptLocalization.common.transfer_in_progress_string,loading_string, MaterialIconHelper.GetIcon(MaterialIconEnum.HOURGLASS_EMPTY), false, OnDisconnectButtonClick);
        }

        /// <summary>
        /// Removes both manifest and both download handlers and then adds the dive-log pair. This
        /// leaves exactly one of each even though AwakeInit already added OnDivesDownloaded.
        /// Subscribing comes before StartDiveLogFlow so that no completion is missed.
        /// </summary>
        public void OnDownloadDivesButtonClick()
        {
            CommandManager.CommandManager.instance.OnDivesDownloaded -= this.OnDivesDownloaded;
            CommandManager.CommandManager.instance.OnDivesDownloaded -= this.OnDiagnosticsDownloaded;
            CommandManager.CommandManager.instance.OnManifestDownloadComplete -= DisplayManifest;
            CommandManager.CommandManager.instance.OnManifestDownloadComplete -= DisplayDiagnosticsManifest;
            CommandManager.CommandManager.instance.OnDivesDownloaded += this.OnDivesDownloaded;
            CommandManager.CommandManager.instance.OnManifestDownloadComplete += DisplayManifest;
            ShowLoadingDialog();
            CommandManager.CommandManager.instance.StartDiveLogFlow();
        }

        /// <summary>
        /// Swaps in the diagnostic handlers the same way. This also removes the OnDivesDownloaded
        /// handler that AwakeInit added, so dive-count alerts stop until the dive download button
        /// adds it back.
        /// </summary>
        public void OnDownloadDiagnostics()
        {
            Debug.Log("OnDownloadDiagnosticsButtonClick");
            CommandManager.CommandManager.instance.OnDivesDownloaded -= this.OnDivesDownloaded;
            CommandManager.CommandManager.instance.OnDivesDownloaded -= this.OnDiagnosticsDownloaded;
            CommandManager.CommandManager.instance.OnManifestDownloadComplete -= DisplayDiagnosticsManifest;
            CommandManager.CommandManager.instance.OnManifestDownloadComplete -= DisplayManifest;

            CommandManager.CommandManager.instance.OnDivesDownloaded += this.OnDiagnosticsDownloaded;
            CommandManager.CommandManager.instance.OnManifestDownloadComplete += DisplayDiagnosticsManifest;
            ShowLoadingDialog();
            CommandManager.CommandManager.instance.UploadDiagnosticsManifest();

        }


        /// <summary>
        /// Asks for confirmation first. The download button runs OnDownloadDiagnostics, and back
        /// does nothing.
        /// </summary>
        public void OnDownloadDiagnosticsButtonClick()
        {
            DialogManager.ShowAlert(I2.Loc.ScriptLocalization.dc_bt.diagnostics_click_warning,
                OnDownloadDiagnostics, I2.Loc.ScriptLocalization.common.download,
                I2.Loc.ScriptLocalization.dc_bt.download_diagnostics, null, 
                null,I2.Loc.ScriptLocalization.common.back);
        }

        /// <summary>
        /// Confirmation step before UploadCustomFirmware. The back action is null, so cancelling
        /// leaves everything as it was.
        /// </summary>
        public void OnCustomFirmwareButtonClick()
        {
            DialogManager.ShowAlert(I2.Loc.ScriptLocalization.dc_bt.custom_fw_click_warning,
                UploadCustomFirmware, I2.Loc.ScriptLocalization.settings.choose_file,
                I2.Loc.ScriptLocalization.dc_bt.install_firmware_from_file,
                null,
                null,
                I2.Loc.ScriptLocalization.common.back);
        }

        public void OnAdvancedOptionsButtonClick()
        {
            AdvancedOptionsPanel.SetActive(true);
            DefaultOptionsPanel.SetActive(false);
        }

        public void OnDefaultOptionsButtonClick()
        {
            AdvancedOptionsPanel.SetActive(false);
            DefaultOptionsPanel.SetActive(true);
        }

        /// <summary>
        /// The completion handler writes a success or failure note into StartUpStatusText. It is
        /// subscribed before the flow starts.
        /// </summary>
        public void OnUpdateStartUpTextButtonClick()
        {
            _diveComputerConnector.CommandComplete += OnStartupTextComplete;
            
            CommandManager.CommandManager.instance.StartUpdateStartUpTextFlow(StartUpTextLineOne.text, StartUpTextLineTwo.text);
        }

        /// <summary>
        /// Pushes the PC's current local time. OnUpdateTimeComplete reports the result and
        /// unsubscribes itself.
        /// </summary>
        public void OnUpdateTimeButtonClicked()
        {
            _diveComputerConnector.CommandComplete += OnUpdateTimeComplete;
            CommandManager.CommandManager.instance.SendSystemTimestampToWdbi(DateTime.Now);
        }
        public void OnUpdateTimeComplete(object sender, CommandCompleteEventArgs args)
        {
            _diveComputerConnector.CommandComplete -= OnUpdateTimeComplete;
            var TitleText = args.Succeeded ? I2.Loc.ScriptLocalization.dc_bt.successfully_updated_the_time : I2.Loc.ScriptLocalization.dc_bt.failed_update_time;
            DialogManager.ShowAlert(TitleText,null, I2.Loc.ScriptLocalization.common.ok, I2.Loc.ScriptLocalization.dc_bt.update_time, MaterialIconHelper.GetIcon(MaterialIconEnum.ACCESS_TIME));
        }
        
        /// <summary>
        /// Asks the device whether image updates are supported. OnImageSupportedResponse stores the
        /// reply bytes and opens the image window.
        /// </summary>
        public void OnCheckUpdateImageSupported()
        {
            _diveComputerConnector.CommandComplete += OnImageSupportedResponse;
            CommandManager.CommandManager.instance.CheckIfUpdateImageSupported();
        }

        public void OnStartupTextComplete(object sender, CommandCompleteEventArgs args)
        {
            _diveComputerConnector.CommandComplete -= OnStartupTextComplete;
            StartUpStatusText.text =  args.Succeeded ? I2.Loc.ScriptLocalization.dc_bt.restart_dc_to_see_changes : I2.Loc.ScriptLocalization.common.update_failed;
        }

        public void ClearStartupStatusText()
        {
            StartUpStatusText.text = "";
        }

        public void ClearImageStatusText()
        {
            StartUpImageStatusText.text = "";
        }

        /// <summary>
        /// Lets the user pick an image and previews it at the preview's on-screen size. The
        /// conversion uses _deviceResponseData, so OnCheckUpdateImageSupported should have run
        /// first.
        /// </summary>
        public async void OnImageBrowserClicked()
        {
            var result = await SWCFileBrowser.OpenFilePanelAsync(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), I2.Loc.ScriptLocalization.file.open_file);

            if (result.IsCanceled)
            {
                Debug.Log("[Open File] Canceled");
            }
            else
            {
                StartUpImageFileDescription.text = string.Format(I2.Loc.ScriptLocalization.dc_bt.f_selected_image_0 ,  result.Path);
                RectTransform rt = StartUpImagePreview.GetComponent<RectTransform>();
                // The rect size is truncated to whole pixels. Point scaling resizes to that size,
                // and the sprite pivot is centred.
                int width = (int)rt.rect.width;
                int height = (int)rt.rect.height;
                Texture2D texture = TextureScale.Point(DiveComputerImageProcessor.GetUpdateImageForFile(result.Path, _deviceResponseData), width, height);
                StartUpImagePreview.sprite = Sprite.Create(texture, new Rect(Vector2.zero, new Vector2(width, height)), new Vector2(0.5f, 0.5f));

                Debug.Log("[Open File] Selected file: " + result.Path);
            }
        }

        /// <summary>
        /// Turns raw manifest records into DTOs for the checkbox dialog. An empty array hides the
        /// loading dialog and returns an empty list. Each record gets a file name built from the
        /// current computer's serial, description, dive number and start time. This name is also
        /// written back into the input record's FileLocation.
        /// </summary>
        List<ManifestRecordDto> ManifestToManifestDto(ManifestRecord[] manifestRecords)
        {
            if (manifestRecords.Length == 0)
            {
                HideLoadingDialog();
                Debug.Log("manifestRecords array was empty in OnManifestDownloadComplete in ImportDesktopWindowUI");
                return new List<ManifestRecordDto>();
            }
                      
            var currentDiveList = new List<ManifestRecordDto>();
            var currentDcSerialNumber = CommandManager.CommandManager.CurrentDiveComputer.SerialNumber;
            var currentDcMfgName = CommandManager.CommandManager.CurrentDiveComputer.Description;
            for (var index = 0; index < manifestRecords.Length; index++)
            {

                var fileName = DiveLogFileNameUtils.GetDiveLogFileName(currentDcSerialNumber, currentDcMfgName, Convert.ToInt32(manifestRecords[index].DiveNumber), ((long)manifestRecords[index].StartTime).FromUnixTime());
                manifestRecords[index].FileLocation = fileName;
                // The serial number is parsed as hexadecimal, so a serial of 1A2B gives device id
                // 6699. A serial that is not valid hex makes Convert.ToUInt32 throw.
                uint deviceId = System.Convert.ToUInt32(currentDcSerialNumber, 16);
                var fileList = _getDiveLogs(deviceId);
                // Marks the record as previously downloaded when it matches an entry in the logs
                // the getter returned for this device.
                bool diveIsInCloud = DiveManifestDownloadUtil.IsDiveLogRecordInList(manifestRecords[index], fileList);

                var manifestRecordDto =  new ManifestRecordDto
                {
                    ManifestRecord = manifestRecords[index],
                    DownloadedPreviously = diveIsInCloud,
                    DialogBoxName = GetManifestCheckboxDisplayString(manifestRecords[index]),
                    FileName = manifestRecords[index].FileLocation
                };
                currentDiveList.Add(manifestRecordDto);                              
            }
            return currentDiveList;
        }

        /// <summary>
        /// Builds the DTO list and writes the raw manifest to the active user's folder for the
        /// connected model and serial. It then hides the loading dialog and shows the checkbox
        /// list. The cancel action does nothing, and ShowDownloadedDives is passed as the extra
        /// toggle action.
        /// </summary>
        public void DisplayManifest(ManifestRecord[] manifestRecords)
        {
            List<ManifestRecordDto> currentDiveList = ManifestToManifestDto(manifestRecords);
            manifestCheckboxList = new ManifestCheckboxListVo { ManifestRecordDtos = currentDiveList };

            var activeDiveComputer = CommandManager.CommandManager.CurrentDiveComputer;
            // By this point the records already carry FileLocation values set by the conversion
            // above.
            ManifestSaver.WriteManifestFileToActiveUserFolder(activeDiveComputer.GetModelNameFromDiveCANDeviceVO(), activeDiveComputer.SerialNumber, manifestRecords);

            manifestCheckboxList = new ManifestCheckboxListVo { ManifestRecordDtos = ManifestToManifestDto(manifestRecords) };
            string[] strings = manifestCheckboxList.GetCheckboxListStrings();
            HideLoadingDialog();

            // An empty label list means there is nothing to offer, so the no-new-dives alert is
            // shown instead of a checkbox dialog.
            if (strings.Length < 1)
            {
                DialogManager.ShowAlert(I2.Loc.ScriptLocalization.dc_bt.display_manifest_no_new_dives, I2.Loc.ScriptLocalization.dc_bt.download_dives);
                return;
            }

            DiveDialogCheckboxList = DialogManager.ShowCheckboxList(strings, OnDivesSelectedButtonClick, I2.Loc.ScriptLocalization.common.ok,
                I2.Loc.ScriptLocalization.dive_list.dives, MaterialIconHelper.GetIcon(MaterialIconEnum.PLAYLIST_ADD),
                () => { return; }, I2.Loc.ScriptLocalization.common.cancel, ShowDownloadedDives);
        }

        /// <summary>
        /// The diagnostics variant lists every record, including existing dives. It has no
        /// empty-list check.
        /// </summary>
        public void DisplayDiagnosticsManifest(ManifestRecord[] manifestRecords)
        {
            manifestCheckboxList =
                new ManifestCheckboxListVo { ManifestRecordDtos = ManifestToManifestDto(manifestRecords) };
            HideLoadingDialog();
            DiveDialogCheckboxList = DialogManager.ShowCheckboxList(manifestCheckboxList.GetCheckboxListStringsWithExistingDives(), OnDivesSelectedButtonClick,
                I2.Loc.ScriptLocalization.common.ok, I2.Loc.ScriptLocalization.dive_list.dives,
                MaterialIconHelper.GetIcon(MaterialIconEnum.PLAYLIST_ADD), () => { return; },
                I2.Loc.ScriptLocalization.common.cancel, ShowDownloadedDives);
        }

        /// <summary>
        /// Builds a label from the dive-number caption, the dive number, the start date in
        /// TO_STRING_FORMAT, the maximum depth and the duration in brackets. Depth is converted
        /// from the record's own unit system to the user's length unit setting.
        /// </summary>
        public string GetManifestCheckboxDisplayString(ManifestRecord manifestRecord)
        {
            uint diveNumber = manifestRecord.DiveNumber;
            string diveDate = ((long)manifestRecord.StartTime).FromUnixTime().ToString(TO_STRING_FORMAT);

            var depth = UnitFormatter.FormatDepth((float)manifestRecord.MaxDepth, manifestRecord.UnitSystem,
                (int)Settings.LengthUnit);

            return
                string.Format("{0} {1} {2} {3} ({4})",
                I2.Loc.ScriptLocalization.dive_details.dive_number, diveNumber, diveDate, depth, UnitFormatter.FriendlyTimeFromSeconds((int)manifestRecord.DiveTimeInSeconds));
        }

        
        /// <summary>
        /// Maps checkbox flags back to records. The transfer state decides which record list the
        /// flags line up with. For example, records A, B, C with flags true, false, true select A
        /// and C. The batch total becomes 2 and the dialog opens at 1/2.
        /// </summary>
        public void OnDivesSelectedButtonClick(bool[] selectedDives)
        {
            ManifestRecord[] fullManifestRecords;
            if (_transferstatemachine.State== ConnectorTransferState.DiagnosticLogTransfer)
            {
                fullManifestRecords = manifestCheckboxList.GetCheckboxListManifestRecordsWithExistingDives();
            }
            else
            {
                fullManifestRecords = manifestCheckboxList.GetCheckboxListManifestRecords();
            }

            
            var selectedManifestRecords =
                fullManifestRecords.Where((t, i) => selectedDives[i])
                    .ToList();
            _currentDownloadingItem = STARTING_DOWNLOADING_ITEM_COUNT;
            _totalDownloadingItems = selectedManifestRecords.Count;
            ShowLoadingDialog(_totalDownloadingItems);
            CommandManager.CommandManager.instance.DownloadAllDiveLogs(selectedManifestRecords.ToArray());
        }

        /// <summary>
        /// Swaps the open checkbox list between new dives only and all dives, including existing
        /// ones. The flag flips on each call.
        /// </summary>
        public void ShowDownloadedDives()
        {
            displayDownloadedDives = !displayDownloadedDives;
            if (displayDownloadedDives)
            {
                DiveDialogCheckboxList.RepopulateList(manifestCheckboxList.GetCheckboxListStringsWithExistingDives());
            }
            else
            {
                DiveDialogCheckboxList.RepopulateList(manifestCheckboxList.GetCheckboxListStrings());
            }
        }

        /// <summary>
        /// Shows the manifest retrieval modal at zero before anything else. For a BTLE device, the
        /// first entry in the connector's device list is asked about speed boost and the flow
        /// continues in the completion handler. Removing before adding keeps a single handler.
        /// </summary>
        public void OnUpdateFirmwareButtonClick()
        {
            Debug.Log(" OnUpdateFirmwareButtonClick");
            _firmwareManifestDownloadDialogueUi.FirmwareUpdateManifestRetrieval.ShowModal();
            _firmwareManifestDownloadDialogueUi.FirmwareUpdateManifestRetrieval.progressIndicator.SetProgress(0, false);

            if (!firmwareManager)
            {
                Debug.LogError("FirmwareManager needs to be linked in ImportDesktopWindowUI.cs -- Canceling operation");
                return;
            }

            // Assumes the device list has at least one entry, and casts it to DiveComputer.
            if ( ((DiveComputer)(_diveComputerConnector.DeviceList[0])).BluetoothProtocol =="BTLE")
            {
                _diveComputerConnector.CommandComplete -= StartFirmwareFlowOnCommandComplete;
                _diveComputerConnector.CommandComplete += StartFirmwareFlowOnCommandComplete;
                CommandManager.CommandManager.instance.CheckIfSpeedBoostIsSupported();
            }
            else
            {
                StartUpdateFirmwareFlow();
            }

            
        }

        /// <summary>
        /// Follows the same BTLE speed-boost check as OnUpdateFirmwareButtonClick, then continues
        /// with the custom file flow.
        /// </summary>
        public void UploadCustomFirmware()
        {
            if (((DiveComputer)(_diveComputerConnector.DeviceList[0])).BluetoothProtocol == "BTLE")
            {
                _diveComputerConnector.CommandComplete -= StartCustomFirmwareFlowOnCommandComplete;
                _diveComputerConnector.CommandComplete += StartCustomFirmwareFlowOnCommandComplete;
                CommandManager.CommandManager.instance.CheckIfSpeedBoostIsSupported();
            }
            else
            {
                StartCustomFirmwareFlow();
            }
        }

        /// <summary>
        /// One-shot continuation after the speed-boost check. It unsubscribes itself before
        /// starting the custom flow.
        /// </summary>
        public void StartCustomFirmwareFlowOnCommandComplete(object sender, CommandCompleteEventArgs args)
        {
            _diveComputerConnector.CommandComplete -= StartCustomFirmwareFlowOnCommandComplete;
            StartCustomFirmwareFlow();

        }

        /// <summary>
        /// Opens a file browser. A null or empty path counts as cancelled. Otherwise it shows a
        /// warning filled with the computer's name, firmware language map and the part of its
        /// software version before the first space. Proceeding starts DownloadFirmware and shows a
        /// progress dialog whose cancel action disconnects.
        /// </summary>
        void StartCustomFirmwareFlow()
        {
            FirmwareHelper.BrowseForFirmwareFile(filePath =>
            {
                if (string.IsNullOrEmpty(filePath))
                {
                    Debug.Log("[Open File] Canceled");
                    return;
                }

                var currentDiveComputer = CommandManager.CommandManager.CurrentDiveComputer;

                DialogManager.ShowAlert(string.Format(I2.Loc.ScriptLocalization.dc_bt.custom_fw_click_warning, currentDiveComputer.FriendlyNameOrModelName(), currentDiveComputer.GetFirmwareLangMap(), currentDiveComputer.SoftwareVersion.Split(' ')[0]),
                    () =>
                    {
                        CommandManager.CommandManager.instance.DownloadFirmware(filePath);                        
                        dialog = DialogManager.ShowProgressLinear(I2.Loc.ScriptLocalization.common.transfer_in_progress_string,
                            I2.Loc.ScriptLocalization.common.loading,
                            MaterialIconHelper.GetIcon(MaterialIconEnum.HOURGLASS_EMPTY), false,
                            OnDisconnectButtonClick);
                    },
                    I2.Loc.ScriptLocalization.common.proceed, I2.Loc.ScriptLocalization.dc_bt.firmware_update,
                    null,
                    null, I2.Loc.ScriptLocalization.common.cancel);
            });
        }

        /// <summary>
        /// One-shot continuation after the speed-boost check for the manifest-based firmware flow.
        /// </summary>
        public void StartFirmwareFlowOnCommandComplete(object sender, CommandCompleteEventArgs args)
        {
            _diveComputerConnector.CommandComplete -= StartFirmwareFlowOnCommandComplete;
            StartUpdateFirmwareFlow();
        }

        /// <summary>
        /// Fetches the firmware list and steps the retrieval modal through 0.25, 0.5 and 1.0,
        /// pausing about a second at each later step, before hiding it. It then lists firmware for
        /// the current computer, stopping with an alert if the internet is off or the list is
        /// empty, and offers a radio list of language and version choices.
        /// </summary>
        void StartUpdateFirmwareFlow()
        {
            _firmwareManifestDownloadDialogueUi.FirmwareUpdateManifestRetrieval.progressIndicator.SetProgress(0.25f, true);

            firmwareManager.BeginRefreshFirmwareList(async (response) =>
            {
                _firmwareManifestDownloadDialogueUi.FirmwareUpdateManifestRetrieval.progressIndicator.SetProgress(0.50f, true);
                await new WaitForSeconds(1);
                _firmwareManifestDownloadDialogueUi.FirmwareUpdateManifestRetrieval.progressIndicator.SetProgress(1.0f, true);
                await new WaitForSeconds(1);
                _firmwareManifestDownloadDialogueUi.FirmwareUpdateManifestRetrieval.Hide();

                // Show the dialogue to choose language
                DiveComputer currentDiveComputer = CommandManager.CommandManager.CurrentDiveComputer;

                // Make the list of idevices availiable firmwareupdates 
                var firmwareInformationList =
                    FirmwareManager.GetFirmwareListForDiveComputer(response.FirmwareManifest, currentDiveComputer).ToList();
                // Each label is a translated language name plus the version in brackets. The key
                // is LOCALIZATION_CATEGORY plus the lower-cased language with spaces turned into
                // underscores, so a language of English US looks up settings/english_us.
                var languageOptionEnumerable = firmwareInformationList.Select(firmwareInformation => LocalizationManager.GetTranslation(LOCALIZATION_CATEGORY + firmwareInformation.Language.ToLower().Replace(" ", "_"),true,0,true,false) + " (" + (firmwareInformation.Version).ToString() +")");
                var languageOptionArray = languageOptionEnumerable.ToArray();

                if (!InternetVerifier.IsInternetOn())
                {
                    DialogManager.ShowAlert(I2.Loc.ScriptLocalization.profile.internet_not_on_string,
                        I2.Loc.ScriptLocalization.common.error, MaterialIconHelper.GetIcon(MaterialIconEnum.ERROR));

                    return;
                }
                else if (firmwareInformationList.Count == 0)
                {
                    DialogManager.ShowAlert(I2.Loc.ScriptLocalization.dc_bt.no_firmware_update_available,
                        I2.Loc.ScriptLocalization.dc_bt.no_firmware_title_string, MaterialIconHelper.GetIcon(MaterialIconEnum.INFO));
                    return;
                }

                DialogManager.ShowRadioList(languageOptionArray.ToArray(), (selectedIndex) =>
                {
                    string currentDCname = currentDiveComputer.FriendlyNameOrModelName();
                    string currentDCLanguage = currentDiveComputer.GetFirmwareLangMap();
                    string currentDCSoftwareVersion =
                        currentDiveComputer.SoftwareVersion.Split(' ')[0];
                    string selectedLanguageString = languageOptionArray.ElementAt(selectedIndex);
                    
                    // The version is formatted as upper-case hex so it can be compared with the
                    // device's software version text. For example, 419 becomes 1A3.
                    var selectedVersion = firmwareInformationList[selectedIndex].Version.ToString("X").ToUpperInvariant();
                    var selectedLanguage = firmwareInformationList[selectedIndex].Language;
                    // Progress to firmware download

                    Action areYouSureUpdateAction = () =>
                    {
                        // Downloads into the firmware folder under the user's data path. The
                        // success callback is empty. The failure callback hides the progress
                        // dialog, shows an alert chosen by error code, and resets to the
                        // selected-device view.
                        firmwareManager.BeginFirmwareUpdate(firmwareInformationList[selectedIndex],
                            AccountManager.Instance.GetCurrentDataPath() + "/firmware",
                            result => { },
                            result =>
                            {
                                dialog.Hide();

                                if (result.ErrorCode == InstallFirmwareResult.ErrorCodes.UNABLE_TO_RETRIEVE_FIRMWARE_LIST)
                                {
                                    DialogManager.ShowAlert(I2.Loc.ScriptLocalization.dc_bt.could_not_fetch_updates,
                                                       I2.Loc.ScriptLocalization.dc_bt.firmware_error_title_string, MaterialIconHelper.GetIcon(MaterialIconEnum.INFO));
                                }
                                else
                                {
                                    DialogManager.ShowAlert(I2.Loc.ScriptLocalization.dc_bt.firmware_update_could_not_be_downloaded,
                                        I2.Loc.ScriptLocalization.dc_bt.firmware_error_title_string, MaterialIconHelper.GetIcon(MaterialIconEnum.INFO));
                                }
                                HidePanelsOnDisconnect();
                            });

                        dialog = DialogManager.ShowProgressLinear(I2.Loc.ScriptLocalization.common.transfer_in_progress_string,
                            I2.Loc.ScriptLocalization.common.loading,
                            MaterialIconHelper.GetIcon(MaterialIconEnum.HOURGLASS_EMPTY), false,
                            OnDisconnectButtonClick);
                    };

                    // When the chosen version and language equal what the device already runs, a
                    // different alert is shown. Its default button cancels, and proceeding is the
                    // secondary action.
                    if (selectedVersion.Equals(currentDCSoftwareVersion) && selectedLanguage.Equals(currentDCLanguage))
                    {
                        DialogManager.ShowAlert(
                            string.Format(I2.Loc.ScriptLocalization.dc_bt.f_latest_already_clear_tissues_0_1_2, currentDCname,currentDCLanguage,currentDCSoftwareVersion),
                            null, I2.Loc.ScriptLocalization.common.cancel, I2.Loc.ScriptLocalization.dc_bt.firmware_detection, null, areYouSureUpdateAction, I2.Loc.ScriptLocalization.common.proceed);
                    }
                    else
                    {
                        DialogManager.ShowAlert(string.Format(I2.Loc.ScriptLocalization.dc_bt.f_on_update_firmware_button_click_0_1_2_3, currentDCname, currentDCLanguage, currentDCSoftwareVersion, selectedLanguageString),
                            areYouSureUpdateAction, I2.Loc.ScriptLocalization.common.proceed, I2.Loc.ScriptLocalization.dc_bt.firmware_detection, null, null, I2.Loc.ScriptLocalization.common.cancel);
                    }
                }, I2.Loc.ScriptLocalization.common.ok, I2.Loc.ScriptLocalization.settings.select_language_string,
                    MaterialIconHelper.GetIcon(MaterialIconEnum.UPDATE), null, I2.Loc.ScriptLocalization.common.cancel);
            }, (response) =>
            {

                // Handles a failed list refresh: a missing internet connection gets its own
                // message, and every other error gets the generic could-not-fetch message.
                if (response.ErrorCode == RefreshFirmwareResponse.ErrorCodes.NO_INTERNET)
                {
                    DialogManager.ShowAlert(I2.Loc.ScriptLocalization.profile.internet_not_on_string,
                        I2.Loc.ScriptLocalization.common.error, MaterialIconHelper.GetIcon(MaterialIconEnum.ERROR));
                }
                else
                {
                    DialogManager.ShowAlert(I2.Loc.ScriptLocalization.dc_bt.could_not_fetch_updates, I2.Loc.ScriptLocalization.common.error,
                    MaterialIconHelper.GetIcon(MaterialIconEnum.ERROR));
                }
            });
        }


        /// <summary>
        /// Reads the device clock from the text after the closing bracket, with dashes and spaces
        /// removed, parsed as hex seconds. For example, 0A-FF gives 2815. An empty response ends
        /// the check without syncing.
        /// </summary>
        public void OnGetComputerTimeResponse(object sender, CommandCompleteEventArgs args)
        {
            _diveComputerConnector.CommandComplete -= OnGetComputerTimeResponse;
            if (string.IsNullOrEmpty(args.Response))
            {
                return;
            }
            long timestamp = long.Parse(DcMessageParser.RemoveAllDashesAndBlankSpace(DcMessageParser.ReturnStringAfterChar(args.Response, ']')), System.Globalization.NumberStyles.HexNumber);
            uint timestamp2 = DateTimeExtensions.ToLocalUnixTimeStamp(System.DateTime.Now);
            long difference = System.Math.Abs((timestamp - timestamp2));

            // Only a gap of more than 300 seconds triggers a sync. A device reading 1000 against a
            // local 1400 differs by 400, so the PC time is sent.
            if (difference > 300)
            {
                CommandManager.CommandManager.instance.SendSystemTimestampToWdbi(DateTime.Now);
            }
        }

        /// <summary>
        /// Shows a loading dialog and then starts the image download. OnStartupImageComplete closes
        /// the dialog through HidePanelsOnDisconnect.
        /// </summary>
        public void OnUpdateImageButtonClick()
        {
            _diveComputerConnector.CommandComplete += OnStartupImageComplete;
            ShowLoadingDialog();
            CommandManager.CommandManager.instance.DownloadImage();            
        }

        /// <summary>
        /// Shares the completion handler with the image upload, but shows no loading dialog. The
        /// hide path's null-and-active check covers that case.
        /// </summary>
        public void RevertToDefaultImage()
        {
            _diveComputerConnector.CommandComplete += OnStartupImageComplete;
            CommandManager.CommandManager.instance.RevertToDefaultImage();
        }

        /// <summary>
        /// Completion is handled once by OnEnableAIComplete, which unsubscribes itself.
        /// </summary>
        public void OnEnableAIButtonClick()
        {
            _diveComputerConnector.CommandComplete += OnEnableAIComplete;
            CommandManager.CommandManager.instance.EnableAi();
        }

        /// <summary>
        /// On success, hides the enable button and disconnects. On failure, shows an error alert
        /// that includes a support contact.
        /// </summary>
        public void OnEnableAIComplete(object sender, CommandCompleteEventArgs args)
        {
            _diveComputerConnector.CommandComplete -= OnEnableAIComplete;
            if (args.Succeeded)
            {
                DialogManager.ShowAlert(I2.Loc.ScriptLocalization.dc_bt.ai_enabled_successfully, I2.Loc.ScriptLocalization.common.success);
                EnableAiButton.SetActive(false);
                OnDisconnectButtonClick();
            }
            else
            {
                DialogManager.ShowAlert(string.Format(I2.Loc.ScriptLocalization.dc_bt.f_ai_could_not_be_enabled_alert_0 , "info@divesupport.example"), I2.Loc.ScriptLocalization.common.error);
            }
            
        }

        /// <summary>
        /// Writes the result into the image status text, then returns to the selected-device view,
        /// which also closes the loading dialog.
        /// </summary>
        public void OnStartupImageComplete(object sender, CommandCompleteEventArgs args)
        {
            _diveComputerConnector.CommandComplete -= OnStartupImageComplete;
            StartUpImageStatusText.text = args.Succeeded ? I2.Loc.ScriptLocalization.dc_bt.restart_dc_to_see_changes : I2.Loc.ScriptLocalization.common.update_failed;
            HidePanelsOnDisconnect();
        }

        


        /// <summary>
        /// Shows each optional button only when the connected computer reports the matching
        /// capability. The diagnostics button depends on selective dive-log support.
        /// </summary>
        public void SetSupportedButtons(DiveComputer diveComputer)
        {
            UpdateStartupImageButton.SetActive(diveComputer.IsUpdateStartupImageSupported());
            UpdateStartupTextButton.SetActive(diveComputer.IsUpdateStartupTextSupported());
            DownloadDiagnosticsButton.SetActive(diveComputer.IsSelectiveDiveLogSupported());
            EnableAiButton.SetActive(diveComputer.AINeedsToBeEnabled);
            UpdateTimeButton.SetActive(diveComputer.IsAutoUpdateTimeSupported());
        }

        
        /// <summary>
        /// Full scan teardown. It unlocks the tabs, disconnects, stops scanning, kills the
        /// connector processes, hides the panels and brings back the last active one. It then
        /// cancels the connect timer and clears the message feed.
        /// </summary>
        public void OnStopScanButtonClick()
        {
            EnableDiveComputerTabList();
            _diveComputerConnector.Disconnect();
            PCConnector.instance.StopScan();
            PCConnector.instance.KillAllProcess();
            DisablePanels();
            LastActivePanel.SetActive(true);

            if(_connectTimerCoroutine != null)
            {
                StopCoroutine(_connectTimerCoroutine);
                _connectTimerCoroutine = null;
            }
            SetConnectorText("");
        }


        /// <summary>
        /// Resets the UI before asking the command manager to disconnect. Progress dialogs use this
        /// as their cancel action.
        /// </summary>
        public void OnDisconnectButtonClick()
        {
            HidePanelsOnDisconnect();
            CommandManager.CommandManager.instance.Disconnect();
        }

        /// <summary>
        /// Hides every panel and the loading dialog, then shows the selected-device view for the
        /// current dive computer and unlocks the tabs. It needs CurrentDiveComputer to be non-null,
        /// since OnDiveComputerSelected reads its model name.
        /// </summary>
        public void HidePanelsOnDisconnect()
        {
            HideLoadingDialog();
            InitalizeScanPanel.SetActive(false);
            SetScanningPanel(false);
            ConnectedPanel.SetActive(false);
            StartupTextWindow.SetActive(false);
            StartUpImageWindow.SetActive(false);
            AdvancedOptionsPanel.SetActive(false);
            OnDiveComputerSelected(CommandManager.CommandManager.CurrentDiveComputer);
            EnableDiveComputerTabList();
        }

        /// <summary>
        /// Full opacity and input enabled for the device tab list.
        /// </summary>
        void EnableDiveComputerTabList()
        {
            TabCanvasGroup.interactable = true;
            TabCanvasGroup.alpha = 1.0f;
        }

        /// <summary>
        /// Dims the tab list to 0.8 opacity and blocks input.
        /// </summary>
        void DisableDiveComputerTabList()
        {
            TabCanvasGroup.interactable = false;
            TabCanvasGroup.alpha = 0.8f;
        }
        /// <summary>
        /// Destroys the checkbox dialog if one was created.
        /// </summary>
        public void UnitTestCleanup()
        {

            if(DiveDialogCheckboxList != null)
                Destroy(DiveDialogCheckboxList.gameObject);


        }

        /// <summary>
        /// Strips the bracketed prefix, dashes and spaces from the reply and converts the remaining
        /// text with DcMessageParser.StringToByteArray. It then swaps the connected panel for the
        /// startup image window whatever the reply contained.
        /// </summary>
        public void OnImageSupportedResponse(object sender, CommandCompleteEventArgs args)
        {
            _diveComputerConnector.CommandComplete -= OnImageSupportedResponse;
            string resonseData =
                DcMessageParser.RemoveAllDashesAndBlankSpace(DcMessageParser.ReturnStringAfterChar(args.Response, ']'));
            _deviceResponseData =
                DcMessageParser.StringToByteArray(resonseData);

            ConnectedPanel.SetActive(false);
            StartUpImageWindow.SetActive(true);
        }

        //Just hides the window.
        public void OnFirmwareTransferComplete()
        {
            // Subscribed to the command manager's OnFirmwareUpdated. Resetting to the
            // selected-device view also closes the progress dialog held in the dialog field.
            HidePanelsOnDisconnect();
        }

        #region Interface Implementation
        /// <summary>
        /// Activates the frame before AwakeInit, so the first open also does the one-time event
        /// wiring.
        /// </summary>
        public void Open()
        {
            _frame.SetActive(true);

            Debug.Log("Opening import deskotop window ui");
            AwakeInit();
        }

        /// <summary>
        /// Only hides the frame. Connections and subscriptions stay in place.
        /// </summary>
        public void Close()
        {
            _frame.SetActive(false);
        }

        /// <summary>
        /// Reads the frame's own active flag, not its state in the hierarchy.
        /// </summary>
        public bool IsOpen()
        {
            return _frame.activeSelf;
        }

        /// <summary>
        /// Disconnects and then runs the stop-scan teardown. The second step restores
        /// LastActivePanel after the first has reset to the selected-device view.
        /// </summary>
        public void Dispose()
        {
            OnDisconnectButtonClick();
            OnStopScanButtonClick();
        }

        #endregion Interface Implementation


    }
}
