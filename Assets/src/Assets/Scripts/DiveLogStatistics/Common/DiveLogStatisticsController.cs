/*
 * Keeps the statistics view in step with the current dive selection, filter and category choice.
 * Initialize must run before SetView: it stores the row factory, cache and selection state and
 * subscribes to their events. Each event updates a small filter model and calls
 * RenderDiveLogStatisticsWindow, which picks the dive logs, groups them with the chosen
 * categorizer, builds the statistic rows and hands one window model to the view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Persistence.LocalCache;
using Assets.Scripts.UI.ViewState;
using DiveLogModels;

namespace Assets.Scripts.DiveLogStatistics.Common
{
    using DiveLog = DiveLog.DataModel.DiveLog;
    public class DiveLogStatisticsController
    {
        private IDiveLogStatisticsView _statisticsView;
        private IStatisticRowsFactory _statisticRowFactory;
        private ILocalCache _localCache;
        private DiveLogStatisticsFilterModel _diveLogStatisticsFilterModel;
        private SelectionState _selectionState;

        public void Initialize(IStatisticRowsFactory statisticRowFactory, ILocalCache localCache, SelectionState selectionState)
        {
            _statisticRowFactory = statisticRowFactory;
            _localCache = localCache;
            _selectionState = selectionState;

            _selectionState.OnDivesSelected += OnDivesSelected;
            _selectionState.OnFilterChanged += OnFilterChanged;
            _localCache.Invalidated += OnLocalCacheInvalidated;

            // A new filter model means no selection, category index 0 and no filter until events
            // arrive.
            _diveLogStatisticsFilterModel = new DiveLogStatisticsFilterModel();
        }

        public void SetView(IDiveLogStatisticsView diveLogStatisticsView)
        {
            _statisticsView = diveLogStatisticsView;

            // A null view detaches it; every later render returns early until a view is set again.
            if (_statisticsView == null)
            {
                return;
            }

            var categorizerNames = CategoryFactory.GetCategorizerNames();
            // The view gets this controller so it can call OnCategorySelected with an index into
            // this same categorizer name list.
            _statisticsView.Initialize(categorizerNames, this, _localCache, _selectionState);

            RenderDiveLogStatisticsWindow();
        }

        private void OnFilterChanged(Func<DiveLog, bool> func)
        {
            // The filter is read from _selectionState.CurrentFilter, not from the event argument.
            _diveLogStatisticsFilterModel.Filter = _selectionState.CurrentFilter;
            RenderDiveLogStatisticsWindow();
        }

        private void OnLocalCacheInvalidated(object sender, InvalidateEvent<string> invalidateEvent)
        {
            // Cache changes re-render only while the view is visible, so a hidden view keeps older
            // data until another event or SetView renders it.
            if(_statisticsView != null && _statisticsView.IsVisible())
            {
                RenderDiveLogStatisticsWindow();
            }
        }

        private void OnDivesSelected(List<string> diveIds)
        {
            _diveLogStatisticsFilterModel.Selection = diveIds;
            RenderDiveLogStatisticsWindow();
        }

        public void OnCategorySelected(int selectedCategoryIndex)
        {
            _diveLogStatisticsFilterModel.Category = selectedCategoryIndex;
            RenderDiveLogStatisticsWindow();
        }

        public void RenderDiveLogStatisticsWindow()
        {
            if (_statisticsView == null)
            {
                return;
            }
            // With more than one selected id only those logs are used, narrowed by the filter when
            // one is set; with zero or one selected, the whole cache list through the filter is
            // used. For example, 3 selected dives give at most 3 logs, while 1 selected dive shows
            // every dive that passes the filter.
            var diveLogs = _diveLogStatisticsFilterModel.Selection.Count > 1 ? 
                (_diveLogStatisticsFilterModel.Filter != null ?
                    _localCache.GetDiveLogsByIds(_diveLogStatisticsFilterModel.Selection).Where(_diveLogStatisticsFilterModel.Filter).ToList() :
                    _localCache.GetDiveLogsByIds(_diveLogStatisticsFilterModel.Selection)) : 
                _localCache.GetDiveLogList(_diveLogStatisticsFilterModel.Filter);

            var categorizerNames = CategoryFactory.GetCategorizerNames();
            // Category is an index into the categorizer names; an index past the end of the list
            // throws ArgumentOutOfRangeException.
            var categoryModel = CategoryFactory.CreateCategory(categorizerNames[_diveLogStatisticsFilterModel.Category], diveLogs);

            var statisticsRows = _statisticRowFactory.CreateDefaultRows(categoryModel);

            // UnfilteredDiveLogCount is counted with a null filter, giving the total number of
            // cached dives for comparison with the logs shown.
            var model = new DiveLogStatisticsWindowModel
            {
                UnfilteredDiveLogCount = _localCache.GetDiveLogList(null).Count,
                CategoryModel = categoryModel,
                DiveLogs = diveLogs,
                StatisticsRowModels = statisticsRows
            };

            _statisticsView.Render(model);
        }
    }

    /// <summary>
    /// Mutable state shared by the event handlers; each change is followed by a full render.
    /// </summary>
    class DiveLogStatisticsFilterModel
    {
        public List<string> Selection = new List<string>();
        public int Category = 0;
        public Func<DiveLog, bool> Filter = null;
    }
}
