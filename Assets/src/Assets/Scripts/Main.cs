/*
 * Unity entry component that builds the app's service graph once the logic scene is loaded. Start
 * waits one frame, makes sure the logic scene is loaded, waits half a second and then runs Init.
 * Init creates the shared SQLite connection reference, the local cache and the services in a fixed
 * order, because later steps take objects that earlier steps created. It ends by handing
 * everything to the IPlatformUIController on the same GameObject and starting the last active
 * user. Lifecycle callbacks pass pause to the sync watchdog and focus to ApplicationFocusChanged,
 * and OnDestroy closes the data connection and disposes the sync objects.
 */
using Assets.Scripts.Communication.Cloud;
using Assets.Scripts.DiveLogStatistics.Common;
using Assets.Scripts.Persistence.LocalCache;
using Assets.Scripts.Profile;
using Assets.Scripts.Sync;
using Assets.Scripts.Sync.SyncV4;
using Assets.Scripts.UI.Helpers;
using Assets.Scripts.UI.GUI.CommonUI.Sync;
using Assets.Scripts.UI.Scene;
using Assets.Scripts.UI.ViewState;
using Assets.Scripts.Utility;
using Assets.Scripts.Utility.Fixups;
using Assets.QuabeRix.App.ConfigData;
using Assets.QuabeRix.Modules.Analytics.AppBehaviour;
using Assets.QuabeRix.Modules.Location.Integrations.DataService;
using Assets.QuabeRix.Modules.Location.LocationCore.Geolocations;
using Assets.QuabeRix.Modules.Location.LocationCore.Geolocations.DiveSites;
using Assets.QuabeRix.Modules.Location.LocationCore.Geolocations.DiveSites.Persistence;
using Assets.QuabeRix.Modules.Location.LocationCore.Geolocations.DiveSites.QUARAREL;
using Assets.QuabeRix.Modules.UDDF.UDDFImport.ImportUtils;
using Assets.QuabeRix.Modules.OEMs.Albevia;
using ezobjectpools;
using QuabeRix.App;
using QuabeRix.Modules.AutoComplete;
using QuabeRix.Modules.DiveComputer;
using QuabeRix.Modules.DiveComputer.Firmware.FirmwareData;
using QuabeRix.Modules.DiveComputer.Legacy.CommandManager;
using QuabeRix.Modules.DiveComputer.Persistence;
using QuabeRix.Modules.DiveLogPanels;
using QuabeRix.Modules.ImageCapture;
using QuabeRix.Modules.UserProfile.Panels.UserAccountMainController;
using QuabeRix.Neptune;
using QuabeRix.Neptune.NSQLLite;
using QuabeRix.Neptune.Sync;
using QuabeRix.TELBETEC.Widgets.Notification;
using QuabeRix.TELBETEC.Frames;
using RalbeVia;
using QUARITOR.RemoteTime;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using CustomDiveComputerService = QuabeRix.Modules.DiveComputer.Persistence.CustomDiveComputerService;
using UnityEngine.UI;
using LogData = Assets.Scripts.Persistence.LocalCache.LogData;

namespace Assets.Scripts
{
    public class Main : MonoBehaviour
    {
        /// <summary>
        /// Raised from OnApplicationFocus with the new focus state, before the new-app check is
        /// scheduled.
        /// </summary>
        public static event Action<bool> ApplicationFocusChanged;

        private SelectionStateController _selectionStateController;
        private UserAccounts _userProfiles;
        private LambdAuthLogin _lambdAuthLogin;
        private CloudService _cloudService;
        private ProfileController _profileController;
        private SQLiteConnectionReference UserDBSQLReference;
        private ILocalCache _localCache;
        private StoredDiveComputerService _storedDiveComputerService;
        private CustomDiveComputerService _customDiveComputerService;
        private DiveSiteRepository _diveSiteRepository;
        private QUARARELDiveSites _quararelDiveSites;
        private UpsertDiveLogIntegrator _upsertDiveLogIntegrator;
        private NeptuneService _neptuneService;
        private SWCNSQL _swcNSQL;
        private SWCNeptuneSync _neptuneSWCSync;
        private SyncController _syncController;
        private SyncThreadController _syncThreadController;
        private AutoSyncWatchDog _autoSyncWatchDog;
        private FrameController _frameController;

