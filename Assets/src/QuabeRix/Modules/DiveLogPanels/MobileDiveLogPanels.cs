/*
 * Builds the mobile dive-log screens: a statistics panel, a dive details frame, a dive feed frame
 * and a tablet two-column updater. The stats panel is a DeferredFrame built from a factory that
 * loads its prefab, binds the view to the statistics controller and unbinds it on close. The
 * details and feed frames load at once and start hidden; selecting dives opens details, and
 * opening the feed refreshes it. Setup order matters: the feed is handed the stats panel's Open,
 * and the tablet updater needs both frames.
 */
using Assets.Scripts.DiveLogStatistics.Common;
using Assets.Scripts.DiveLogStatistics.Mobile;
using Assets.Scripts.Persistence;
using Assets.Scripts.Persistence.LocalCache;
using Assets.Scripts.UI;
using Assets.Scripts.UI.GUI.Desktop.HeaderMenu;
using Assets.Scripts.UI.ViewState;
using Assets.QuabeRix.Modules.CardFeedDiveLogs.View;
using Assets.QuabeRix.Modules.Location.LocationCore.Geolocations.DiveSites;
using QuabeRix.Modules.DiveComputer.Persistence;
using QuabeRix.Modules.DiveDetails;
using QuabeRix.TELBETEC.Frames;
using UnityEngine;
using CustomDiveComputerService = QuabeRix.Modules.DiveComputer.Persistence.CustomDiveComputerService;

namespace QuabeRix.Modules.DiveLogPanels
{
    public class MobileDiveLogPanels
    {
        /// <summary>
        /// Prefab names passed to FrameInstantiator.Load.
        /// </summary>
        private const string FAB_DIVE_DETAILS_NAME = "FAB_Frame_Mobile_Root_DiveDetails";
        private const string FAB_DIVE_FEED_NAME = "FAB_Frame_Mobile_Root_DiveFeed";
        private const string FAB_DIVE_STATS_NAME = "FAB_Frame_Mobile_Root_LogStats";

        /// <summary>
        /// Feed frame wrapped as a menu view, and the deferred stats frame, for menus to open.
        /// </summary>
        public IMenuView DiveFeedView { get; private set; }
        public IMenuView DiveStatsView { get; private set; }

        private Frame DiveFeedFrame;
        private Frame DiveDetailsFrame;

        private TabletDualColumOrientationUpdater _orienter;


        public MobileDiveLogPanels(
            FrameController fController,
            ILocalCache localCache,
            SelectionState selectionState,
            DiveSiteRepository diveSiteRepository,
            DiveLogStatisticsController statsController,
            CustomDiveComputerService customDiveComputerService)
        {
            // Stats must come first, since SetupDiveFeed reads DiveStatsView; tablet mode must
            // come last, since it needs both frames.
            SetupStats(fController, statsController);
            SetupDiveDetails(localCache, selectionState, diveSiteRepository);
            SetupDiveFeed(localCache, selectionState, diveSiteRepository, customDiveComputerService);
            SetupTabletMode();
        }

        private void SetupStats(FrameController fController, DiveLogStatisticsController statsController)
        {
            // The factory loads the stats prefab, hands the view to the controller and renders the
            // statistics before returning the frame.
            var diveLogsStatsFrame = new DeferredFrame(() =>
            {
                FrameInstantiator.Load(FAB_DIVE_STATS_NAME, out Frame frame, out MobileDiveLogStatisticsView view);

                statsController.SetView(view);
                statsController.RenderDiveLogStatisticsWindow();

                // Detaching the view on close leaves the controller with no window to draw into.
                frame.OnClosed += () =>
                {
                    statsController.SetView(null);
                };
                return frame;
            });

            DiveStatsView = diveLogsStatsFrame;
        }

        private void SetupDiveDetails(
            ILocalCache localCache,
            SelectionState selectionState,
            DiveSiteRepository diveSiteRepository)
        {
            FrameInstantiator.Load(FAB_DIVE_DETAILS_NAME, out Frame diveDetailsFrame, out MobileDiveDetailsWindow diveDetailsWindow);
            diveDetailsWindow.Init(localCache, selectionState, diveSiteRepository);

            // Details start with no dive shown.
            diveDetailsWindow.SetDiveId(null);

            // An empty selection is ignored, leaving the details frame as it is.
            selectionState.OnDivesSelected += (ids) =>
            {
                if (ids.Count <= 0)
                {
                    return;
                }

                diveDetailsFrame.Open();
            };

            diveDetailsWindow.SetDeleteConfirmationAction(() =>
            {
                // After a confirmed delete, the details frame closes only when this setting equals
                // 1.
                if (Settings.MobileDeviceOrientation == 1)
                {
                    diveDetailsFrame.Close();
                }
            });

            diveDetailsFrame.Hide();

            DiveDetailsFrame = diveDetailsFrame;
        }

        private void SetupDiveFeed(
            ILocalCache localCache,
            SelectionState selectionState,
            DiveSiteRepository diveSiteRepository,
            CustomDiveComputerService customDiveComputerService)
        {
            FrameInstantiator.Load(FAB_DIVE_FEED_NAME, out Frame feedFrame, out DiveFeedWindowController feedCtrl);
            // DiveStatsView.Open is bound here, so DiveStatsView must already be set.
            feedCtrl.Initialize(
                localCache,
                selectionState,
                diveSiteRepository,
                customDiveComputerService,
                DiveStatsView.Open);

            feedFrame.Hide();

            // The feed reloads each time its frame opens.
            feedFrame.OnOpened += feedCtrl.Refresh;

            DiveFeedView = new FrameIMenuView(feedFrame);
            DiveFeedFrame = feedFrame;
        }

        private void SetupTabletMode()
        {
            // Both frames must already be loaded by the earlier setup steps.
            _orienter = TabletDualColumOrientationUpdater.Load();
            _orienter.Init(DiveFeedFrame, DiveDetailsFrame);
        }
    }
}
