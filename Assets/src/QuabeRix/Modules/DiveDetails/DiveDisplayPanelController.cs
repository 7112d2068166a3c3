// DiveDisplayPanelController
//
// This script controls populating the individual dive detail panels with data about the dive. It's loaded
// by both mobile and tablet, which derive from the individual panels below. This is used as a wrapper to wrap up
// all the Dive<DataCategory>Panel scripts which control the display of the individual dive datas. These one script
// aggregates all the smaller ones.

using Assets.Scripts.DiveLogs;
using Assets.Scripts.PanelInterfaces;
using Assets.Scripts.Persistence.LocalCache;
using Assets.Scripts.UI.ViewState;
using Assets.QuabeRix.Modules.Location.LocationCore.Geolocations.DiveSites;
using Assets.QuabeRix.Modules.Analytics.AppBehaviour.Addon;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace QuabeRix.Modules.DiveDetails
{
    public class DiveDisplayPanelController : MonoBehaviour
    {
        [Header("IwannaDisplayTheseDives Interface Panels")]
        [SerializeField] private GameObject[] _displayPanelReferences;
        /// <summary>
        /// Each object here must carry a component implementing IWannaDisplayTheseDivesWithSamples;
        /// objects without one are skipped silently.
        /// </summary>
        [SerializeField] private GameObject[] _displayPanelRefsThatNeedSamples;

        private List<IWannaDisplayTheseDives> _divePanels = new List<IWannaDisplayTheseDives>();
        private List<IWannaDisplayTheseDivesWithSamples> _divePanelsNeedingSamples = new List<IWannaDisplayTheseDivesWithSamples>();
        private ILocalCache _localCache;
        private SelectionState _selectionState;
        private DiveSiteRepository _diveSiteRepository;
        /// <summary>
        /// Caps the background sample load: selecting 80 dives fetches samples for only the first
        /// 50.
        /// </summary>
        private const int MaxDivesToFetchSamplesFor = 50;
        private Shear3POCollections _statCollections;

        private CancellationTokenSource _samplesCancellationToken;

        /// <summary>
        /// Must run before any cache invalidation or selection event fires, since the reload
        /// handlers read the fields set here.
        /// </summary>
        public void InitializePanelControllers(ILocalCache localCache, SelectionState selectionState, DiveSiteRepository diveSiteRepository)
        {
            _localCache = localCache;
            _selectionState = selectionState;
            _diveSiteRepository = diveSiteRepository;

            // Panels get their cache and dive site repository before InitDisplayPanel runs, so
            // initialisation can already use them.
            InitDisplayPanels();
            RegisterForDisplayReload();
            // Created after the reload handlers are registered; a reload fired before this line
            // would reach DiveOpened with a null collection.
            _statCollections = new Shear3POCollections();
        }

        private void InitDisplayPanels()
        {
            // Display some dives
            for (int i = 0; i < _displayPanelReferences.Length; i++)
            {
                var displayPanel = _displayPanelReferences[i];
                // Objects without an IWannaDisplayTheseDives component are skipped, so a wrongly
                // wired reference just shows nothing.
                var diveDisplay = displayPanel.GetComponent(typeof(IWannaDisplayTheseDives)) as IWannaDisplayTheseDives;

                if (diveDisplay == null)
                    continue;

                _divePanels.Add(diveDisplay);
                SetLocalCacheIfNeeded(displayPanel);
                SetDiveSiteRepositoryIfNeeded(displayPanel);

                diveDisplay.InitDisplayPanel();
            }

            // Display some dives but also need samples
            for (int i = 0; i < _displayPanelRefsThatNeedSamples.Length; i++)
            {
                var displayPanel = _displayPanelRefsThatNeedSamples[i];
                var diveDisplayNeedingSamples = displayPanel.GetComponent(typeof(IWannaDisplayTheseDivesWithSamples)) as IWannaDisplayTheseDivesWithSamples;

                if (diveDisplayNeedingSamples == null)
                    continue;

                _divePanelsNeedingSamples.Add(diveDisplayNeedingSamples);
                SetLocalCacheIfNeeded(displayPanel);
                SetDiveSiteRepositoryIfNeeded(displayPanel);

                diveDisplayNeedingSamples.InitDisplayPanel();
            }
        }

        /// <summary>
        /// Optional injection: only panels that also implement IWantTheCacheForTheseDives receive
        /// the cache.
        /// </summary>
        private void SetLocalCacheIfNeeded(GameObject panelObject)
        {
            var wanteCacheObject = panelObject.GetComponent(typeof(IWantTheCacheForTheseDives)) as IWantTheCacheForTheseDives;
            if (wanteCacheObject != null)
            {
                wanteCacheObject.SetLocalCache(_localCache);
            }
        }

        private void SetDiveSiteRepositoryIfNeeded(GameObject panelObject)
        {
            var wantDiveSiteRepoObject = panelObject.GetComponent(typeof(INeedTheDiveSiteRepository)) as INeedTheDiveSiteRepository;
            if (wantDiveSiteRepoObject != null)
            {
                wantDiveSiteRepoObject.SetDiveSiteRepository(_diveSiteRepository);
            }
        }

        /// <summary>
        /// Handlers are lambdas and are never unsubscribed, so calling this twice would reload
        /// every panel twice per event.
        /// </summary>
        private void RegisterForDisplayReload()
        {
            _localCache.Invalidated += (a, b) => ReloadDisplay();
            _selectionState.OnDivesSelected += (list) => ReloadDisplay();

            Settings.SettingsChanged += ReloadDisplay;
            Settings.displayLanguageChanged += ReloadDisplay;
        }

        private void ReloadDisplay()
        {
            // Hides every panel when nothing is selected or the cache holds no dives at all,
            // rather than showing stale data.
            if (_selectionState.SelectedDives.Count < 1
                || _localCache.GetDiveLogList(null).Count < 1)
            {
                for (int i = 0; i < _divePanels.Count; i++)
                    _divePanels[i].HideDisplay();

                for (int i = 0; i < _divePanelsNeedingSamples.Count; i++)
                    _divePanelsNeedingSamples[i].HideDisplay();
                return;
            }

            DisplayDives();
        }

        private void DisplayDives()
        {
            var diveLogList = GetDiveLogList();

            for (int i = 0; i < _divePanels.Count; i++)
                _divePanels[i].DisplayDives(diveLogList);

            // Display some dives but also need samples
            for (int i = 0; i < _divePanelsNeedingSamples.Count; i++)
                _divePanelsNeedingSamples[i].SetLoadingDives();

            DisplayDivesNeedingSamples(diveLogList);

            _statCollections.DiveOpened();
        }

        private List<DiveLog> GetDiveLogList()
        {
            var diveList = new List<DiveLog>();

            // One entry per selected id, in selection order; GetDiveLog's result is added as
            // returned, without filtering.
            foreach (string diveId in _selectionState.SelectedDives)
                diveList.Add(_localCache.GetDiveLog(diveId));

            return diveList;
        }
        /// <summary>
        /// Starting a new load cancels the one before it, so rapid reselection does not queue up
        /// work for older selections, and an older load never shows over a newer one.
        /// </summary>
        private async void DisplayDivesNeedingSamples(List<DiveLog> diveLogList)
        {
            if (_samplesCancellationToken != null)
                _samplesCancellationToken.Cancel();

            // Load ALL Samples
            _samplesCancellationToken = new CancellationTokenSource();
            var cancellation = _samplesCancellationToken;

            // Background Task
            var diveSamplesResults = await Task.Run(() => GetDiveLogSamples(diveLogList), cancellation.Token);
            // Resumes on Unity's update loop, because the panels below touch UI objects that
            // belong on the main thread.
            await new WaitForUpdate();
            if (cancellation.IsCancellationRequested)
                return;
            _samplesCancellationToken = null;

            // Hack: Display whatever results passed back to all the `_divePanelsNeedingSamples`
            var loadedDives = diveLogList.Take(diveSamplesResults.Count).ToList();
            foreach (var panel in _divePanelsNeedingSamples)
            {
                panel.DisplayDives(loadedDives, diveSamplesResults);
            }
        }

        private List<List<DiveLogSample>> GetDiveLogSamples(List<DiveLog> diveLogList)
        {
            var diveSampleLists = new List<List<DiveLogSample>>();
            // Reads the dives of this load, not the live selection, so the samples pair with them
            // even when the selection changes mid-load.
            int divesToGet = diveLogList.Count < MaxDivesToFetchSamplesFor ? diveLogList.Count : MaxDivesToFetchSamplesFor;

            for (int i = 0; i < divesToGet; i++)
                diveSampleLists.Add(_localCache.GetRawDiveLogRecords(diveLogList[i].GetDiveID()));

            return diveSampleLists;
        }
    }
}