        private void Awake()
        {
            // Made in Awake so the frame controller already exists when the delayed Init passes it
            // to the platform UI controller.
            _frameController = new FrameController(new FrameStackController(), new FrameLookup());
        }

        public async void Start()
        {
            // Any exception from the waits, the scene load or Init is caught here and shown as a
            // critical startup error. Start is async void, so no caller could observe the
            // exception otherwise.
            try
            {
                await IEnumeratorAwaitExtensions
                         .GetAwaiter(new WaitForUpdate()); //Start the scene on the next frame to ensure Awake order

                await SceneHelper.EnsureLogicSceneLoadedAsync();

                await IEnumeratorAwaitExtensions.GetAwaiter(new WaitForSeconds(.5f));

                Init();
                // The same delayed check is also scheduled each time the app regains focus.
                StartCoroutine(DelayAndCheckForNewApp());
            }
            catch (Exception e)
            {
                ApplicationDialogues.ShowCriticalStartupError(e);
            }
        }

        public void OnDestroy()
        {
            LogManager.Trace("Disposing.");
            (_localCache?.GetActiveDataService())?.CloseConnection();
            _autoSyncWatchDog?.Dispose();
            _syncController?.Dispose();
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            _autoSyncWatchDog?.OnPause(pauseStatus);
        }

        private void OnApplicationFocus(bool hasFocus)
        {
            ApplicationFocusChanged?.Invoke(hasFocus);
            if (hasFocus)
            {
                StartCoroutine(DelayAndCheckForNewApp());
            }
        }

        private IEnumerator DelayAndCheckForNewApp()
        {
            yield return new WaitForSeconds(5);
            // After the five-second wait the check is queued through DialogManagerTool instead of
            // being shown at once.
            DialogManagerTool.Add(() => NewAppSupport.CheckForNewApp());
        }

        private void Init()
        {
            SWCApp.Init();
            AppBehaviourAnalyticsTracker.InitializeAnalytics();

            // Start reachable routine - after SWCApp has been init
            FindFirstObjectByType<InternetVerifier>()?.StartReachableRoutine();
            I2.Loc.LocalizationManager.InitializeIfNeeded();
            CalendarLinkerFixup.InitCalendarCrashFix();

            // The same connection reference is shared by the SQL wrapper, the local cache and both
            // dive computer services.
            UserDBSQLReference = new SQLiteConnectionReference();
            _neptuneService = new NeptuneService();
            _swcNSQL = new SWCNSQL(UserDBSQLReference);
            _localCache = LocalCacheInitializer.CreateNewLocalCache(UserDBSQLReference);

            // With no local cache, Init stops here: no settings, repository, sync or UI are set
            // up, and the remaining fields stay null. OnDestroy and OnApplicationPause tolerate
            // those nulls.
            if (_localCache == null)
            {
                return;
            }
            Settings.Initialize();

            var selectionState = SelectionState.Instance;
            
            // The repository and the computer services must exist before SetFilterActions. The
            // repository method group binds to the instance that exists now, while the lambda
            // reads _customDiveComputerService each time it is called.
            SetupDiveSiteRepository();
            InitDiveComputerServices();
            selectionState.SetFilterActions(
                _diveSiteRepository.GetLocationsWithName,
                () => _customDiveComputerService.GetComputers());


            // The order below matters. The sync controllers use _cloudService from
            // InitUserProfileAndCloud, the profile controller uses _syncController, the watchdog
            // uses both, and the UI controller receives all of them.
            InitFirmwareDataSupport();
            InitCommandManager(_localCache);
            InitUserProfileAndCloud();
            InitAutoSyncController();
            InitProfileController();
            InitSelectionStateControllers(selectionState);
            InitSyncWatchdog();
            InitDeepLinkHandler();
            WireRemoteDateTime();
            ConfigDataSetController.PopulateConfigs();
            var platformUIController = InitPlatformUIController(selectionState);
            // Runs only after the UI controller has been initialized, because it uses the profile
            // view that Initialize set up.
            platformUIController.GetProfileControllerViewManager().StartLastActiveUser();
        }

