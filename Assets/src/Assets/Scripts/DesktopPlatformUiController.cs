/*
 * Wires up the desktop UI once its services exist. Initialize hands the shared services to the
 * sync UI, autocomplete, dive list, statistics view, dive display panels and profile view. It then
 * starts the DPI watch dog and the cloud update check, and creates a session logger before the
 * dive computer module so that the module's log callback has a target. Next it builds the header
 * menu from panel factories and the profile and dive computer views, and finally sets up the tips
 * and Albevia controllers. DiveDeleter confirms and deletes the dives currently selected in
 * SelectionState from the local cache.
 */
using System;
using System.Linq;
using Assets.Scripts.DiveLogStatistics.Common;
using Assets.Scripts.DiveLogStatistics.Desktop;
using Assets.Scripts.Persistence.LocalCache;
using Assets.Scripts.Profile;
using Assets.Scripts.Sync;
using Assets.Scripts.Sync.SyncV4;
using Assets.Scripts.UI;
using Assets.Scripts.UI.GUI;
using Assets.Scripts.UI.GUI.CommonUI.Sync;
using Assets.Scripts.UI.GUI.Desktop;
using Assets.Scripts.UI.GUI.Desktop.HeaderMenu;
using Assets.Scripts.UI.ViewState;
using Assets.Scripts.Utility.Logging;
using QuabeRix.Modules.DiveComputer;
using QuabeRix.Modules.DiveComputer.Persistence;
using QuabeRix.Modules.DiveDetails;
using Assets.QuabeRix.Modules.Location.LocationCore.Geolocations.DiveSites;
using Assets.QuabeRix.Modules.OEMs.Albevia;
using I2.Loc;
using MaterialUI;
using QuabeRix.App.CloudUpdate;
using QuabeRix.Modules.AutoComplete;
using QuabeRix.Modules.DesktopPanels;
using QuabeRix.Modules.MoreSettings;
using QuabeRix.Modules.UserProfile.Panels.UserAccountMainController;
using QuabeRix.TELBETEC.Frames;
using QuabeRix.TELBETEC.Widgets.Notification;
using RalbeVia;
using SWC_CONSOLE_SCHEMA;
using UnityEngine;
using CustomDiveComputerService = QuabeRix.Modules.DiveComputer.Persistence.CustomDiveComputerService;

namespace Assets.Scripts {
    /// <summary>
    /// This class is actually field view Desktop here or is Desktop Panels Controller
    /// </summary>
    ///
    // ReSharper disable once InconsistentNaming
    public class DesktopPlatformUiController : MonoBehaviour,
        IPlatformUIController
    {
        #region References - Menus

        [Header("References - Menus")]
        public HeaderMenu HeaderMenu;
        [SerializeField] private NoDivesTipsUI NoDivesTipsUi;
        [SerializeField] private DiveDisplayPanelController _diveDisplayPanelController;
        [SerializeField] private UserAccountMainController _profileControllerView;
        /// <summary>
        /// Found in the scene during Initialize rather than serialized, and shared with the DPI
        /// watch dog.
        /// </summary>
        private MainAutoCompleteController _mainAutoCompleteController;
        [SerializeField] private DesktopDiveList _desktopDiveList;
        [SerializeField] private DesktopDiveLogStatisticsView _statsView;
        public CloudUpdateManager CloudUpdateManager;
        [SerializeField] private DiveComputerModule BluetoothModule;

        #endregion

        private SessionLogger _sessionLogger;

        public void Initialize(ProfileController profileController, ILocalCache localCache, StoredDiveComputerService storedDiveComputerService,
            CustomDiveComputerService customDiveComputerService, UserAccounts userAccounts, SelectionState selectionState, DiveSiteRepository diveSiteRepository,
            DiveLogStatisticsController statsController, SyncThreadController syncThreadController, MonoBehaviour coroutineRunner, NotificationController notifier,
            AutoSyncWatchDog autoSyncWatchDog, FrameController frameController)
        {
            //Sync
            FindObjectOfType<SyncUiController>().Init(autoSyncWatchDog, syncThreadController, userAccounts, notifier);

            // FindObjectOfType returns null when no such object exists, and in that case the next
            // call throws and the rest of Initialize is skipped.
            _mainAutoCompleteController = FindObjectOfType<MainAutoCompleteController>();
            // This same instance goes to ApplicationWatchDog.Init below, which takes its Canvas
            // for DPI scaling.
            _mainAutoCompleteController.InitController(localCache);

            _desktopDiveList.Initialize(localCache, customDiveComputerService, selectionState, diveSiteRepository);

            // The controller is given its view here instead of the view finding the controller.
            statsController.SetView(_statsView);

            _diveDisplayPanelController.InitializePanelControllers(localCache, selectionState, diveSiteRepository);

            _profileControllerView.Init(profileController, userAccounts, syncThreadController, localCache, frameController);

            //HeaderMenu
            GetComponent<ApplicationWatchDog>().Init(_mainAutoCompleteController);
            CloudUpdateManager.InitCheck();

            // Must come before the module setup, whose log lambda reads _sessionLogger when each
            // message arrives.
            SetupSessionLogger();
            BluetoothModule.Initialize(localCache, storedDiveComputerService, customDiveComputerService, frameController, notifier, (msg) =>
            {
                _sessionLogger.Log(msg);
            });

            // The file frame is built first because it is the first panel passed to
            // HeaderMenu.Initialize.
            DeferredFrame fileFrame = DestopHeaderPanelsFactory.SetupFileMenu(coroutineRunner, localCache, userAccounts);

            // Seven panels are passed in: two come from the profile controller, one from the dive
            // computer module, and the rest from the panel factories.
            HeaderMenu.Initialize(fileFrame, _profileControllerView.UserProfileViewIMenuView,BluetoothModule.GetMenuView(), _profileControllerView.UserProfileHubView,
                DestopHeaderPanelsFactory.SetupLayoutMenu(), MoreSettingsPanels.SetupSettingsMenu(), MoreSettingsPanels.SetupAboutMenu());
            // Must follow HeaderMenu.Initialize so the module gets a header menu that is already
            // set up.
            BluetoothModule.SetCloseOverlay(HeaderMenu.CloseOverlay);

            NoDivesTipsUi?.Initialize(localCache, userAccounts, selectionState, profileController);

            // Expects an AlbeviaController somewhere in the scene. FindAnyObjectByType returns
            // whichever instance it finds first.
            FindAnyObjectByType<AlbeviaController>().Init(localCache, selectionState, userAccounts);
        }

        private void SetupSessionLogger()
        {
            _sessionLogger = new SessionLogger(100);
            // Every message logged through the session logger is also echoed to LogManager by
            // OnLog.
            _sessionLogger.OnLog += OnLog;
        }

        private void OnLog(string message)
        {
            CalraTo.LogManager.Trace("NewBluetoothLog: " + message);
        }

        public string GetDebugLog()
        {
            // The four placeholders are filled by SessionLogger for each stored entry, and each
            // entry ends in a newline.
            return _sessionLogger.GetStringLog("[{0}] {1}.{2}: {3}\n");
        }

        public UserAccountMainController GetProfileControllerViewManager() {
            return _profileControllerView;
        }

    } //EoF.class

