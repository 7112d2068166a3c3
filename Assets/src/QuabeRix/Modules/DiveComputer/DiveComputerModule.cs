/*
 * Wires the dive computer feature into the app. Initialize stores the shared services, obtains a
 * Bluetooth connector and discoverer from PlatformIntegration (a desktop daemon, or mocks with no
 * daemon when UseMock is set), then builds the controllers, panels, background scanner and
 * notifier in dependency order. It also subscribes to cache, panel and profile events. Module
 * logging goes through _logAction, which EnableLoggers and DisableLoggers swap between the session
 * logger and a no-op. After the local cache loads, agents are preloaded and firmware data is
 * refreshed, and invalidated dives update every agent. On quit, scanning stops and connections and
 * the daemon are released.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Persistence.LocalCache;
using Assets.Scripts.Profile;
using Assets.Scripts.UI.GUI.CommonUI.SettingsSelection;
using DiveLogModels;
using ExtendedCoreParserUtilities;
using I2.Loc;
using MaterialUI;
using QuabeRix.Modules.DiveComputer.Bluetooth;
using static QuabeRix.Modules.DiveComputer.Bluetooth.BluetoothHardwareState;
using QuabeRix.Modules.DiveComputer.Bluetooth.Connection;
using QuabeRix.Modules.DiveComputer.Bluetooth.Permissions;
using QuabeRix.Modules.DiveComputer.Bluetooth.Scanning;
using QuabeRix.Modules.DiveComputer.Controllers;
using QuabeRix.Modules.DiveComputer.Controllers.DiveComputerAgent;
using QuabeRix.Modules.DiveComputer.Controllers.DownloadHandlers;
using QuabeRix.Modules.DiveComputer.Controllers.ManifestLib;
using QuabeRix.Modules.DiveComputer.Controllers.StoredDevices;
using QuabeRix.Modules.DiveComputer.DeviceCommunication;
using QuabeRix.Modules.DiveComputer.DeviceCommunication.Connection;
using Assets.Scripts.Communication.DeviceCommunication.Connection;
using Assets.Scripts.Communication.DeviceCommunication.Discovery;
using Assets.Scripts.Communication.DeviceCommunication.PlatformHelpers.Windows10;
using QuabeRix.Modules.DiveComputer.DiveComputerWindow.Scripts;
using QuabeRix.Modules.DiveComputer.DiveComputerWindow.Panels;
using QuabeRix.Modules.DiveComputer.Firmware;
using QuabeRix.Modules.DiveComputer.Persistence;
using CustomDiveComputerService = QuabeRix.Modules.DiveComputer.Persistence.CustomDiveComputerService;
using QuabeRix.TELBETEC.Frames;
using QuabeRix.TELBETEC.Widgets.Notification;
using QuabeRix.App.CommonTools.ScriptableObjects;
using CalraTo;
using SWC_CONSOLE_SCHEMA;
using UnityEngine;
using Exception = System.Exception;
using MonoBehaviour = UnityEngine.MonoBehaviour;
using Random = UnityEngine.Random;
using String = System.String;
using Assets.Scripts.UI.GUI.Desktop.HeaderMenu;

namespace QuabeRix.Modules.DiveComputer
{
    public class DiveComputerModule : MonoBehaviour
    {
        /// <summary>
        /// A single firmware cache is shared by the agent controller, the connection controller,
        /// the panels and the firmware data refresh, so all of them see the same data.
        /// </summary>
        private readonly FirmwareCache _firmwareCache = new FirmwareCache();

        [Header("Debug")]
        [SerializeField] private bool DebugPanelEnabled;
        /// <summary>
        /// When true, InitPlatform builds mock connector and discoverer objects and returns no
        /// daemon, so the legacy connection hand-off and SetLogLevel see a null daemon.
        /// </summary>
        [SerializeField] private bool UseMock;

        [SerializeField] private BluetoothDeviceDiscovererScanningWidget _bluetoothDeviceDiscovererScanningWidget;
        /// <summary>
        /// Passed to the firmware data refresh and to the notifier.
        /// </summary>
        [SerializeField] private ImageLibrarySo _dcImageLibrary;

        /// <summary>
        /// Must run before any other public member, because the panels, controllers and log action
        /// it creates are used elsewhere without null checks.
        /// </summary>
        public void Initialize(ILocalCache localCache, StoredDiveComputerService storedDiveComputerService, 
                               CustomDiveComputerService customDiveComputerService, FrameController frameController, 
                               NotificationController toastScroller, Action<string> log)
        {
            // Must be assigned first, because BluetoothInitialize logs through it straight away.
            _logAction = log;
            // Kept apart so that EnableLoggers can restore this logger after DisableLoggers has
            // replaced _logAction with a no-op.
            _sessionlogAction = log;
            LocalCache = localCache;
            _storedDiveComputerService = storedDiveComputerService;
            _customDiveComputerService = customDiveComputerService;
            // Must be set before BluetoothInitialize, which hands it to the notifier built in
            // InitializeControllers.
            _toaster = toastScroller;

            PlatformIntegration.Fixups();
            PlatformIntegration.InitializeBackgroundAndroidImporter(LocalCache);
            // Supplies the custom dive computer service with its current time, read from the
            // remote UTC clock.
            CustomDiveComputerService.DateTimeNow = () => QUARITOR.RemoteTime.RemoteDateTime.UtcNow;
            
            BluetoothPermissionPlatformRequest.RequestPermissions();
            // Creates _dcPanels and _storedDiveComputerController, which BindFirmwareDataUpdates
            // uses, so these two calls cannot be swapped.
            BluetoothInitialize(frameController);
            BindFirmwareDataUpdates();
            UpdateValuesBasedOnPlayerPrefs();

            LocalCache.Invalidated += OnDivesAdded;
            // Before the first profile switch the flag keeps its default of true; afterwards it is
            // enabled only when the new profile is a cloud account.
            ProfileController.OnProfileSwitch += (sender, pse) =>
            {
                DiveComputerModuleContext.UnlockCodeFeatureEnabled = pse.NewProfileModel.IsCloudAccount;
            };
        }

        /// <summary>
        /// Refreshes the firmware data sets each time the dive computer panel opens and each time
        /// the local cache finishes loading.
        /// </summary>
        private void BindFirmwareDataUpdates()
        {
            _dcPanels.OnPanelOpen += () => UpdateFWSetWithData();
            LocalCache.OnLoadingProgressFinished += (_) => UpdateFWSetWithData();
        }

        private void UpdateFWSetWithData()
        {
            CoreFirmwareHelper.UpdateFirmwareDataSets(_firmwareCache, _storedDiveComputerController, _dcImageLibrary);
        }

        private void UpdateValuesBasedOnPlayerPrefs()
        {
            // The preference is stored as an int, and only exactly 1 shows test dives; a missing
            // key falls back to 0, which hides them.
            DiveManifestDownloadUtil.AllowTestDiveInList = PlayerPrefs.GetInt("PREF_SHOW_TEST_DIVES", 0) == 1;
        }

        public IMenuView GetMenuView()
        {
            return _dcPanels.DiveComputerView;
        }
    
        /// <summary>
        /// Forwarded to the desktop daemon; in mock mode the daemon is null and the call has no
        /// effect.
        /// </summary>
        public void SetLogLevel(int level)
        {
            PlatformIntegration.SetLogLevel(level, _btDesktopDaemon);
        }
        
        
        public void EnableLoggers()
        {
            // Restores the logger captured in Initialize, which undoes DisableLoggers for the
            // module log.
            _logAction = _sessionlogAction;
            
            DeviceConnectionController.Logger = txt =>
            {
                LogManager.Trace("BTConnectHelper: " + txt);
            };
            
            PlatformIntegration.EnablePlatformLoggers(_logAction);
        }

        private bool _scanLogEnabled;
        /// <summary>
        /// Toggles rather than enables: each call flips the flag, so a second call routes
        /// discoverer messages back to an empty delegate.
        /// </summary>
        public void EnableScanLogging()
        {
            _scanLogEnabled = !_scanLogEnabled;
            if (_scanLogEnabled)
            {
                BluetoothPersistentDeviceDiscover.Logger = txt =>
                {
                    LogManager.Trace("BTPersistDiscover: " + txt);
                };
            }
            else
            {
                BluetoothPersistentDeviceDiscover.Logger = txt =>
                {
                };
            }
        }

        /// <summary>
        /// Installs empty delegates, not null, for the module, discoverer and connection loggers.
        /// EnableLoggers later restores the module and connection loggers but not the discoverer
        /// one, which only EnableScanLogging sets.
        /// </summary>
        public void DisableLoggers()
        {
            _logAction = txt =>
            {
            };

            BluetoothPersistentDeviceDiscover.Logger = txt => { };
            DeviceConnectionController.Logger = txt => { };
            
            PlatformIntegration.DisablePlatformLoggers();
        }

        public void BluetoothInitialize(FrameController frameController)
        {
            _logAction("BluetoothModule.Initalize");

            // Must come before InitializeControllers, because it fills DeviceConnector and
            // DeviceDiscoverer, from which the controllers are built.
            InitBlueTooth();

            InitializeControllers(frameController);
        }

        public void InitBlueTooth()
        {
            _logAction("Using Real Bluetooth.");
            BluetoothHardwareState.BluetoothAdministrator = new BluetoothHardwareStateImplementationNotImplemented();
            // The out parameters fill the public DeviceConnector and DeviceDiscoverer fields; the
            // returned daemon is null in mock mode.
            _btDesktopDaemon = PlatformIntegration.InitPlatform(_logAction, LocalCache, out DeviceConnector,
                out DeviceDiscoverer, UseMock);
            // Only a non-null daemon is handed to the legacy connection singleton, so in mock mode
            // that singleton is left untouched.
            if (_btDesktopDaemon != null) Assets.Scripts.Communication.Legacy.DeviceConnector.mobile.BluetoothConnection.instance.Daemon = _btDesktopDaemon;
            BluetoothHardwareState.SetLogLevel(0);
        }

        public void InitializeControllers(FrameController frameController)
        {
            // Each constructor below receives instances built on the lines above it, so reordering
            // these steps would pass nulls.
            _diveComputerDownloadHandlerFactory = new DiveComputerDownloadHandlerFactory(LocalCache);

            _storedDiveComputerController = new StoredDiveComputerController(
                _storedDiveComputerService, _customDiveComputerService);

            // The connection controller, watchdog, scanning widget, panels and background scanner
            // use this wrapper, not DeviceDiscoverer directly.
            BluetoothPersistentDeviceDiscover = new BluetoothPersistentDeviceDiscover(DeviceDiscoverer);
            // GetDiveLogs is passed as a callback, so the agents look up dive logs by serial
            // number on demand.
            _dcAgentContainerController = new DCAgentController(_storedDiveComputerController, _customDiveComputerService, _firmwareCache, GetDiveLogs);
            _deviceConnectionController = new DeviceConnectionController(
                DeviceConnector, BluetoothPersistentDeviceDiscover, _storedDiveComputerController,
                _diveComputerDownloadHandlerFactory, 
                _dcAgentContainerController, _firmwareCache);
            _agentWatchDog = new AgentWatchDog(BluetoothPersistentDeviceDiscover, _deviceConnectionController,
                _dcAgentContainerController);
          
            _bluetoothDeviceDiscovererScanningWidget
                .Init(BluetoothPersistentDeviceDiscover, _deviceConnectionController);

            // The panels get the stored controller's remove and list methods as delegates, not the
            // controller itself.
            _dcPanels = new DCPanels(frameController, _deviceConnectionController, _dcAgentContainerController,
                _firmwareCache, _diveComputerDownloadHandlerFactory, _customDiveComputerService,
                BluetoothPersistentDeviceDiscover,
                _storedDiveComputerController.RemoveDiveComputer, _storedDiveComputerController.GetStoredDiveComputers);

            _dcPanels.InitDiveComputerIMenuView(GetDiveLogs);

            // The predicate is true when any cached linked device has a ConnectionType equal to
            // (int)ConnectionType.BLE. For example, one BLE device among several makes it true,
            // and an empty list makes it false.
            _backgroundBluetoothLeScanner = 
                new BackgroundBluetoothLEScanner(BluetoothPersistentDeviceDiscover, 
                    _deviceConnectionController, _dcPanels, () =>
                {
                    return _storedDiveComputerController
                        .GetCachedLinkedDevices()
                        .Any(cld => cld.ConnectionType == (int)ConnectionType.BLE);
                });

            _diveComputerToaster = new DCNotifier(_toaster, _dcAgentContainerController, _deviceConnectionController, _dcImageLibrary);

            // This is a second subscription to the cache's load event: this one preloads agents,
            // while the one in BindFirmwareDataUpdates refreshes firmware data.
            LocalCache.OnLoadingProgressFinished += diveIds => UpdateOnDatabaseLoad();

            InitBluetoothChangeReset();
        }

        /// <summary>
        /// Runs after the cache has loaded. Agents are preloaded first, then the watchdog is told,
        /// then the stored and custom dive computer records are updated.
        /// </summary>
        private void UpdateOnDatabaseLoad()
        {
            _dcAgentContainerController.PreloadDCAgents();
            _agentWatchDog.OnDatabaseLoaded();
            CustomDiveComputerService.DBRecordUpdates(_storedDiveComputerService, _customDiveComputerService);
        }
        
        /// <summary>
        /// Returns null while the cache is still loading, so callers must tell null (not ready)
        /// apart from an empty list (no matching dives).
        /// </summary>
        private List<DiveLog> GetDiveLogs(long serialNumber)
        {
            if (LocalCache.IsLoading()) return null;
            // Skips null entries and compares each log's serial number after casting it to long.
            // For example, with serialNumber 1234, only logs whose serial converts to 1234 are
            // returned.
            return LocalCache.GetDiveLogList().Where(log => log != null && (long)DiveLogSerialNumberUtil.GetSerialNumber(log) == serialNumber).ToList();
        }

        /// <summary>
        /// For each agent, the invalidated ids are removed from its successful downloads, and its
        /// cache callback is invoked if one is set.
        /// </summary>
        private void OnDivesAdded(object sender, InvalidateEvent<string> ids)
        {
            foreach (var dcAgent in _dcAgentContainerController.GetAgentList())
            {
                dcAgent.DownloadsManagement.RemoveFromSuccess(ids.Ids);
                dcAgent.CacheInterface.OnDivesAdded?.Invoke();
            }
        }

        private DCAgentController _dcAgentContainerController;
        public IDeviceDiscoverer DeviceDiscoverer;
        public IDeviceConnector DeviceConnector;
        public BluetoothPersistentDeviceDiscover BluetoothPersistentDeviceDiscover;
        private Action<string> _logAction;

        private DeviceConnectionController _deviceConnectionController;
        private BackgroundBluetoothLEScanner _backgroundBluetoothLeScanner;
        private Action<string> _sessionlogAction;
        private CustomDiveComputerService _customDiveComputerService;
        private StoredDiveComputerController _storedDiveComputerController;
        private NotificationController _toaster;
        private AgentWatchDog _agentWatchDog;
        private DCNotifier _diveComputerToaster;
        private ILocalCache LocalCache;
        private StoredDiveComputerService _storedDiveComputerService;
        /// <summary>
        /// Null in mock mode; disposed on quit.
        /// </summary>
        private BTDesktopDaemon _btDesktopDaemon;
        /// <summary>
        /// Requires Initialize to have run, because _dcPanels is used without a check.
        /// </summary>
        public void SetCloseOverlay(Action overlayClose)
        {
            _dcPanels.DiveComputerView.SetCloseOverlay(overlayClose);
        }
        /// <summary>
        /// Every step is null-conditional, so quitting before Initialize has finished does not
        /// throw. Scanning stops first, then known devices are disconnected, then the controller
        /// and the daemon are disposed.
        /// </summary>
        private void OnApplicationQuit()
        {
            BluetoothPersistentDeviceDiscover?.StopScan();
            _deviceConnectionController?.DisconnectAllKnownDevices();
            _deviceConnectionController?.Dispose();
            _btDesktopDaemon?.Dispose();
        }
        
        /// <summary>
        /// Unity's focus hook; it passes the background scanner, the discoverer and the cache on to
        /// the platform layer.
        /// </summary>
        public void OnApplicationFocus(bool hasFocus)
        {
            PlatformIntegration.OnFocusChanged(hasFocus, _backgroundBluetoothLeScanner, BluetoothPersistentDeviceDiscover, LocalCache);
        }

        public DCAgentController GetAgentController()
        {
            return _dcAgentContainerController;
        }

        private DCPanels _dcPanels;
        private DiveComputerDownloadHandlerFactory _diveComputerDownloadHandlerFactory;

        /// <summary>
        /// Called at the end of InitializeControllers to set up the Bluetooth settings alert
        /// observer.
        /// </summary>
        public void InitBluetoothChangeReset()
        {
            SettingBluetoothAlertPromptObserver.Init();
        }
    }
}