        private void InitDeepLinkHandler()
        {
            // The handler reads _userProfiles when a link arrives, so it picks up the last active
            // user at that moment.
            Application.deepLinkActivated += url =>
            {
                DeepLinkService.onDeepLinkActivated(url, _userProfiles.GetLastActiveUser());
            };
        }

        private void InitUserProfileAndCloud()
        {
            // The device id is assigned before UserAccounts is created.
            UserAccount.UniqueDeviceId = Settings.DeviceUniqueIdentifier;
            _userProfiles = new UserAccounts();
            _cloudService = new CloudService();

            _cloudService.Initialize();
        }

        private void SetupDiveSiteRepository()
        {
            //create the master .db
            IStoreDiveSites masterDb = NeptuneDiveSiteStoreInterface.CreateDiveSiteStore(DiveSiteDBFactory.GetUserDiveSiteDBPath());
            _diveSiteRepository = new DiveSiteRepository(masterDb, null, null);

            //create detector and QUARAREL generator
            _quararelDiveSites = new QUARARELDiveSites(DiveSiteDBFactory.GetLocationDataPath());
            // The one QUARARELDiveSites instance serves as both the geolocation source and the
            // dive-site lookup.
            var locationList = new IWantAGeolocation[] { _quararelDiveSites };
            var lookupList = new IWantADiveSite[] { _quararelDiveSites };

            //create the repository from parts
            _diveSiteRepository = new DiveSiteRepository(masterDb, locationList, lookupList);
            // Static assignment, so UDDF imports resolve sites through this same repository.
            UDDFDiveLogDetailsImporter.DiveSiteRepository = _diveSiteRepository;
           
            //create the integrator for the repository
            _upsertDiveLogIntegrator = new UpsertDiveLogIntegrator(_localCache, _diveSiteRepository);

            //setup the callback
            DataService.OnUpsertDiveDetailsSiteUpdate += UpsertDiveSiteData;

            // The persistence path is repointed on a profile switch, using the new profile's data
            // path. On a sync item update it is repointed to the path DiveSiteDBFactory gives at
            // that moment, and the event's ids are not used.
            ProfileController.OnProfileSwitch += UpdateDiveSiteDataPath;
            NeptuneDiveSiteStoreInterface.OnSyncItemUpdatedEvent += ids =>
            {
                var masterDb = NeptuneDiveSiteStoreInterface.CreateDiveSiteStore(DiveSiteDBFactory.GetUserDiveSiteDBPath());
                _diveSiteRepository.UpdatePersistencePath(masterDb);

            };
        }

        private void UpdateDiveSiteDataPath(object sender, ProfileController.ProfileSwitchEvent profileSwitchEvent)
        {
            // The store path is the new profile's DataPath combined with the dive-site database
            // file name.
            var activeDiveSiteDb = NeptuneDiveSiteStoreInterface.CreateDiveSiteStore(Path.Combine(profileSwitchEvent.NewProfileModel.Config.DataPath, DiveSiteDBFactory.DiveSiteDatabaseName));
            _diveSiteRepository.UpdatePersistencePath(activeDiveSiteDb);
        }

        private void InitSelectionStateControllers(SelectionState selectionState)
        {
            _selectionStateController = new SelectionStateController();
            _selectionStateController.Initialize(selectionState, _localCache);
        }

