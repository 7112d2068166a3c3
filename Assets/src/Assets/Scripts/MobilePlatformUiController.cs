/*
 * Mobile implementation of IPlatformUIController, which Main calls once through Initialize with
 * the shared services. Initialize wires the sync UI, the profile view, the autocomplete index, the
 * session logger, the dive log panels, the optional Albevia components and the Bluetooth module.
 * It then gives the home navigator its five views. A SessionLogger collects the Bluetooth module's
 * messages and traces each one, and GetDebugLog returns them as formatted text.
 */
using Assets.Scripts.DiveLogStatistics.Common;
using Assets.Scripts.Profile;
using Assets.Scripts.Sync;
using Assets.Scripts.UI.GUI;
using Assets.Scripts.UI.GUI.Desktop.HeaderMenu;
using Assets.Scripts.Sync.SyncV4;
using Assets.Scripts.UI.GUI.Mobile;
using Assets.QuabeRix.Modules.Location.LocationCore.Geolocations.DiveSites;
using Assets.QuabeRix.Modules.OEMs.Albevia;
using Assets.QuabeRix.Modules.OEMs.Albevia.Export;
using QuabeRix.Modules.AutoComplete;
using QuabeRix.Modules.DiveComputer;
using QuabeRix.Modules.DiveComputer.Persistence;
using QuabeRix.Modules.DiveLogPanels;
using QuabeRix.Modules.MoreSettings;
using QuabeRix.Modules.UserProfile.Panels.UserAccountMainController;
using CalraTo;
using QuabeRix.TELBETEC.Widgets.Notification;
using QuabeRix.TELBETEC.Frames;
using RalbeVia;
using UnityEngine;
using CustomDiveComputerService = QuabeRix.Modules.DiveComputer.Persistence.CustomDiveComputerService;
using Assets.Scripts.Persistence.LocalCache;
using Assets.Scripts.UI.GUI.CommonUI.Sync;
using Assets.Scripts.UI.ViewState;
using Assets.Scripts.Utility.Logging;

namespace Assets.Scripts
{
    public class MobilePlatformUiController : MonoBehaviour, IPlatformUIController
    {
        [Header("Navigator")]
        public HomeNavigationController HomeNavigationController;

        [Header("Common Canvas")]
        [Tooltip("Used for main window hot loaded parent")]
        public RectTransform CommonCanvasRect;
        
        [Header("References - Panels")]

        [SerializeField]
        private UserAccountMainController _profileControllerView;

        [Header("References - Other Controllers")]
        private AutoCompleteController _autoCompleteController;

        [SerializeField]
        private DiveComputerModule BluetoothModule;

        /// <summary>
        /// Created in SetupSessionLogger during Initialize; the Bluetooth logging callback and
        /// GetDebugLog both use it.
        /// </summary>
        private SessionLogger _sessionLogger;

        public void Initialize(ProfileController profileController,
            ILocalCache localCache,
            StoredDiveComputerService storedDiveComputerService,
            CustomDiveComputerService customDiveComputerService,
            UserAccounts userAccounts,
            SelectionState selectionState,
            DiveSiteRepository diveSiteRepository,
            DiveLogStatisticsController statsController,
            SyncThreadController syncThreadController,
            MonoBehaviour coroutineRunner,
            NotificationController toastScroller,
            AutoSyncWatchDog autoSyncWatchDog,
            FrameController frameController)
        {
            // Throws if no SyncUiController is in the loaded scenes; Albevia objects below are
            // optional and skipped when absent.
            FindObjectOfType<SyncUiController>().Init(autoSyncWatchDog, syncThreadController, userAccounts, toastScroller );
            // The view is initialized here because its UserProfileViewIMenuView is read further
            // down.
            _profileControllerView.Init(profileController, userAccounts, syncThreadController, localCache, frameController);

            _autoCompleteController = new AutoCompleteController(5);
            // The index is rebuilt from the whole dive log list on each cache invalidation, so it
            // stays empty until the first one.
            localCache.Invalidated += (_, _) =>
                _autoCompleteController.BuildIndex(localCache.GetDiveLogList());

            // Runs before BluetoothModule.Initialize so _sessionLogger exists by the time the
            // logging callback can fire.
            SetupSessionLogger();
            
            var diveLogPanels = new MobileDiveLogPanels(frameController, localCache, selectionState, diveSiteRepository, statsController, customDiveComputerService);
            
            // The null-conditional means the Albevia controller is set up only when one is present
            // in the scene.
            FindObjectOfType<AlbeviaController>()?.Init(localCache, selectionState, userAccounts);

            BluetoothModule.Initialize(localCache,
                storedDiveComputerService,
                customDiveComputerService,
                frameController,
                toastScroller,
                (msg) =>
                {
                    _sessionLogger.Log(msg);
                });

            // Only runs if this GameObject has an AlbeviaDiveLogExport component.
            GetComponent<AlbeviaDiveLogExport>()?.Init(localCache, selectionState, userAccounts);
            
            HomeNavigationController.Initialize(new []
            {
                diveLogPanels.DiveFeedView,
                diveLogPanels.DiveStatsView,
                BluetoothModule.GetMenuView(),
                _profileControllerView.UserProfileViewIMenuView,
                MoreSettingsPanels.SetupMorePanel(),
            });
        }


        public UserAccountMainController GetProfileControllerViewManager()
        {
            return _profileControllerView;
        }
        
        private void OnApplicationFocus(bool hasFocus)
        {
        }

        private void SetupSessionLogger()
        {
            _sessionLogger = new SessionLogger(100);
            // Each logged message is also written to the trace log with a prefix.
            _sessionLogger.OnLog += OnLog;
        }

        private void OnLog(string message)
        {
            LogManager.Trace("NewBluetoothLog: " + message);
        }

        public string GetDebugLog()
        {
            // This throws if called before Initialize, because _sessionLogger is only created
            // there.
            return _sessionLogger.GetStringLog("[{0}] {1}.{2}: {3}\n");
        }
    }
}