    /// <summary>
    /// Asks the user to confirm deleting the dives selected in the SelectionState singleton, then
    /// deletes them from the local cache. An optional callback runs afterwards.
    /// </summary>
    public class DiveDeleter {
        private ILocalCache _localCache;
        private Action _onConfirmDelete;

        public DiveDeleter(ILocalCache localCache) {
            _localCache = localCache;
        }

        /// <summary>
        /// Replaces any earlier callback, so only the most recent one runs after a delete.
        /// </summary>
        public void SetConfirmAction(Action confirmAction) {
            _onConfirmDelete = confirmAction;
        }

        public void ShowDeleteDialog() {
            var diveIds = SelectionState.Instance.SelectedDives;
            // With nothing selected, only an error alert appears and no confirmation is offered.
            if (diveIds.Count == 0) {
                DialogManager.ShowAlert(ScriptLocalization.file.please_select_before_delete, ScriptLocalization.file.no_dives_selected,
                    MaterialIconHelper.GetIcon(MaterialIconEnum.ERROR));
                return;
            }

            // For several dives, the count goes into the title. For example, 3 selected dives fill
            // f_delete_dives_0 with 3.
            if (diveIds.Count > 1) {
                DialogManager.ShowAlert(ScriptLocalization.common.are_you_sure, deleteCurrentSelection,
                    ScriptLocalization.common.yes,
                    string.Format(ScriptLocalization.file.f_delete_dives_0, diveIds.Count),
                    MaterialIconHelper.GetIcon(MaterialIconEnum.DELETE),
                    () => { }, ScriptLocalization.common.cancel);
            }
            else {
                // For exactly one dive, its log is loaded so that the title can show the dive
                // number.
                var diveLog = _localCache.GetDiveLog(diveIds[0]);
                DialogManager.ShowAlert(ScriptLocalization.common.are_you_sure, deleteCurrentSelection,
                    ScriptLocalization.common.yes,
                    string.Format(ScriptLocalization.file.f_delete_dive_0, ExtendedCoreParserUtilities.DiveLogMetaDataResolver.GetDiveNumber(diveLog)),
                    MaterialIconHelper.GetIcon(MaterialIconEnum.DELETE),
                    () => { }, ScriptLocalization.common.cancel);
            }
        }

        /// <summary>
        /// Reads the selection when the user confirms, not when the dialog opened, so any selection
        /// change made in between is what gets deleted.
        /// </summary>
        private void deleteCurrentSelection() {
            // ToArray copies the ids before the selection is cleared, so the delete still receives
            // them even if SelectedDives is the collection that ClearSelectedDives empties.
            var selectedDiveIds = SelectionState.Instance.SelectedDives.ToArray();
            SelectionState.Instance.ClearSelectedDives();

            _localCache.Delete(selectedDiveIds.ToList());
            // Runs the callback set through SetConfirmAction after the cache delete call returns.
            _onConfirmDelete.InvokeIfNotNull();
        }
    }
}
