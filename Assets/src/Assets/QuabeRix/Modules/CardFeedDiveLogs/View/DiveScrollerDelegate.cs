/*
 * Supplies an EnhancedScroller with dive-log cards. It counts the dive logs that pass the current
 * filter, keeps a map from row position to dive ID in the order set by the user's sort setting,
 * and builds a card view model for each row the scroller asks for. UpdateFilter sets the filter
 * and calls RebuildMap, which must run before GetCellView because cell lookups read only that map.
 * Cells come from the scroller's pool of reused views, so each cell's click listener and data are
 * replaced every time it is handed out. A card is filled at once if the prefab carries
 * DiveCardViewComponentOffScreen, and one WaitForUpdate later otherwise.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Assets.Scripts.DiveLog.DataModel;
using Assets.Scripts.DiveLog.UI.Components.DynamicPanels.DiveGraphPanel;
using Assets.Scripts.Persistence.LocalCache;
using Assets.Scripts.UI.ViewState;
using Assets.QuabeRix.Modules.CardFeedDiveLogs.Cards;
using EnhancedUI.EnhancedScroller;
using UnityEngine;

namespace Assets.QuabeRix.Modules.CardFeedDiveLogs.View
{
    public class DiveScrollerDelegate : IEnhancedScrollerDelegate
    {
        private readonly ILocalCache _localCache;
        /// <summary>
        /// Maps row position to DiveID and is filled by RebuildMap in sorted order. After a rebuild
        /// it holds exactly the keys 0 to count-1.
        /// </summary>
        private Dictionary<int, string> _IndexToDiveLogIdMap = new Dictionary<int, string>();        
        /// <summary>
        /// Template passed to scroller.GetCellView, and the source of the single height used for
        /// every row.
        /// </summary>
        private readonly DiveCardViewComponent _diveCardPrefab;
        private readonly Action<string> _onOpenCardAction;

        public DiveScrollerDelegate(ILocalCache localCache, DiveCardViewComponent diveCardPrefab, Action<string> onOpenCardAction)
        {
            _localCache = localCache;
            _diveCardPrefab = diveCardPrefab;
            _onOpenCardAction = onOpenCardAction;
        }
        
        /// <summary>
        /// Counts the cache's filtered list on each call rather than reading the map, so the count
        /// matches the map only if RebuildMap ran after the filter last changed.
        /// </summary>
        public int GetNumberOfCells(EnhancedScroller scroller)
        {            
            return _localCache.GetDiveLogList(_diveLogFilter).Count;
        }

        public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
        {
            return _diveCardPrefab.Height;
        }

        /// <summary>
        /// Rebuilds from scratch: it fetches the filtered list, sorts it, and records each
        /// position's DiveID. An empty list leaves the map empty.
        /// </summary>
        public void RebuildMap()
        {
            var listToSort = _localCache.GetDiveLogList(_diveLogFilter);
            _IndexToDiveLogIdMap.Clear();
            listToSort = Sort(listToSort);
            for (int index = 0; index < listToSort.Count; index++)
            {
                var diveLog = listToSort[index];
                _IndexToDiveLogIdMap[index] = diveLog.DiveID;
            }
        }
        
        /// <summary>
        /// Maps each sort setting to a comparer, and the _DESC entries call the ascending comparer
        /// with the arguments swapped. For dive numbers "3" and "7", the swapped call compares 7
        /// with 3 and returns 1, so 3 sorts after 7.
        /// </summary>
        private static readonly Dictionary<Settings.SORT_SETTINGS, Func<DiveLog.DataModel.DiveLog, DiveLog.DataModel.DiveLog, int>> DiveLogSortMap =
            new Dictionary<Settings.SORT_SETTINGS, Func<DiveLog.DataModel.DiveLog, DiveLog.DataModel.DiveLog, int>>()
            {
                {Settings.SORT_SETTINGS.Number_ASC,DiveLogSortMethodDiveNumber},
                {Settings.SORT_SETTINGS.Number_DESC,(a,b)=>{return DiveLogSortMethodDiveNumber(b,a);}},
                {Settings.SORT_SETTINGS.Date_ASC,DiveLogSortMethodDate},
                {Settings.SORT_SETTINGS.Date_DESC,(a,b)=>{return DiveLogSortMethodDate(b,a);} },
                {Settings.SORT_SETTINGS.Depth_ASC,DiveLogSortMethodDepth},
                {Settings.SORT_SETTINGS.Depth_DESC,(a,b)=>{return DiveLogSortMethodDepth(b,a);}},
                {Settings.SORT_SETTINGS.DiveLength_ASC,DiveLogSortMethodLength},
                {Settings.SORT_SETTINGS.DiveLength_DESC,(a,b)=>{return DiveLogSortMethodLength(b,a);}},
            };

        /// <summary>
        /// Compares dive numbers as integers, so "10" sorts after "9" instead of before it as in a
        /// string compare. int.Parse throws FormatException if either value is not an integer.
        /// </summary>
        private static int DiveLogSortMethodDiveNumber(DiveLog.DataModel.DiveLog a, DiveLog.DataModel.DiveLog b)
        {
            return int.Parse(a.DiveLogDetails.DiveNumber.Value).CompareTo(int.Parse(b.DiveLogDetails.DiveNumber.Value));
        }
        private static int DiveLogSortMethodDate(DiveLog.DataModel.DiveLog a, DiveLog.DataModel.DiveLog b)
        {
            return a.DiveLogDetails.DiveDate.CompareTo(b.DiveLogDetails.DiveDate);
        }
        /// <summary>
        /// Compares depths as numbers, so "9.5" sorts before "12".
        /// </summary>
        private static int DiveLogSortMethodDepth(DiveLog.DataModel.DiveLog a, DiveLog.DataModel.DiveLog b)
        {
            // float.Parse uses the invariant culture, so Depth is read with a dot as the decimal
            // separator whatever the device locale.
            return float.Parse(a.DiveLogDetails.Depth, CultureInfo.InvariantCulture).CompareTo(float.Parse(b.DiveLogDetails.Depth, CultureInfo.InvariantCulture));
        }
        private static int DiveLogSortMethodLength(DiveLog.DataModel.DiveLog a, DiveLog.DataModel.DiveLog b)
        {
            return a.DiveLogFooter.DiveTimeInSeconds.CompareTo(b.DiveLogFooter.DiveTimeInSeconds);
        }

        /// <summary>
        /// Sorts the given list in place and returns that same list. It uses the comparer for
        /// Settings.sortSetting when the map has one, and otherwise the one for defaultSort
        /// (Number_DESC). List.Sort is unstable, so logs that compare equal may change order
        /// between rebuilds.
        /// </summary>
        private List<DiveLog.DataModel.DiveLog> Sort(List<DiveLog.DataModel.DiveLog> list , Settings.SORT_SETTINGS defaultSort=Settings.SORT_SETTINGS.Number_DESC)
        {
            var sortFunction = DiveLogSortMap[defaultSort];
            if (DiveLogSortMap.ContainsKey(Settings.sortSetting))
            {
                sortFunction = DiveLogSortMap[Settings.sortSetting];
            }
            list.Sort((a, b) => sortFunction(a,b));
            return list;
        }

        /// <summary>
        /// Looks up the row's DiveID in the map, which throws KeyNotFoundException if RebuildMap
        /// has not filled that index. Then builds the view model and fills a reused cell with it.
        /// Returns null if the prefab has neither card component.
        /// </summary>
        public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
        {
            DiveCardViewModel diveCardModel;
            // DecideWhatCardItIs returns 1 for any index, so case 1 is the branch that runs.
            switch (DecideWhatCardItIs(dataIndex))
            {
                case 1:                                        
                    diveCardModel=(DiveCardViewModel)(DiveCardFactory.BuildDiveCardViewModel(_IndexToDiveLogIdMap[cellIndex],_localCache));

                    // This check comes before the one for DiveCardViewComponent, so a prefab with
                    // the off-screen component always takes this branch.
                    if (_diveCardPrefab.GetComponent<DiveCardViewComponentOffScreen>() != null)
                    {
                        var diveCardInstance2 = scroller.GetCellView(_diveCardPrefab) as DiveCardViewComponentOffScreen;

                        // The scroller reuses cell views, so old listeners are removed first.
                        // Otherwise a reused cell would also fire the open action for the dive it
                        // showed before.
                        diveCardInstance2.MainButton.onClick.RemoveAllListeners();
                        diveCardInstance2.MainButton.onClick.AddListener(delegate { _onOpenCardAction(diveCardModel.DiveId); });
                        
                        // Filled at once here, unlike the branch below, which defers SetData.
                        diveCardInstance2.SetData(diveCardModel);
                        return diveCardInstance2;
                    }
                    if (_diveCardPrefab.GetComponent<DiveCardViewComponent>() != null)
                    {
                        var diveCardInstance1 = scroller.GetCellView(_diveCardPrefab) as DiveCardViewComponent;

                        diveCardInstance1.MainButton.onClick.RemoveAllListeners();
                        diveCardInstance1.MainButton.onClick.AddListener(delegate { _onOpenCardAction(diveCardModel.DiveId); });

                        PopulateDiveCardComponent(diveCardInstance1, diveCardModel);
                        return diveCardInstance1;
                    }
                    
                    break;
            }

            return null;
        }

        /// <summary>
        /// Because this is async void, GetCellView returns the cell before SetData runs after the
        /// WaitForUpdate await. Any exception from SetData does not reach the caller.
        /// </summary>
        async void PopulateDiveCardComponent(DiveCardViewComponent diveCardComponent, DiveCardViewModel diveCardViewModel)
        {
            await new WaitForUpdate();
            diveCardComponent.SetData(diveCardViewModel);
        }

        private int DecideWhatCardItIs(int dataIndex)
        {
            int returnType = 1;
            return returnType;
        }
        
        /// <summary>
        /// Builds a predicate from the text through DiveLogFilterFactory and rebuilds the map
        /// straight away so row indices follow the new filter.
        /// </summary>
        public void UpdateFilter(string filterText)
        {            
            _diveLogFilter = DiveLogFilterFactory.CreateFilter(filterText);
            RebuildMap();
        }

        /// <summary>
        /// Same as the text overload, but takes the predicate directly.
        /// </summary>
        public void UpdateFilter(Func<DiveLog.DataModel.DiveLog, bool> filterFunc)
        {
            _diveLogFilter = filterFunc;
            RebuildMap();
        }

        /// <summary>
        /// Read by GetNumberOfCells and RebuildMap when they query the cache. It stays null until
        /// an UpdateFilter overload sets it.
        /// </summary>
        private Func<DiveLog.DataModel.DiveLog, bool> _diveLogFilter;
    }
}
