/*
 * Feeds an EnhancedScroller with dive cards that always use DiveCardViewComponentOffScreen, and
 * asks for each card's dive graph once its data is set. The row count comes from the cache's
 * filtered list. Rows are resolved through a position-to-DiveID map that RebuildMap fills in the
 * order chosen by Settings.sortSetting. UpdateFilter replaces the filter and rebuilds the map, and
 * must run before cells are requested. GetCellView takes a reused cell, rewires its click handler
 * and returns it; a deferred step then fills the cell and passes its DiveId and the cell to the
 * graph-request callback.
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
    public class DiveScrollerDelegateOffscreen : IEnhancedScrollerDelegate
    {
        private readonly ILocalCache _localCache;
        /// <summary>
        /// Maps row position to DiveID and is cleared and refilled with keys 0 to count-1 on each
        /// RebuildMap.
        /// </summary>
        private Dictionary<int, string> _IndexToDiveLogIdMap = new Dictionary<int, string>();
        private readonly DiveCardViewComponentOffScreen _diveCardPrefab;                        
        /// <summary>
        /// Receives a dive's ID and the card that should draw its graph, called only after that
        /// card's SetData has run.
        /// </summary>
        private readonly Action<string, DiveCardViewComponentOffScreen> _requestDiveGraphAction;
        private readonly Action<string> _onOpenCardAction;

        public DiveScrollerDelegateOffscreen(ILocalCache localCache, DiveCardViewComponentOffScreen diveCardPrefab, Action<string,DiveCardViewComponentOffScreen> requestDiveGraphAction,Action<string> onOpenCardAction)
        {
            _localCache = localCache;
            _diveCardPrefab = diveCardPrefab;
            _requestDiveGraphAction = requestDiveGraphAction;            
            _onOpenCardAction = onOpenCardAction;
            
        }
        
        /// <summary>
        /// Reads the cache's filtered list fresh on each call, so it agrees with the map only while
        /// the filter is unchanged since the last RebuildMap.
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
        /// Clears the map, sorts the filtered list, and stores each position's DiveID. An empty
        /// list gives an empty map.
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
        /// Maps each sort setting to a comparer; descending entries swap the arguments of the
        /// ascending one. For depths "5" and "20", Depth_DESC compares 20 with 5, gets 1, and
        /// places 5 after 20.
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
        /// Parses both dive numbers as integers, so "10" follows "9" numerically. A value that is
        /// not an integer makes int.Parse throw FormatException.
        /// </summary>
        private static int DiveLogSortMethodDiveNumber(DiveLog.DataModel.DiveLog a, DiveLog.DataModel.DiveLog b)
        {
            return int.Parse(a.DiveLogDetails.DiveNumber.Value).CompareTo(int.Parse(b.DiveLogDetails.DiveNumber.Value));
        }
        private static int DiveLogSortMethodDate(DiveLog.DataModel.DiveLog a, DiveLog.DataModel.DiveLog b)
        {
            return a.DiveLogDetails.DiveDate.CompareTo(b.DiveLogDetails.DiveDate);
        }
        private static int DiveLogSortMethodDepth(DiveLog.DataModel.DiveLog a, DiveLog.DataModel.DiveLog b)
        {
            // Parses with the invariant culture, so Depth is read with a dot as the decimal
            // separator whatever the device locale.
            return float.Parse(a.DiveLogDetails.Depth, CultureInfo.InvariantCulture).CompareTo(float.Parse(b.DiveLogDetails.Depth, CultureInfo.InvariantCulture));
        }
        /// <summary>
        /// Orders by DiveTimeInSeconds from the footer, shortest first.
        /// </summary>
        private static int DiveLogSortMethodLength(DiveLog.DataModel.DiveLog a, DiveLog.DataModel.DiveLog b)
        {
            return a.DiveLogFooter.DiveTimeInSeconds.CompareTo(b.DiveLogFooter.DiveTimeInSeconds);
        }

        /// <summary>
        /// Sorts in place and returns the same list. Settings.sortSetting picks the comparer when
        /// the map has it, and defaultSort (Number_DESC) is the fallback. Equal elements may change
        /// order because List.Sort is unstable.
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
        /// The map lookup throws KeyNotFoundException if the index was not filled by RebuildMap.
        /// DecideWhatCardItIs returns 1 for any index, so case 1 always runs and the null return is
        /// not reached.
        /// </summary>
        public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
        {
            DiveCardViewModel diveCardModel;
            switch (DecideWhatCardItIs(dataIndex))
            {
                case 1:                                        
                    diveCardModel=(DiveCardViewModel)(DiveCardFactory.BuildDiveCardViewModel(_IndexToDiveLogIdMap[cellIndex],_localCache));

                    var diveCardInstance2 = scroller.GetCellView(_diveCardPrefab) as DiveCardViewComponentOffScreen;

                    // Reused views keep their old listeners, so these are cleared before the new
                    // one is added. Otherwise one click would open both the previous dive and this
                    // one.
                    diveCardInstance2.MainButton.onClick.RemoveAllListeners();
                    diveCardInstance2.MainButton.onClick.AddListener(delegate { _onOpenCardAction(diveCardModel.DiveId); });

                    PopulateDiveCardComponent(diveCardInstance2, diveCardModel);
                    
                    return diveCardInstance2;
            }

            return null;
        }

        /// <summary>
        /// Waits on WaitForUpdate, then sets the card data, then requests the graph. That order
        /// lets the graph callback find the card already filled. Being async void, its exceptions
        /// never reach GetCellView, which has already returned the cell.
        /// </summary>
        async void PopulateDiveCardComponent(DiveCardViewComponentOffScreen diveCardComponentOffScreen, DiveCardViewModel diveCardViewModel)
        {
            await new WaitForUpdate();
            diveCardComponentOffScreen.SetData(diveCardViewModel);
            _requestDiveGraphAction(diveCardViewModel.DiveId,diveCardComponentOffScreen);
        }

        private int DecideWhatCardItIs(int dataIndex)
        {
            int returnType = 1;
            return returnType;
        }
        
        /// <summary>
        /// Turns the text into a predicate via DiveLogFilterFactory and rebuilds the map at once.
        /// </summary>
        public void UpdateFilter(string filterText)
        {            
            _diveLogFilter = DiveLogFilterFactory.CreateFilter(filterText);
            RebuildMap();
        }

        public void UpdateFilter(Func<DiveLog.DataModel.DiveLog, bool> filterFunc)
        {
            _diveLogFilter = filterFunc;
            RebuildMap();
        }
        /// <summary>
        /// Null until UpdateFilter sets it. GetNumberOfCells and RebuildMap pass it to the cache.
        /// </summary>
        private Func<DiveLog.DataModel.DiveLog, bool> _diveLogFilter;
    }
}
