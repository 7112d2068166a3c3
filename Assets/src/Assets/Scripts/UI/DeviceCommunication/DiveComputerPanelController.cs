/*
 * Drives the detail panel for one stored dive computer: it binds the view's button callbacks once
 * in Initialize, shows a device through DisplayDiveComputer, and sends commands through the
 * connected device's Communicator. Connecting goes through BluetoothConnectionHelper. A success
 * stores the device and runs the post-connect setup. Some Bluetooth LE failures retry through the
 * list of discovered devices. Dive download pages the device manifest into a per-device cache
 * saved to disk, marks records already in the local cache, then downloads the chosen records in
 * the device's log format and imports them. Firmware updates fetch or read the image bytes and
 * send them. Nearly every handler reads _computerModel without a null check, so Initialize and
 * then DisplayDiveComputer must run before the view can call back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Assets.Scripts.Communication;
using Assets.Scripts.Communication.Cloud.Users;
using Assets.Scripts.Communication.DeviceCommunication.Application;
using Assets.Scripts.Communication.DeviceCommunication.Application.DiveCAN.UP;
using Assets.Scripts.Communication.DeviceCommunication.Application.DiveCAN.UP.MessageType;
using Assets.Scripts.Communication.DeviceCommunication.Application.DiveCAN.UDS;
using Assets.Scripts.Communication.DeviceCommunication.Application.Other;
using Assets.Scripts.Communication.DeviceCommunication.Connection;
using Assets.Scripts.Communication.DeviceCommunication.Discovery;
using Assets.Scripts.Communication.DeviceCommunication.Helpers;
using Assets.Scripts.Communication.Firmware;
using Assets.Scripts.Communication.NetworkConnection;
using Assets.Scripts.Communication.Tasks;
using Assets.Scripts.Communication.Uploads;
using Assets.Scripts.DataModels;
using Assets.Scripts.DataModels.Extensions;
using Assets.Scripts.DataModels.Helps;
using Assets.Scripts.DataModels.Variable_Classes;
using Assets.Scripts.DiveLog.DataModel;
using Assets.Scripts.FileFormats.DataModels;
using Assets.Scripts.FileFormats.Import.DiveLogParser;
using Assets.Scripts.FileFormats.Import.DiveLogParser.Utility;
using Assets.Scripts.LogFileSaveLoad;
using Assets.Scripts.Persistence.LocalCache;
using Assets.Scripts.Persistence.LocalCache.LogData;
using Assets.Scripts.Persistence.LocalCache.Schema;
using Assets.Scripts.Profile;
using Assets.Scripts.Profile.Mobile;
using Assets.Scripts.UI.Helpers;
using Assets.QuabeRix.Modules.Analytics.AppBehaviour;
using Assets.QuabeRix.Modules.Bluetooth;
using Assets.QuabeRix.Modules.DiveComputerPanels;
using Assets.QuabeRix.Modules.DiveComputerPanels.DiveComputersView.Scripts;
using Assets.QuabeRix.Modules.DiveComputerWindow.Scripts;
using I2.Loc;
using MaterialUI;
using Plugins.QuabeRix.Modules.TordefenNativeWrapper.Scripts.Others;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Scripts.UI.DeviceCommunication
{
    /// <summary>
    /// Holds no state of its own beyond the injected services and the displayed model, so one
    /// instance serves whichever dive computer DisplayDiveComputer last received.
    /// </summary>
    public class DiveComputerPanelController
    {
        //The ModalContainer used for popping up windows for BT menu stuff
        private ModalContainer _bluetoothModalContainer;

        /// <summary>
        /// View that receives all results, loading dialogs and connection-state changes; Initialize
        /// hands it every callback below.
        /// </summary>
        private DiveComputerPanelView _connectedPanelView;

        /// <summary>
        /// Local dive store used to check which manifest records were already imported and to
        /// import and reload new dives.
        /// </summary>
        private ILocalCache _localCache;

        // Model used in bl
        private StoredDiveComputerController _storedDiveComputerController;
        /// <summary>
        /// Connects and disconnects devices; its onDisconnected event is wired in Initialize for
        /// every device it reports, not just the displayed one.
        /// </summary>
        private BluetoothConnectionHelper _bluetoothConnectionHelper;

        /// <summary>
        /// Source of discovered devices, used for the fallback connect, background scanning on
        /// mobile, availability alerts, and dropping a device after it disconnects.
        /// </summary>
        private BluetoothPersistentDeviceDiscover _bluetoothPersistentDeviceDiscover;
        /// <summary>
        /// Fallback connector built in Initialize around the injected IDeviceConnector, used only
        /// from ConnectByDiscoveredDeviceList.
        /// </summary>
        private DiveComputerConnectByList _diveComputerConnectorByList;
        /// <summary>
        /// Factory rather than an instance: the CustomDiveComputerService property invokes it on
        /// every access, so each use gets whatever service it returns at that moment.
        /// </summary>
        private Func<CustomDiveComputerService> _getCustomDiveComputerServiceFunction;
        /// <summary>
        /// Firmware catalogue used for language options, installable versions and the product page
        /// link; its XML data is fetched asynchronously, so early reads can come back unsuccessful.
        /// </summary>
        private FirmwareCache _firmwareCache;

        /// <summary>
        /// Invoked by Close after the view has been closed, so RemoveDiveComputerClicked also
        /// triggers it.
        /// </summary>
        public Action onPanelClosed;

        /// <summary>
        /// Static, so every subscriber hears it whichever controller instance raises it; it is
        /// raised only from OnWaypointButtonClicked.
        /// </summary>
        public static event Action OpenTheWaypointGroupMenuBecauseThisUICrapIsNestedSoFnDeepAndTheresNoBetterWayRightNow;

        /// <summary>
        /// Static events shared by all instances, raised with the displayed model at the end of the
        /// post-connect setup and after a disconnect has been handled.
        /// </summary>
        public static event Action<DiveComputerLogicModel> DiveComputerConnected;
        public static event Action<DiveComputerLogicModel> DiveComputerDisconnected;
        /// <summary>
        /// Raised after an unlock code is accepted, and after a connect when the device reports its
        /// unlocked-features value as 1.
        /// </summary>
        public static event Action DCAlbeviaModeUnlockedSuccessfully;

        /// <summary>
        /// Invoked with the raw connect result before the result is handled, whether it carries a
        /// connected device or not.
        /// </summary>
        public Action<ConnectToDiveComputerResult> ConnectResult;
        private CustomDiveComputerService CustomDiveComputerService => _getCustomDiveComputerServiceFunction.Invoke();

        /// <summary>
        /// The displayed device's model, replaced on each DisplayDiveComputer call. It also carries
        /// the connection, manifest cache, panel model and installable firmware list that the
        /// handlers share. Device commands assume its ConnectedDevice is non-null.
        /// </summary>
        private DiveComputerLogicModel _computerModel;

        //if you want to connect when already connected.
        public bool SupportMultiConnection;

        /// <summary>
        /// Receives the serial number as hex text, for example 0x1A2B becomes "1A2B", to filter the
        /// dive list.
        /// </summary>
        private Action<string> _openDiveListWithFilter;

        /// <summary>
        /// Must run once before any other member. The startup-text confirm handler is registered
        /// before _connectedPanelView is assigned, which works because that handler only reads the
        /// field when the button is pressed. Subscribing to the stored-computer and disconnect
        /// events here keeps the panel refreshed for the life of the object.
        /// </summary>
        public void Initialize(ILocalCache localCache,
            IDeviceConnector deviceConnector,
            Action<string> openDiveListWithFilter,
            DiveComputerPanelView connectedPanelView,
            BluetoothConnectionHelper bluetoothConnectionHelper,
            ModalContainer bluetoothModalContainer,
            BluetoothPersistentDeviceDiscover bluetoothPersistentDeviceDiscover,
            StoredDiveComputerController storedDiveComputerController,
            Func<CustomDiveComputerService> getCustomDiveComputerServiceFunction,
            FirmwareCache firmwareCache)
        {
            _bluetoothModalContainer = bluetoothModalContainer;
            InitializeStartupText();

            _connectedPanelView = connectedPanelView;
            _localCache = localCache;
            _getCustomDiveComputerServiceFunction = getCustomDiveComputerServiceFunction;

            _bluetoothConnectionHelper = bluetoothConnectionHelper;

            _openDiveListWithFilter = openDiveListWithFilter;
            _bluetoothPersistentDeviceDiscover = bluetoothPersistentDeviceDiscover;

            _firmwareCache = firmwareCache;

            _storedDiveComputerController = storedDiveComputerController;
            // Keeps the panel in step when the stored record changes, for example after
            // StoreDiveComputer saves a new connection.
            _storedDiveComputerController.onStoredDiveComputerUpdated += OnStoredDiveComputerEvent;

            _diveComputerConnectorByList = new DiveComputerConnectByList(deviceConnector);
            
            // The connection result is dropped; OnDiveComputerDisconnected compares device IDs
            // itself before clearing the connection.
            _bluetoothConnectionHelper.onDisconnected += (device, result) => OnDiveComputerDisconnected(device);

            // The order of these callbacks must match the parameter order of the view's
            // Initialize; OnUpdateFirmwareFileClicked is passed twice, for two different
            // parameters.
            _connectedPanelView.Initialize(
                OnDownloadDivesClicked,
                OnViewDivesClicked,
                Close,
                OnEnableAiClicked,
                OnWaypointButtonClicked,
                OnFirmwareUpdateSelectedAction,
                OnFirmwareLanguageSelectedAction,
                RemoveDiveComputerClicked,
                OnUpdateFirmwareClicked,
                OnUpdateFirmwareFileClicked,
                OnConnectClicked,
                OnDisconnectClicked,
                OpenStartupTextModal,
                StartupImageSelectedTexture2D,
                DiveComputerNameChange,
                RevertStartupImage,
                DisableAi,
                OnUpdateFirmwareFileClicked,
                OnDownloadDiveDiagnosticsClicked,
                DiveComputerUnlockCodeClicked,
                DisableAlbevia,
                ClearDiveLogManifestCache);
        }

        /// <summary>
        /// Rebuilds everything shown for a stored device. The custom record is resolved first
        /// because CreateComputerPanelModel reads its name, and the panel model must exist before
        /// UpdateModelLanguageOptons writes language options into it.
        /// </summary>
        public void DisplayDiveComputer(DiveComputerLogicModel computerModel)
        {
            LogManager.Trace("DCPC.DisplayDiveComputer " + computerModel.CachedLinkedDevice.DeviceName);

            _computerModel = computerModel;
            var cachedLinkedDevice = computerModel.CachedLinkedDevice;

            // Load all known dives for the given computer here so they are available in later sections of the node graph.
            LoadManifestRecordsToCache(_computerModel);

            // Looks the custom record up by serial number and creates and saves an empty one if
            // none exists, so the rest of the panel never sees a null CustomDiveComputer.
            if (_computerModel.CustomDiveComputer == null)
            {
                _computerModel.CustomDiveComputer =
                    CustomDiveComputerService.GetBySerialNumber(_computerModel.CachedLinkedDevice.SerialNumber);

                if (_computerModel.CustomDiveComputer == null)
                {
                    _computerModel.CustomDiveComputer = new CustomDiveComputerModel();
                    CustomDiveComputerService.AddOrUpdate(_computerModel.CachedLinkedDevice.SerialNumber,
                        _computerModel.CustomDiveComputer);
                }
            }

            // With no live connection, the status line shows the localized prompt to enable the
            // computer's Bluetooth, formatted with the device name.
            if(computerModel.ConnectedDevice == null)
                _connectedPanelView.CommandStatusTweeter.Tweet(
                    string.Format(ScriptLocalization.dc_bt.f_enable_dc_bluetooth_0, computerModel.CachedLinkedDevice.DeviceName), null, false, default);

            _computerModel.DiveComputerPanelModel = CreateComputerPanelModel(_computerModel);
            // Starts an async catalogue fetch whose callback refreshes the options again; the
            // synchronous call that follows fills them from whatever the cache already holds.
            UpdateFirmwareDataInformation(_computerModel, _firmwareCache);
            UpdateModelLanguageOptons(computerModel, _firmwareCache);

            _connectedPanelView.DisplayDiveComputer(_computerModel.DiveComputerPanelModel, _computerModel.CustomDiveComputer);
            _connectedPanelView.UpdateDeviceIsAvailableAlert(false, false, cachedLinkedDevice);
            // Clears any live firmware data left from an earlier device.
            _firmwareCache.UpdateLiveFirmwareData(null);
        }

        /// <summary>
        /// Replaces the in-memory manifest cache with the file saved for this device, found by the
        /// model name from the FWID and the hex serial number, so that RefreshManifestCache only
        /// has to fetch records newer than those on disk.
        /// </summary>
        private static void LoadManifestRecordsToCache(DiveComputerLogicModel computerModel)
        {
            var cachedDevice = computerModel.CachedLinkedDevice;

            var manifestRecordFile =
                ManifestSaver.ReadManifestFile(cachedDevice.FWID.GetModelNameFromFWID(), cachedDevice.SerialNumber.ToString("X2"));

            computerModel.ManifestCache.Clear();
            computerModel.ManifestCache.AddRange(manifestRecordFile);
        }

        /// <summary>
        /// The callback ignores failed fetches. On success it recomputes the options from the
        /// now-loaded catalogue and pushes them to the view, so a panel opened before the catalogue
        /// loaded still gets its languages.
        /// </summary>
        private void UpdateFirmwareDataInformation(DiveComputerLogicModel computerModel, FirmwareCache firmwareCache)
        {
            firmwareCache.FetchXmlData(fetchResponse =>
            {
                if (!fetchResponse.Success) return;

                UpdateModelLanguageOptons(computerModel, firmwareCache);
                _connectedPanelView.UpdateLanguageOptions(computerModel.DiveComputerPanelModel);
            });
        }

        /// <summary>
        /// Builds a fresh view model from the cached device record. Fields not set here keep their
        /// defaults; for example, StartupImageAvailable stays false while disconnected, and
        /// EnableAiAvailable starts false until the post-connect setup sets it.
        /// </summary>
        private DiveComputerPanelModel CreateComputerPanelModel(DiveComputerLogicModel computerModel)
        {
            var cachedLinkedDevice = computerModel.CachedLinkedDevice;

            var computerPanelModel = new DiveComputerPanelModel
            {
                DeviceId = cachedLinkedDevice.DeviceID,
                EnableAiAvailable = false,
                DiveComputerModelName = cachedLinkedDevice.DeviceName,
                DiveComputerCustomName = computerModel.CustomDiveComputer.CustomerComputerName,
                SerialNumber = cachedLinkedDevice.SerialNumber,
                LastSeen = cachedLinkedDevice.LastSeen,
                FWID = cachedLinkedDevice.FWID,
                ConnectionMode = ConnectionType.Stringify(cachedLinkedDevice.ConnectionType),
                FirmwareLanguage = cachedLinkedDevice.FirmwareLanguage,
                FirmwareVersion = cachedLinkedDevice.FirmwareVersion.ToString(),
                SupportUri = () => _firmwareCache.GetProductPageUrlForDevice(cachedLinkedDevice.DeviceName),
                FirmwareLanguageOptions = new List<string>(),
                IsConnected = computerModel.ConnectedDevice != null,
            };

            if (computerModel.ConnectedDevice != null)
            {
                computerPanelModel.StartupImageAvailable = computerModel.ConnectedDevice.Communicator.SupportsCommand("SendStartupImageAsync");
            }

            computerPanelModel.IsConnected = computerModel.ConnectedDevice != null;
            return computerPanelModel;
        }

        /// <summary>
        /// Fills both the installable firmware list and the panel's language options from the
        /// catalogue filter for this FWID. A device counts as OEM only when its firmware type is
        /// "DiveCAN" and its OEM value is non-zero. A failed filter response leaves both lists
        /// empty rather than null.
        /// </summary>
        private static void UpdateModelLanguageOptons(DiveComputerLogicModel computerModel, FirmwareCache cache)
        {
            var cachedDevice = computerModel.CachedLinkedDevice;
            var isOemDevice = cachedDevice.FirmwareType == "DiveCAN" && cachedDevice.OEM != 0;

            var optionsResponse = cache.GetFirmwareFilterResponseForDiveComputer(
                cachedDevice.FWID,
                isOemDevice);

            computerModel.InstallableFirmwareVersions = optionsResponse.Success ? optionsResponse.FirmwareInformationList : new List<FirmwareInformation>();

            var firmwareLanguageOptions = optionsResponse.Success ? optionsResponse.FirmwareInformationList.Select(option => option.Language).ToList() : new List<string>();
            computerModel.DiveComputerPanelModel.FirmwareLanguageOptions = firmwareLanguageOptions;
        }

        private void OnViewDivesClicked()
        {
            _openDiveListWithFilter(_computerModel.CachedLinkedDevice.SerialNumber.ToString("X2"));
        }

        public void Close()
        {
            _connectedPanelView.Close();
            onPanelClosed?.Invoke();
        }

        /// <summary>
        /// Removes the stored record by serial number, then closes the panel, which also fires
        /// onPanelClosed.
        /// </summary>
        private void RemoveDiveComputerClicked()
        {
            _storedDiveComputerController.RemoveDiveComputer(_computerModel.CachedLinkedDevice.SerialNumber);
            Close();
        }

        /// <summary>
        /// Converts the entered code to bytes with DcMessageParser.StringToByteArray, sends it,
        /// shows the result, and raises DCAlbeviaModeUnlockedSuccessfully only when the device
        /// reports success.
        /// </summary>
        private async void DiveComputerUnlockCodeClicked(string unlockCode)
        {
            var codeBytes = DcMessageParser.StringToByteArray(unlockCode);
            var result = await _computerModel.ConnectedDevice.Communicator.SendUnlockCodeToDiveComputerAsync(codeBytes);
            _connectedPanelView.DisplayResult(result);
            if (result.Success)
            {
                DCAlbeviaModeUnlockedSuccessfully?.Invoke();
            }
        }

        /// <summary>
        /// Sends a fixed byte sequence with the clear-unlock command and only shows the result; no
        /// event is raised either way.
        /// </summary>
        private async void DisableAlbevia()
        {
            var codeBytes = new byte[]{0, 0, 1, 249, 0, 0, 0, 0, 241, 33, 220, 235 };
            var result = await _computerModel.ConnectedDevice.Communicator.SendClearUnlockCodeToDiveComputerAsync(codeBytes);
            _connectedPanelView.DisplayResult(result);
        }

        /// <summary>
        /// Empties the in-memory cache and writes the empty list to the user's manifest file, so
        /// the next manifest refresh starts with no cached start time and takes every record the
        /// device returns.
        /// </summary>
        private void ClearDiveLogManifestCache()
        {
            _computerModel.ManifestCache.Clear();
            var computerLogicModel = _computerModel;
            ManifestSaver.WriteManifestFileToActiveUserFolder(
                computerLogicModel.CachedLinkedDevice.DeviceName,
                computerLogicModel.CachedLinkedDevice.SerialNumber.ToString("X2"),
                computerLogicModel.ManifestCache.ToArray()
            );
        }

        /// <summary>
        /// Runs for every stored-device update, even before any device is shown, hence the early
        /// return.
        /// </summary>
        private void OnStoredDiveComputerEvent(CachedLinkedDevice cachedLinkedDevice)
        {
            if (_computerModel == null) return;

            _computerModel.CachedLinkedDevice = cachedLinkedDevice;

            // The language list passed to the view comes from InstallableFirmwareVersions as it
            // was before UpdateModelLanguageOptons refreshes it below.
            var languageName = _computerModel.CachedLinkedDevice.FirmwareLanguage;

            var languageValues = _computerModel.InstallableFirmwareVersions.Select(option => option.Language).ToList();

            _connectedPanelView.UpdateLanguage(languageName, languageValues);
            Debug.Log("Creating Panel Model from OnStoredDCEvent");
            // Rebuilding the panel model discards the previous one, including any
            // EnableAiAvailable value set by the post-connect setup.
            _computerModel.DiveComputerPanelModel = CreateComputerPanelModel(_computerModel);
            UpdateModelLanguageOptons(_computerModel, _firmwareCache);
            _connectedPanelView.DisplayDiveComputer(_computerModel.DiveComputerPanelModel,_computerModel.CustomDiveComputer);
        }

        /// <summary>
        /// After the command the view is put into its disconnected state, whatever the result was.
        /// </summary>
        private async void OnEnableAiClicked()
        {
            _connectedPanelView.DisplayResult(await _computerModel.ConnectedDevice.Communicator.SendEnableAiAsync());
            _connectedPanelView.OnDiveComputerDisconnected();
        }

        private void OnWaypointButtonClicked()
        {
            OpenTheWaypointGroupMenuBecauseThisUICrapIsNestedSoFnDeepAndTheresNoBetterWayRightNow?.Invoke();
        }

        /// <summary>
        /// Checks for the enable command's support, not the disable command's, before sending the
        /// disable command; without that support nothing is sent and nothing is shown.
        /// </summary>
        private async void DisableAi()
        {
            if (!_computerModel.ConnectedDevice.Communicator.SupportsCommand("SendEnableAiAsync")) return;

            _connectedPanelView.DisplayResult(await _computerModel.ConnectedDevice.Communicator.SendDisableAiAsync());
            _connectedPanelView.OnDiveComputerDisconnected();
        }

        /// <summary>
        /// Updates the title at once, then saves the new name into the custom record under the
        /// device's serial number.
        /// </summary>
        private void DiveComputerNameChange(string newName)
        {
            _connectedPanelView.UpdateDiveComputerTitle(newName, _computerModel.CachedLinkedDevice.DeviceName);
            _computerModel.CustomDiveComputer.CustomerComputerName = newName;
            CustomDiveComputerService.AddOrUpdate(_computerModel.CachedLinkedDevice.SerialNumber, _computerModel.CustomDiveComputer);
        }

        /// <summary>
        /// Wires the startup-text window's confirm button once. The handler reads _computerModel
        /// when pressed, so it acts on whichever device is displayed at that time. Without a modal
        /// container the window is never wired.
        /// </summary>
        private void InitializeStartupText()
        {
            if (_bluetoothModalContainer == null)
            {
                LogManager.Trace("DiveComputerPanel.InitializeStartupText: ModalContainer is missing");
                return;
            }

            var window = _bluetoothModalContainer.Get<StartupTextViewComponent>();

            window.ConfirmButton.SetButtonAction(async () =>
            {
                var lineOne = window.LineOneText.text;
                var lineTwo = window.LineTwoText.text;
                _connectedPanelView.DisplayResult(
                    await _computerModel.ConnectedDevice.Communicator.SendUpdateStartupTextAsync(lineOne, lineTwo)
                );
                // Stored as the two lines joined by a newline, which OpenStartupTextModal later
                // splits back into the two fields. This runs after the send whatever its result.
                _computerModel.CustomDiveComputer.StartupText = string.Join("\n", new[] {lineOne, lineTwo});
                CustomDiveComputerService.AddOrUpdate(
                    _computerModel.CachedLinkedDevice.SerialNumber,
                    _computerModel.CustomDiveComputer
                );
            }, window.gameObject);
        }

        /// <summary>
        /// Opens the window first, so it appears even with no saved text; saved text fills the two
        /// line fields, one per newline-separated part.
        /// </summary>
        private void OpenStartupTextModal()
        {
            var window = _bluetoothModalContainer.Open<StartupTextViewComponent>();
            if (string.IsNullOrEmpty(_computerModel.CustomDiveComputer.StartupText)) return;

            var lines = _computerModel.CustomDiveComputer.StartupText.Split('\n');
            window.LineOneText.text = lines[0];
            window.LineTwoText.text = lines[1];
        }

        public async void RevertStartupImage()
        {
            _connectedPanelView.DisplayResult(
                await _computerModel.ConnectedDevice.Communicator.SendRevertStartupImageAsync()
            );
        }

        /// <summary>
        /// SplashScreenHelper converts the texture to device image bytes. The loading dialog covers
        /// the transfer, and the view returns to its disconnected state before the result is shown.
        /// </summary>
        public async void StartupImageSelectedTexture2D(Texture2D texture)
        {
            _connectedPanelView.ShowLoadingDialog();
            var bytes = SplashScreenHelper.GetUpdateImageFromTexture(texture, 2);

            var result = await _computerModel.ConnectedDevice.Communicator.SendStartupImageAsync(bytes);
            _connectedPanelView.HideLoadingDialog();
            _connectedPanelView.OnDiveComputerDisconnected();
            _connectedPanelView.DisplayResult(result);
        }

        private void OnConnectClicked()
        {
            ConnectDirect();
        }

        /// <summary>
        /// With SupportMultiConnection false, every known device is disconnected before the new
        /// connect, so only one computer stays connected at a time.
        /// </summary>
        private void ConnectDirect()
        {
            if (!SupportMultiConnection)
            {
                _bluetoothConnectionHelper.DisconnectAllKnownDevices();
            }

            //Pain.  To pass this to Obj-C, we need it as a char array, not an immutable string.
            char[] chars = _computerModel.CachedLinkedDevice.DeviceID.ToCharArray();
            // The helper reports back through exactly one of the two callbacks; failures may be
            // retried through the discovered-device list in OnConnectFailResult.
            _bluetoothConnectionHelper.Connect(
                new string(chars),
                _computerModel.CachedLinkedDevice.ConnectionType,
                OnConnectSuccessResult,
                OnConnectFailResult);
        }

        /// <summary>
        /// Post-connect setup, run after the connection has been stored. Each optional command is
        /// sent only when the communicator reports support for it, and the awaits run them one
        /// after another: AI state, clock, speed boost, then log format. Only after all of them are
        /// the panel refreshed and DiveComputerConnected raised.
        /// </summary>
        public async Task OnDiveComputerConnectedAsync(ConnectedOneTimeDevice connectedDevice, bool firstTimeConnect)
        {
            await new WaitForUpdate();

            _computerModel.ConnectedDevice = connectedDevice;
            // The handler compares against this captured model so that progress from a device
            // stays off the panel once DisplayDiveComputer has switched to another device.
            var closureModel = _computerModel;
            _computerModel.ConnectedDevice.Communicator.OnProgress += (sender, args) =>
            {
                if (_computerModel.DeviceId != closureModel.DeviceId) return;

                _connectedPanelView.OnProgress(sender, args);
            };

            string modelName = _computerModel.CachedLinkedDevice.FWID.GetModelNameFromFWID();
            bool isAiEnabled = false;
            if (connectedDevice.Communicator.SupportsCommand("SendEnableAiAsync"))
            {
                var aiResult = await  connectedDevice.Communicator.GetAIEnabledAsync();
                // EnableAiAvailable ends up true unless the query succeeds and returns true; a
                // failed query also leaves it true.
                isAiEnabled = !(aiResult.Success && aiResult.Data);
            }
           
            _computerModel.DiveComputerPanelModel.EnableAiAvailable = isAiEnabled;
            var showStartupImage = _computerModel.ConnectedDevice.Communicator.SupportsCommand("SendStartupImageAsync");
            var showStartupText = _computerModel.ConnectedDevice.Communicator.SupportsCommand("SendUpdateStartupTextAsync");
            _connectedPanelView.OnDiveComputerConnected(isAiEnabled, showStartupImage, showStartupText);

            // Auto Clock Update
            await new WaitForUpdate();
            // The clock is set to local time only when the user setting is on and the device
            // supports the command.
            if (Settings.AutoUpdateTimeEnabled && _computerModel.ConnectedDevice.Communicator.SupportsCommand("SendSetTimeAsync"))
            {
                await _computerModel.ConnectedDevice.Communicator.SendSetTimeAsync(DateTime.UtcNow.ToLocalTime());
            }

            await new WaitForUpdate();
            if (_computerModel.ConnectedDevice.Communicator.SupportsCommand("SendSpeedBoostAsync"))
            {
                await _computerModel.ConnectedDevice.Communicator.SendSpeedBoostAsync();
            }

            await new WaitForUpdate();

            // SupportedLogFormat is only changed when the query succeeds, and
            // DownloadSelectedDives picks its download path from it.
            if (_computerModel.ConnectedDevice.Communicator.SupportsCommand("GetLogFormatTypeAsync"))
            {
                var supportedFormatResponse = await _computerModel.ConnectedDevice.Communicator.GetLogFormatTypeAsync();

                if (supportedFormatResponse.Success)
                {
                    _computerModel.SupportedLogFormat =
                        BluetoothPredatorFWSupportFunctions.ReturnValidUploadType(supportedFormatResponse.Data, modelName);
                }
            }

            _computerModel.DiveComputerPanelModel.IsConnected = _computerModel.ConnectedDevice != null;

            ReportBluetoothConnectToAnalytics(firstTimeConnect);
            UpdateModelLanguageOptons(_computerModel, _firmwareCache);
            _connectedPanelView.UpdateLanguageOptions(_computerModel.DiveComputerPanelModel);
            _connectedPanelView.DisplayDiveComputer(_computerModel.DiveComputerPanelModel, _computerModel.CustomDiveComputer);
            DiveComputerConnected?.Invoke(_computerModel);
            CheckIfDevicesIsAlbeviaUnlocked();
        }

        /// <summary>
        /// Reports a first-time connect or a reconnect, together with the number of records in the
        /// manifest cache, or 0 when there is no cache.
        /// </summary>
        private void ReportBluetoothConnectToAnalytics(bool firstTime)
        {
            int connectEvent =
                (firstTime)
                    ? (int)BluetoothEvents.BT_ConnectFirstTime
                    : (int)BluetoothEvents.BT_ConnectReconnect;

            AppBehaviourAnalyticsTracker.RegisterBluetoothEvent(
                (BluetoothEvents)connectEvent,
                _computerModel.CachedLinkedDevice,
                numDivesDownloaded: _computerModel?.ManifestCache?.Count ?? 0);
        }

        /// <summary>
        /// Records the error code for analytics before showing the result.
        /// </summary>
        public void OnDiveComputerConnectionFailed(ConnectToDiveComputerResult result)
        {
            AppBehaviourAnalyticsTracker
                .RegisterError(BluetoothEvents.BT_ConnectionFail.ToString(),
                    result.ErrorCode.ToString());

            _connectedPanelView.DisplayConnectionResult(result);
        }

        /// <summary>
        /// Only a result that carries a ConnectedOneTimeDevice counts as connected. The device is
        /// stored before the post-connect setup runs, so the stored-device event fires first. Any
        /// other result is treated as a failure and followed by a graceful disconnect.
        /// </summary>
        private async void OnConnectSuccessResult(ConnectToDiveComputerResult result)
        {
            await new WaitForUpdate();
            ConnectResult?.Invoke(result);

            switch (result.ConnectedDevice)
            {
                case ConnectedOneTimeDevice connectedDevice:
                    var storedResult = await _storedDiveComputerController.StoreDiveComputer(connectedDevice);
                    await OnDiveComputerConnectedAsync(connectedDevice, false);
                    _computerModel.DiveComputerPanelModel.IsConnected = true;
                    var errCode = storedResult.ErrorCode;
                    break;
                default:
                    OnConnectFailResult(result);
                    OnDisconnectClicked();
                    break;
            }
        }

        /// <summary>
        /// Called without being awaited at the end of the post-connect setup; a Data value of 1
        /// raises the same unlock event as a successful unlock code.
        /// </summary>
        private async void CheckIfDevicesIsAlbeviaUnlocked()
        {
            var unlockedFeaturesResult = await _computerModel.ConnectedDevice.Communicator.GetUnlockedFeatures();

            if(unlockedFeaturesResult.Success && unlockedFeaturesResult.Data == 1)
            {
                DCAlbeviaModeUnlockedSuccessfully?.Invoke();
            }
        }

        /// <summary>
        /// For Bluetooth LE devices, error codes 2 and 3 and ApplicationNotFound lead to a retry
        /// through the discovered-device list; every other failure is reported straight away.
        /// </summary>
        private async void OnConnectFailResult(ConnectToDiveComputerResult result)
        {
            await new WaitForUpdate();

            if (_computerModel.CachedLinkedDevice.ConnectionType == ConnectionType.BluetoothLe &&
                (result.ErrorCode == 2 || result.ErrorCode == 3 || result.ErrorCode == ConnectToDiveComputerResult.ApplicationNotFound))
            {
                ConnectByDiscoveredDeviceList(_computerModel.CachedLinkedDevice);
            }
            else
            {
                OnDiveComputerConnectionFailed(result);
            }
        }

        /// <summary>
        /// Waits 12 seconds before using the discovered-device array, and pauses background
        /// scanning during that connect; both completion callbacks turn it back on.
        /// </summary>
        private async void ConnectByDiscoveredDeviceList(CachedLinkedDevice cachedLinked)
        {
            await new WaitForSeconds(12);
            DisableBackgroundScanning();
            _diveComputerConnectorByList.Connect(_bluetoothPersistentDeviceDiscover.DiscoveredDeviceArray, cachedLinked, OnConnectedSuccessByDeviceList, OnFailedByConnectionThroughList);
        }

        /// <summary>
        /// Scanning is turned back on before the success is handled, and the result then takes the
        /// same path as a direct connect.
        /// </summary>
        private void OnConnectedSuccessByDeviceList(ConnectToDiveComputerResult result)
        {
            EnableBackgroundScanning();
            OnConnectSuccessResult(result);
        }

        /// <summary>
        /// A null result is reported as a failed result with error code 2 and "No device found";
        /// anything else is cast back to a connect result and reported.
        /// </summary>
        private async void OnFailedByConnectionThroughList(object result)
        {
            await new WaitForUpdate();
            EnableBackgroundScanning();

            if (result == null)
            {
                OnDiveComputerConnectionFailed(new ConnectToDiveComputerResult()
                {
                    Success = false,
                    ErrorCode = 2,
                    ConnectedDevice = null,
                    ErrorMessage = "No device found",
                    DeviceId = _computerModel.CachedLinkedDevice?.DeviceID
                });
            }
            else
            {
                OnDiveComputerConnectionFailed((ConnectToDiveComputerResult)result);
            }
        }

        /// <summary>
        /// Background scanning is only switched on mobile platforms; elsewhere both helpers do
        /// nothing.
        /// </summary>
        private void EnableBackgroundScanning()
        {
            if (!Application.isMobilePlatform) return;

            _bluetoothPersistentDeviceDiscover.EnableBackgroundScanning();
        }

        private void DisableBackgroundScanning()
        {
            if (!Application.isMobilePlatform) return;

            _bluetoothPersistentDeviceDiscover.DisableBackgroundScanning();
        }

        /// <summary>
        /// Puts the view into its disconnected state first, then asks the device to disconnect; the
        /// IsConnected flag is cleared without waiting for the device.
        /// </summary>
        private void OnDisconnectClicked()
        {
            LogManager.Trace("Disconnect");
            _connectedPanelView.OnDiveComputerDisconnected();
            Disconnect();
        }

        private void Disconnect()
        {
            _computerModel.ConnectedDevice?.Communicator.SendGracefulDisconnectAsync();
            _computerModel.DiveComputerPanelModel.IsConnected = false;
        }

        /// <summary>
        /// Handles the disconnect event for any device. The stored connection is cleared only when
        /// the IDs match, but the panel, the status prompt, the discovery list entry and the
        /// DiveComputerDisconnected event are all updated for every reported device.
        /// </summary>
        public void OnDiveComputerDisconnected(ConnectedOneTimeDevice connectedDevice)
        {
            LogManager.Trace("DCPC " + connectedDevice.DeviceId + " Disconnected");
            _computerModel.DiveComputerPanelModel.IsConnected = false;

            if (connectedDevice.DeviceId == _computerModel?.ConnectedDevice?.DeviceId)
            {
                _computerModel.ConnectedDevice = null;
            }

            _connectedPanelView.OnDiveComputerDisconnected();
            _connectedPanelView.CommandStatusTweeter.Tweet(
                string.Format(ScriptLocalization.dc_bt.f_enable_dc_bluetooth_0, _computerModel.CachedLinkedDevice.DeviceName), null, false, default);

            _bluetoothPersistentDeviceDiscover.RemoveDevice(connectedDevice.DeviceId);
            DiveComputerDisconnected?.Invoke(_computerModel);
        }

        /// <summary>
        /// Uses the installable versions already loaded by UpdateModelLanguageOptons when there are
        /// any; an empty or null list falls back to a fresh catalogue fetch.
        /// </summary>
        private void OnUpdateFirmwareClicked()
        {
            LogManager.Trace("Update FW Clicked.");

            if (_computerModel.InstallableFirmwareVersions == null || !_computerModel.InstallableFirmwareVersions.Any())
            {
                OnUpdateFirmwareClickedFetch();
                return;
            }

            _connectedPanelView.DisplayFirmwareUpdatePrompt(_computerModel.InstallableFirmwareVersions, _computerModel.CachedLinkedDevice.FirmwareLanguage, _computerModel.CachedLinkedDevice.FirmwareVersion);
        }

        /// <summary>
        /// Reads the whole file into memory and registers its target ID as live firmware data for
        /// this device name before the update starts; the loading dialog's cancel action
        /// disconnects.
        /// </summary>
        private async void OnUpdateFirmwareFileClicked(string path)
        {
            _connectedPanelView.ShowLoadingDialog(0, 0, OnDisconnectClicked);

            var bytes = System.IO.File.ReadAllBytes(path);
            FirmwareDataUtility.AddFirmwareDataLive(FirmwareAESUtil.GetTargetIdFromFirmwareFile(path), _computerModel.CachedLinkedDevice.DeviceName);
            UpdateFirmwareDeterminator(_computerModel, bytes);
        }

        /// <summary>
        /// Asks the device for its FWID when it supports the query, otherwise uses the fixed
        /// "02-02". The catalogue is fetched again and filtered with the same OEM rule as
        /// UpdateModelLanguageOptons. A failed filter shows its error instead of the prompt.
        /// </summary>
        private async void OnUpdateFirmwareClickedFetch()
        {
            var fwid = _computerModel.ConnectedDevice.Communicator.SupportsCommand("GetFWIDCodeAsync")
                ? (await _computerModel.ConnectedDevice.Communicator.GetFWIDCodeAsync()).Data
                : "02-02";

            await new WaitForUpdate();

            var loadingDialog = DiveComputerDialogues.ShowGenericLoading();
            var isOemDevice = _computerModel.CachedLinkedDevice.FirmwareType == "DiveCAN" && _computerModel.CachedLinkedDevice.OEM != 0;

            await _firmwareCache.FetchXmlDataAsync();
            var firmwareResponse = _firmwareCache.GetFirmwareFilterResponseForDiveComputer(fwid, isOemDevice);

            // The loading dialog stays up a fixed 2 seconds after the fetch before it is hidden.
            await new WaitForSeconds(2);
            loadingDialog.Hide();

            if (!firmwareResponse.Success)
            {
                _connectedPanelView.DisplayResult(firmwareResponse);
                return;
            }

            _connectedPanelView.DisplayFirmwareUpdatePrompt(firmwareResponse.FirmwareInformationList, _computerModel.CachedLinkedDevice.FirmwareLanguage, _computerModel.CachedLinkedDevice.FirmwareVersion);
        }

        /// <summary>
        /// Picks the first installable version whose language equals the chosen text; First throws
        /// InvalidOperationException if none matches.
        /// </summary>
        private void OnFirmwareLanguageSelectedAction(string languageString)
        {
            var firmwareInformation =
                _computerModel.InstallableFirmwareVersions.First(fwInfo => fwInfo.Language.Equals(languageString));
            OnFirmwareUpdateSelectedAction(firmwareInformation);
        }

        /// <summary>
        /// The download runs with ConfigureAwait(false), and the WaitForUpdate await comes before
        /// any view call. Screen dimming is blocked only once the bytes are in hand, and
        /// FirmwareUpdateAsync allows it again when the transfer ends.
        /// </summary>
        public async void OnFirmwareUpdateSelectedAction(FirmwareInformation firmwareInformation)
        {
            LogManager.Trace("FW Update Selected.");
            _connectedPanelView.ShowLoadingDialog(0, 0, OnDisconnectClicked);

            var response = await FirmwareCache.GetFirmwareBytesAsync(firmwareInformation.Uri.ToString()).ConfigureAwait(false);
            await new WaitForUpdate();

            // After a failed download the loading dialog is hidden, the error is shown and no
            // update is started.
            if (!response.Success)
            {
                _connectedPanelView.HideLoadingDialog();
                _connectedPanelView.DisplayResult(response);
                return;
            }
            Settings.RestrictScreenDim();
            UpdateFirmwareDeterminator(_computerModel, response.FirmwareBytes);
        }

        /// <summary>
        /// Sends the update through FirmwareUpdateAsync with the displayed model.
        /// </summary>
        private void UpdateFirmwareDeterminator(DiveComputerLogicModel computerLogicModel, byte[] firmwareBytes)
        {
            _ = _computerModel.CachedLinkedDevice.ConnectionType;
            FirmwareUpdateAsync(_computerModel, firmwareBytes);
        }

        private void FirmwareUpdate(DiveComputerLogicModel computerLogicModel, byte[] firmwareBytes)
        {
            _ = Task.Run(() =>
            {
                AndroidJNI.AttachCurrentThread();
                computerLogicModel.ConnectedDevice.Communicator.SendFirmwareUpdate(firmwareBytes, async (result) =>
                {
                    await new WaitForUpdate();

                    LogManager.Trace("DCPC.FirmwareUpdate.SendFirmwareCallback: Firmware transfer complete");
                    Settings.AllowScreenDim();
                    OnSendFirmwareCompleteCallback(result);
                });
                AndroidJNI.DetachCurrentThread();
            });
        }

        /// <summary>
        /// Not awaited by its caller; when the transfer ends, screen dimming is allowed again and
        /// the completion handler updates the view.
        /// </summary>
        private async void FirmwareUpdateAsync(DiveComputerLogicModel computerLogicModel, byte[] firmwareBytes)
        {
            var result= await computerLogicModel.ConnectedDevice.Communicator.SendFirmwareUpdateAsync(firmwareBytes);
            Settings.AllowScreenDim();
            OnSendFirmwareCompleteCallback(result);
        }

        /// <summary>
        /// Always hides the loading dialog and ends with the view in its disconnected state, after
        /// showing either the success screen or the failure with its code and message.
        /// </summary>
        private void OnSendFirmwareCompleteCallback(DiveComputerResponse<bool> result)
        {
            _connectedPanelView.HideLoadingDialog();
            if (result.Success)
            {
                _connectedPanelView.DisplaySuccessfulFirmwareResult();
            }
            else
            {
                LogManager.Trace(
                    $"Firmware update Failed on select :{result.ErrorCode} {result.ErrorMessage}");
                _connectedPanelView.DisplayFirmwareFailResult(result);
            }

            _connectedPanelView.OnDiveComputerDisconnected();
        }

        /// <summary>
        /// Devices without manifest support fall back to the bulk log download in GetPredatorLogs;
        /// the others get a manifest dialog that lists only the records not yet stored locally.
        /// </summary>
        private void OnDownloadDivesClicked()
        {
            if (!_computerModel.ConnectedDevice.Communicator.SupportsCommand("GetManifestAsync"))
            {
                GetPredatorLogs();
                return;
            }

            StartDownloadManifestProcess(OnDownloadSelectedDivesConfirmed, FilterPreviouslyDownloadedDives);
        }

        /// <summary>
        /// Diagnostic downloads pass every manifest record through unfiltered, since already
        /// imported dives can still be fetched as diagnostics.
        /// </summary>
        private void OnDownloadDiveDiagnosticsClicked()
        {
            StartDownloadManifestProcess(OnDownloadSelectedDiagnosticDivesConfirmed, (manifestDtos) => manifestDtos);
        }

        /// <summary>
        /// Keeps only the records whose DownloadedPreviously flag is false.
        /// </summary>
        private List<ManifestRecordDto> FilterPreviouslyDownloadedDives(List<ManifestRecordDto> manifestRecords)
        {
            var previouslyDownloadedManifestDtos =  manifestRecords.Where(dto => !dto.DownloadedPreviously).ToList();

            var manifestCheckboxListModel = new ManifestCheckboxListVo {ManifestRecordDtos = previouslyDownloadedManifestDtos};

            return manifestRecords.Where(dto => !dto.DownloadedPreviously).ToList().ToList();
        }

        /// <summary>
        /// Refreshes the manifest, tags each record with whether it is already stored, applies the
        /// filter, and hands the chosen records to the confirm action. An empty manifest stops here
        /// without opening the dialog.
        /// </summary>
        private async void StartDownloadManifestProcess(Action<List<ManifestRecord>> onSelectedDiveConfirmedAction, Func<List<ManifestRecordDto>, List<ManifestRecordDto>> filterFunc)
        {
            var serialNumber = _computerModel.CachedLinkedDevice.SerialNumber.ToString("X2");

            var manifestRecords = await RetrieveManifest();

            if (!manifestRecords.Any()) return;

            var manifestDtos = PackageManifestsForDisplay(manifestRecords, serialNumber);

            var records = filterFunc(manifestDtos);

            //Who cares if there are no dives to download want still display dialog ot user, tell them there are 0 downloadable dives.
            _connectedPanelView.DisplayManifest(records, onSelectedDiveConfirmedAction);
        }

        /// <summary>
        /// Bulk fallback for devices without manifest support. With no log command either, error
        /// 800 is shown. Otherwise every log returned is decompressed, imported with an empty
        /// source file name, and the new dives are reloaded into the local cache.
        /// </summary>
        private async void GetPredatorLogs()
        {
            if (!_computerModel.ConnectedDevice.Communicator.SupportsCommand("GetPredatorLogsAsync"))
            {
                Debug.LogError("What? You can't download _any_ logs? What is this madness?");
                _connectedPanelView.DisplayResult(new DiveComputerResponse<bool>() {
                    Success = false,
                    ErrorCode = 800,
                    ErrorMessage = "No log downloading method available."});
                return;
            }

            _connectedPanelView.ShowLoadingDialog();
            var response = await _computerModel.ConnectedDevice.Communicator.GetPredatorLogsAsync(true);
            _connectedPanelView.HideLoadingDialog();

            if (!response.Success)
            {
                _connectedPanelView.DisplayResult(response);
                return;
            }

            var unZipped = response.Data.DecompressLog(16);

            var newDiveIds = ImportDiveUtil.ImportSwLogZpPredatorStyle(_localCache, unZipped, string.Empty);

            _localCache.ReloadDives(newDiveIds, InvalidateEvent<string>.ChangeSources.Local);

            _connectedPanelView.DisplayResult(response);
        }

        /// <summary>
        /// Any non-zero device error code or parser result code is shown, but the list is returned
        /// either way.
        /// </summary>
        private async Task<List<ManifestRecord>> RetrieveManifest()
        {
            _connectedPanelView.ShowLoadingDialog();
            var manifestResult = await RefreshManifestCache();
            _connectedPanelView.HideLoadingDialog();

            if (manifestResult.DiveComputerResponse.ErrorCode > 0)
            {
                _connectedPanelView.DisplayResult(manifestResult.DiveComputerResponse);
            }

            if (manifestResult.ParserResult.ResultCode != 0)
            {
                _connectedPanelView.DisplayResult(manifestResult.ParserResult);
            }

            return manifestResult.ManifestList;
        }

        /// <summary>
        /// Pages the device manifest into the cache. The newest cached start time marks where the
        /// new records end. A page that lacks that start time is added whole, and the loop asks
        /// again only if that page held exactly 48 records. A page that contains it adds just the
        /// records whose start time is not yet cached and stops the loop. For example, with the
        /// cache ending at 1000, a full page without 1000 is added and another is fetched, and the
        /// next page holding 1000 contributes only its unseen records.
        /// </summary>
        private async Task<ManifestResult> RefreshManifestCache()
        {
            var manifestResult = new ManifestResult();
            var lastCachedStartTime = _computerModel.ManifestCache.Any()
                ? _computerModel.ManifestCache.Max(record => record.StartTime)
                : 0;
            var gotEnoughRecords = true;

            while (gotEnoughRecords)
            {
                manifestResult.DiveComputerResponse = await _computerModel.ConnectedDevice.Communicator.GetManifestAsync();

                // A failed device request or parse returns without writing the manifest file.
                if (!manifestResult.DiveComputerResponse.Success) return manifestResult;

                var parser = new ManifestParser(manifestResult.DiveComputerResponse.Data);

                var parserResult = parser.GetManifestRecords();

                if (parserResult.ResultCode != 0)
                {
                    return manifestResult;
                }

                manifestResult.ParserResult = parserResult;

                var manifestRecords = manifestResult.ParserResult.ManifestRecords;

                gotEnoughRecords = manifestRecords.Length == 48;
                if (!manifestRecords.Any(record => record.StartTime == lastCachedStartTime))
                {
                    _computerModel.ManifestCache.AddRange(manifestRecords);
                    continue;
                }

                var missingManifestRecords = manifestRecords
                    .Where(newRecord => _computerModel.ManifestCache.Find(cachedRecord => cachedRecord.StartTime == newRecord.StartTime) == null)
                    .ToList();

                _computerModel.ManifestCache.AddRange(missingManifestRecords);
                break;
            }

            // The returned list is the cache itself, which is written to the user's manifest file
            // after every successful refresh.
            manifestResult.ManifestList = _computerModel.ManifestCache;

            ManifestSaver.WriteManifestFileToActiveUserFolder(_computerModel.CachedLinkedDevice.DeviceName,
                _computerModel.CachedLinkedDevice.SerialNumber.ToString("X2"),
                manifestResult.ManifestList.ToArray());

            return manifestResult;
        }

        /// <summary>
        /// Wraps each record with its DownloadedPreviously flag and file location for the manifest
        /// dialog; the flag costs a scan of the local dive list per record.
        /// </summary>
        private List<ManifestRecordDto> PackageManifestsForDisplay(IEnumerable<ManifestRecord> manifestRecords, string serialNumberResult)
        {
            var manifestRecordDtos =  manifestRecords.Select(record=>
            {

                return new ManifestRecordDto
                {
                    ManifestRecord = record,
                    DownloadedPreviously = WasDownloadedPreviously(record, serialNumberResult, _localCache),
                    FileName = record.FileLocation
                };
            });
            return manifestRecordDtos.ToList();
        }

        /// <summary>
        /// The hex serial is parsed back to a number, for example "1A2B" becomes 6699, and a record
        /// counts as downloaded when any stored log has both that serial and a header timestamp
        /// equal to the record's start time.
        /// </summary>
        public static bool WasDownloadedPreviously(ManifestRecord manifestRecord, string serialNumber, ILocalCache localCache)
        {
            var serialNumInt = Convert.ToUInt32(serialNumber, 16);

            return localCache.GetDiveLogList().Any(log =>
                log != null &&
                log.DiveLogHeader.Timestamp == manifestRecord.StartTime &&
                log.GetSerialNumber() == serialNumInt);
        }

        /// <summary>
        /// Each downloaded record is decompressed, imported under a generated file name, reloaded
        /// and broadcast one dive at a time; skipped records are reported together at the end.
        /// </summary>
        private async void OnDownloadSelectedDivesConfirmed(List<ManifestRecord> manifestRecords)
        {
            DownloadSelectedDives(
                _computerModel,
                manifestRecords,
                async (manifestRecord) => await _computerModel.ConnectedDevice.Communicator.GetSelectivePNFLogAsync(manifestRecord.OpeningRecordAddress, manifestRecord.MemorySize),
                (manifestRecord, byteData) =>
                {
                    var fwidcode = _computerModel.CachedLinkedDevice.FWID;
                    var newDiveId = DiveDownloadedStoreLocallyProcess(manifestRecord, fwidcode, byteData);
                    _localCache.ReloadDives(new[] { newDiveId }, InvalidateEvent<string>.ChangeSources.Local);
                    _localCache.BroadcastDiveIdAdded(newDiveId);
                },
                (skippedManifests) =>
                {
                    if (skippedManifests.Any())
                    {
                        DisplaySkipDiveDownloadResults(skippedManifests);
                    }
                }
                );
        }

        /// <summary>
        /// Saves each diagnostic record, decompressed, as a ".diag" file in a DiagnosticLog folder
        /// under the active profile's data directory, creating the folder first. At the end, mobile
        /// platforms zip the folder and share the zip, while other platforms queue a dialog that
        /// names the folder.
        /// </summary>
        private async void OnDownloadSelectedDiagnosticDivesConfirmed(List<ManifestRecord> manifestRecords)
        {
            var userName = Assets.Scripts.Profile.UserAccounts.ActiveProfileName;
            var userFilePath = ProfileDirectory.GetDataServicePathDirectory(userName);
            var filePath = (System.IO.Path.Combine(userFilePath, "DiagnosticLog"));

            if (!System.IO.Directory.Exists(filePath))
            {
                System.IO.Directory.CreateDirectory(filePath);
            }

            DownloadSelectedDives(
                _computerModel,
                manifestRecords,
                async (manifestRecord) => await _computerModel.ConnectedDevice.Communicator.GetSelectiveDiagnosticLogAsync(manifestRecord.OpeningRecordAddress, manifestRecord.MemorySize),
                (manifestRecord, byteData) =>
                {
                    var serialNumberHex = _computerModel.CachedLinkedDevice.SerialNumber.ToString("X2");
                    var fileName = GenerateFileNameFromManifestRecord(manifestRecord, serialNumberHex, _computerModel.CachedLinkedDevice.FWID) + ".diag";
                    var pathName = System.IO.Path.Combine(filePath, fileName);
                    var unZipped = byteData.DecompressLog();

                    DiveDownloadStoreLocalFileInUserFolder(manifestRecord, pathName, unZipped);
                },
                (skippedManifests) =>
                {
                    if (skippedManifests.Any())
                    {
                        DialogManagerTool.Add(() => { DisplaySkipDiveDownloadResults(skippedManifests); }, DialogManagerTool.QueuePriority.Medium);
                    }

                    if (Application.isMobilePlatform)
                    {
                        var filestoIdget = AccountDataRecoveryTool.CreateZipFileFromFolder(filePath, "DiagnosticLogs.zip", userFilePath);
                        MobileFileController.ShareFile(filestoIdget, true);
                        return;
                    }

                    DialogManagerTool.Add(() =>
                        {
                            DiveComputerDialogues.ShowDiagnosticDownloadComplete(filePath);
                        }, DialogManagerTool.QueuePriority.Medium
                    );
                },
                diagnostic: true
            );
        }

        /// <summary>
        /// Blocks screen dimming for the whole download and logs one analytics event with the
        /// number of selected records. The diagnostic and format checks let at most one download
        /// path run. If neither applies, an error is logged and the completion action still
        /// receives an empty list.
        /// </summary>
        private async void DownloadSelectedDives(
            DiveComputerLogicModel computerModel,
            List<ManifestRecord> manifestRecords,
            System.Func<ManifestRecord, Task<DiveComputerResponse<byte[]>>> communicatorDownloadDiveAsyncFunc,
            Action<ManifestRecord, byte[]> onDiveDownloadSuccesProcessAction,
            Action<List<ManifestRecord>> onCompleteAction,
            bool diagnostic = false)
        {
            var serialNumber = (uint)computerModel.CachedLinkedDevice.SerialNumber;
            var fwidCode = computerModel.CachedLinkedDevice.FWID;

            Settings.RestrictScreenDim();
            AppBehaviourAnalyticsTracker.RegisterBluetoothEvent(
            BluetoothEvents.BT_DiveDownload,
            computerModel.CachedLinkedDevice,
            numDivesDownloaded: manifestRecords.Count
            );

            var didBTCMD = false;
            var skippedManifests = new List<ManifestRecord>();
            // Only PetrelNativeFormat returns skipped records; the PredatorLike path reports each
            // failure itself and passes an empty list to onCompleteAction. Diagnostic logs take
            // the given download and save actions, whatever the log format.
            if (diagnostic || computerModel.SupportedLogFormat == LogSupportedFormat.PetrelNativeFormat)
            {
                skippedManifests = await DownloadSelectivePnfLogs(computerModel, manifestRecords,
                    communicatorDownloadDiveAsyncFunc, onDiveDownloadSuccesProcessAction);
                didBTCMD = true;
            }

            if (!diagnostic && computerModel.SupportedLogFormat == LogSupportedFormat.PredatorLike)
            {
                await DownloadSelectivePredatorLogs(computerModel, manifestRecords, serialNumber);
                didBTCMD = true;
            }

            if (!didBTCMD) Debug.LogError("What are you doing with manifests if you can't download them?");

            Settings.AllowScreenDim();
            _connectedPanelView.HideLoadingDialog();
            onCompleteAction?.Invoke(skippedManifests);
        }

        /// <summary>
        /// Downloads records one at a time and returns the ones that must be reported as skipped.
        /// An out-of-range response skips that record and carries on. Any other failure is shown as
        /// an invalid response and ends the loop, so later records are neither tried nor returned.
        /// An exception from the process action also marks the record as skipped.
        /// </summary>
        private async Task<List<ManifestRecord>> DownloadSelectivePnfLogs(
            DiveComputerLogicModel computerModel,
            List<ManifestRecord> manifestRecords,
            System.Func<ManifestRecord, Task<DiveComputerResponse<byte[]>>> communicatorDownloadDiveAsyncFunc,
            Action<ManifestRecord, byte[]> onDiveDownloadSuccesProcessAction)
        {
            // diveCounter is value sent to _connectedPanelView.UpdateLoadingDialog
            // to track the current download index for display on loading dialog
            var diveCounter = 0;
            var failedDownloads = new List<ManifestRecord>();
            _connectedPanelView.ShowLoadingDialog(0, manifestRecords.Count);

            foreach (var manifestRecord in manifestRecords)
            {
                // The counter is shown before it is incremented, so the first record shows as 0 of
                // the total.
                _connectedPanelView.UpdateLoadingDialog(diveCounter++, manifestRecords.Count);

                await new WaitForUpdate();

                var response = await communicatorDownloadDiveAsyncFunc(manifestRecord);

                if (!response.Success)
                {
                    if (response.ErrorCode == DiveComputerResponse<int>.OUT_OF_RANGE)
                    {

                        failedDownloads.Add(manifestRecord);
                        Debug.LogWarning(
                            $"Non fatal error downloading dive log #{manifestRecord.DiveNumber}: {response.ErrorCode}");
                        continue;
                    }

                    Debug.LogError($"Fatal error downloading dive logs! {response.ErrorCode}");
                    response.ErrorCode = DiveComputerResponse<int>.INVALID_RESPONSE;
                    _connectedPanelView.DisplayResult(response);
                    break;
                }

                await new WaitForUpdate();

                try
                {
                    onDiveDownloadSuccesProcessAction(manifestRecord, response.Data);
                }
                catch (Exception)
                {
                    failedDownloads.Add(manifestRecord);
                }

                // A success result is shown after every record, even one whose processing threw.
                _connectedPanelView.DisplayResult(new DiveComputerResponse<bool>
                { Success = true });
            }

            return failedDownloads;
        }

        /// <summary>
        /// Dive numbers are joined with commas, and a list longer than 20 characters is cut to 17
        /// plus "...". For example, "101,102,103,104,105,106" (23 characters) becomes
        /// "101,102,103,104,1...".
        /// </summary>
        private void DisplaySkipDiveDownloadResults(List<ManifestRecord> skippedManifests)
        {
            var nums = string.Join(",", skippedManifests.Select(x => x.DiveNumber));
            if (nums.Length > 20)
            {
                nums = nums.Substring(0, 17) + "...";
            }

            _connectedPanelView.DisplayResult(new DiveComputerResponse<byte[]>
            {
                ErrorCode = DiveComputerResponse<byte[]>.OUT_OF_RANGE,
                Success = false,
                ErrorMessage = "Data is no longer available for dive(s) " + nums
            });
        }

        /// <summary>
        /// Decompresses the downloaded bytes and imports them with the manifest record, returning
        /// the new dive's ID for the caller to reload and broadcast.
        /// </summary>
        private string DiveDownloadedStoreLocallyProcess(ManifestRecord manifestRecord, string fwidcode, byte[] data)
        {
            var serialNumberHex = _computerModel.CachedLinkedDevice.SerialNumber.ToString("X2");
            var fileName = GenerateFileNameFromManifestRecord(manifestRecord, serialNumberHex, fwidcode);
            var byteData = data.DecompressLog();
            return ImportDiveUtil.ImportSWLogPNF(_localCache, byteData, fileName, manifestRecord);
        }
        private void DiveDownloadStoreLocalFileInUserFolder(ManifestRecord manifestRecord, string pathName, byte[] data)
        {
            System.IO.File.WriteAllBytes(pathName, data);
        }

        /// <summary>
        /// File names combine the hex serial, the model name from the FWID, the dive number and the
        /// start time converted from Unix time.
        /// </summary>
        private string GenerateFileNameFromManifestRecord(ManifestRecord manifestRecord, string serialHex, string fwidcode)
        {
            return DiveLogUtil.GetDiveLogFileName(serialHex, fwidcode.GetModelNameFromFWID(), (int)manifestRecord.DiveNumber,
                manifestRecord.StartTime.FromUnixTime());
        }

#region Cloud Backup Connections

        /// <summary>
        /// Downloads each record with the selective log command. A failed record is shown and
        /// skipped without stopping the rest. Each successful one is decompressed and imported with
        /// a file name built from the serial, device name, dive number and start time, and its new
        /// dives are reloaded.
        /// </summary>
        private async Task DownloadSelectivePredatorLogs(DiveComputerLogicModel computerModel, List<ManifestRecord> manifestRecords, uint serialNumber)
        {
            var diveCounter = 0;

            foreach (var manifestRecord in manifestRecords)
            {
                _connectedPanelView.ShowLoadingDialog(diveCounter++, manifestRecords.Count);
                var response = await computerModel.ConnectedDevice.Communicator.GetSelectivePredatorLogAsync(
                        manifestRecord.OpeningRecordAddress,
                        manifestRecord.MemorySize
                    );

                if (!response.Success)
                {
                    Debug.LogError($"Predator Selective Logs Oh no, no dive! {response.ErrorCode}");
                    _connectedPanelView.DisplayResult(response);
                    continue;
                }
                await new WaitForUpdate();

                var productName = computerModel.CachedLinkedDevice.DeviceName;
                var unixDiveTime = manifestRecord.StartTime.FromUnixTime();
                var diveNumber = (int)manifestRecord.DiveNumber;
                var sourceFile = DiveLogUtil.GetDiveLogFileName(serialNumber.ToString("X2"), productName,
                    diveNumber, unixDiveTime);

                var unZipped = response.Data.DecompressLog();
                var newDiveIds = ImportDiveUtil.ImportSwLogZpPredatorStyle(_localCache, unZipped, sourceFile);

                _localCache.ReloadDives(newDiveIds, InvalidateEvent<string>.ChangeSources.Local);
            }
        }
#endregion

#region Connection

        /// <summary>
        /// Subscribes the given device's ID to an immediate connect and its device name to
        /// availability updates in the discovery service.
        /// </summary>
        private void SubscribeToCachedLinkDeviceStatus(CachedLinkedDevice cachedLinkedDevice)
        {
            if (_computerModel.CachedLinkedDevice != null)
            {
                _bluetoothPersistentDeviceDiscover.UnsubscribeForOnDeviceId(cachedLinkedDevice.DeviceID,
                    NotifyViewOfUpdate);

                _bluetoothPersistentDeviceDiscover.UnsubscribeForModel(cachedLinkedDevice.DeviceName, NotifyViewOfUpdate);
            }

            _bluetoothPersistentDeviceDiscover.SubscribeForDeviceId(cachedLinkedDevice.DeviceID,
                ConnectBecauseMyDeviceIsThere);

            _bluetoothPersistentDeviceDiscover.SubscribeForModel(cachedLinkedDevice.DeviceName, NotifyViewOfUpdate);
        }

        /// <summary>
        /// Connects to the displayed device whenever its ID is reported, ignoring the alert type
        /// and the discovered device.
        /// </summary>
        private void ConnectBecauseMyDeviceIsThere(BluetoothPersistentDeviceDiscover.DeviceAlertType arg1, DiscoveredDevice arg2)
        {
            ConnectDirect();
        }

        /// <summary>
        /// A removed device clears both availability flags. Otherwise the device counts as
        /// available when the alert is for its exact ID or discovery still knows that ID. If the ID
        /// does not match, another discovered device with the same name is offered as an alternate
        /// connect candidate.
        /// </summary>
        private async void NotifyViewOfUpdate(BluetoothPersistentDeviceDiscover.DeviceAlertType arg1, DiscoveredDevice arg2)
        {
            await new WaitForUpdate();

            if (arg1 == BluetoothPersistentDeviceDiscover.DeviceAlertType.Removed)
            {
                //Legacy behaviour.
                _connectedPanelView.UpdateDeviceIsAvailableAlert(false, false,
                    _computerModel.CachedLinkedDevice);

                return;
            }

            var existsAsProvidedDeviceId =
                _bluetoothPersistentDeviceDiscover.GetDevice(_computerModel.CachedLinkedDevice.DeviceID) != null;

            var foundExactMatch = _computerModel.CachedLinkedDevice.DeviceID.Equals(arg2.Id);

            var alternateConnectCandidate = false;
            if (!foundExactMatch)
            {
                alternateConnectCandidate =
                    _bluetoothPersistentDeviceDiscover.DiscoveredDeviceList.FindAll(x =>
                        x.Name.Equals(_computerModel.CachedLinkedDevice.DeviceName)).Any();
            }

            _connectedPanelView.UpdateDeviceIsAvailableAlert(foundExactMatch || existsAsProvidedDeviceId,
                alternateConnectCandidate,
                _computerModel.CachedLinkedDevice);


        }
#endregion
    }
}
