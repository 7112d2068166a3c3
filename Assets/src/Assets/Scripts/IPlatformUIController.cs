/*
 * Declares what a platform UI must offer. It receives every shared service in a single Initialize
 * call, and it exposes its account view manager and a debug log text.
 */
using Assets.Scripts.DiveLogStatistics.Common;
using Assets.Scripts.Persistence.LocalCache;
using Assets.Scripts.Profile;
using Assets.Scripts.Sync;
using Assets.Scripts.Sync.SyncV4;
using Assets.Scripts.UI.ViewState;
using Assets.QuabeRix.Modules.Location.LocationCore.Geolocations.DiveSites;
using QuabeRix.Modules.DiveComputer.Persistence;
using QuabeRix.Modules.UserProfile.Panels.UserAccountMainController;
using QuabeRix.TELBETEC.Frames;
using QuabeRix.TELBETEC.Widgets.Notification;
using RalbeVia;
using UnityEngine;
using CustomDiveComputerService = QuabeRix.Modules.DiveComputer.Persistence.CustomDiveComputerService;

namespace Assets.Scripts
{
    /// <summary>
    /// The desktop or mobile UI that Main builds once every service exists.
    /// </summary>
    public interface IPlatformUIController
    {
        /// <summary>
        /// Every dependency arrives in this one call, so an implementation has none of them before
        /// it runs. coroutineRunner is a MonoBehaviour, the Unity type that can start coroutines,
        /// which the controller itself need not be.
        /// </summary>
        void Initialize(ProfileController profileController, ILocalCache localCache, StoredDiveComputerService storedDiveComputerService,
            CustomDiveComputerService customDiveComputerService, UserAccounts userAccounts, SelectionState selectionState, DiveSiteRepository diveSiteRepository,
            DiveLogStatisticsController statsController, SyncThreadController syncThreadController, MonoBehaviour coroutineRunner, NotificationController notifier,
            AutoSyncWatchDog autoSyncWatchDog, FrameController frameController);

        UserAccountMainController GetProfileControllerViewManager();

        /// <summary>
        /// Returns the collected debug output as one string.
        /// </summary>
        string GetDebugLog();
    }
}