        private void UpsertDiveSiteData(string logId)
        {
            // This uses the integrator built in SetupDiveSiteRepository, which writes through
            // _localCache and _diveSiteRepository.
            _upsertDiveLogIntegrator.UpdateSiteDataOnUpsertedLog(logId);

        }

        private void InitDiveComputerServices()
        {
            _storedDiveComputerService = new StoredDiveComputerService(UserDBSQLReference);
            _customDiveComputerService = new CustomDiveComputerService(UserDBSQLReference, 2u);
        }

        private IPlatformUIController InitPlatformUIController(SelectionState selectionState)
        {
            var notificationController = NotificationController.Load();
            ImageCaptureFrame.Load();

            var statsController = new DiveLogStatisticsController();
            statsController.Initialize(new MobileStatisticRowsFactory(), _localCache, selectionState);
            // This needs an IPlatformUIController component on this GameObject; if there is none,
            // the cast gives null and the Initialize call below throws.
            var platformUIController = (IPlatformUIController)GetComponent(typeof(IPlatformUIController));

            platformUIController.Initialize(_profileController, _localCache, _storedDiveComputerService,
                _customDiveComputerService, _userProfiles, selectionState, _diveSiteRepository,
                statsController, _syncThreadController, this, notificationController, _autoSyncWatchDog, _frameController);
            return platformUIController;
        }

        private void InitAutoSyncController()
        {
            _neptuneSWCSync = new SWCNeptuneSync(_swcNSQL.NSQL);
            _syncThreadController = new SyncThreadController(_cloudService, _localCache, _neptuneSWCSync);
            _syncController = new SyncController(_syncThreadController, _localCache, _cloudService);
        }

        private void InitProfileController()
        {
            _profileController = new ProfileController();
            _profileController.Initialize(_localCache, _userProfiles, _syncController, UserDBSQLReference);
        }

        private void InitSyncWatchdog()
        {
            // The cast needs the cache from LocalCacheInitializer to be the concrete LocalCache
            // type, and it throws otherwise.
            _autoSyncWatchDog = new AutoSyncWatchDog(_profileController, _syncController, _syncThreadController, _neptuneSWCSync, _userProfiles, (LocalCache)_localCache, 3000f);
        }

        private void InitCommandManager(ILocalCache cache)
        {
            // This needs a CommandManager in the loaded scenes. The callback imports the file,
            // reloads the imported dives marked as a local change, and returns their ids.
            FindFirstObjectByType<CommandManager>()
                 .Init((path) =>
                       {
                           var importedIds = LogData.ImportDiveUtil.ImportSwLogFile(cache, path);
                           cache.ReloadDives(importedIds, InvalidateEvent<string>.ChangeSources.Local);
                           return importedIds;
                       });
        }

        private void InitFirmwareDataSupport()
        {
            try
            {
                // A failure here is only logged, and startup goes on without firmware data.
                FirmwareDataSupport.Startup(FirmwareDataUtility.GetFirmwareDataCombined());
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        private void WireRemoteDateTime()
        {
            // The data service and the cache both get the same clock, RemoteDateTime.UtcNow.
            _localCache.GetActiveDataService().SetDateTimeCallback(() => RemoteDateTime.UtcNow);
            ((LocalCache) _localCache).SetDateTimeCallback(() => RemoteDateTime.UtcNow);
            RemoteDateObserver.Init();
            TriggerGetServerStatusAsync();
        }

        /// <summary>
        /// Fire-and-forget, and public static so it can be triggered from elsewhere. It sends the
        /// current UTC time in epoch milliseconds.
        /// </summary>
        public static async void TriggerGetServerStatusAsync()
        {
            await CloudServiceUnAuth.GetServerStatusAsync(CalraTo.DateTimeExtensions.EpochTotalMilliseconds(DateTime.UtcNow));
        }
    }
}
