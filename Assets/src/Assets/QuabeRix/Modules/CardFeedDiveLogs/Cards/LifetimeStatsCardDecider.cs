/*
 * Builds the ordered card list for a feed led by a lifetime stats card. RebuildMap reads the
 * cache, applies the current filter and fills one list of light card entries; the scroller then
 * asks for counts, type codes and view models by index against that same list, so UpdateFilter has
 * to be followed by RebuildMap before a filter change shows. View models are built lazily for each
 * index, so dive details are formatted only for rows the scroller asks for.
 */
using DiveLogModels;
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Persistence.LocalCache;
using Assets.QuabeRix.Modules.CardFeedDiveLogs.View;
using Assets.QuabeRix.Modules.Location.LocationCore.Geolocations.DiveSites;
using EnhancedUI.EnhancedScroller;
using I2.Loc;
using CalraTo;
using RalbeVia;
using QuabeRix.App.SWAppVersion;
using ExtendedCoreParserUtilities;
using QuabeRix.Modules.DiveComputer.Persistence;
using CustomDiveComputerService = QuabeRix.Modules.DiveComputer.Persistence.CustomDiveComputerService;

namespace Assets.QuabeRix.Modules.CardFeedDiveLogs.Cards
{
    internal class LifetimeStatsCardDecider : ICardDecider
    {
        /// <summary>
        /// Dives dated less than 30 days before the rebuild time count as recent.
        /// </summary>
        private const int RECENT_DAYS = 30;
        private readonly List<ICardData> _cardDataList = new List<ICardData>();
        private ILocalCache _localCache;
        private DiveSiteRepository _diveSiteRepository;
        private Func<DiveLog, bool> _diveLogFilter;
        private string _filterText; 
        private CustomDiveComputerService _customDiveComputerService;

        public LifetimeStatsCardDecider(ILocalCache localCache, DiveSiteRepository diveSiteRepository, CustomDiveComputerService customDiveComputerService)
        {
            _localCache = localCache;
            _diveSiteRepository = diveSiteRepository;
            _customDiveComputerService = customDiveComputerService;
        }

        public void Initialize()
        {
        }

        /// <summary>
        /// Resulting order: an optional what's-new card, then either one message card, or the stats
        /// card followed by one dive card per filtered log.
        /// </summary>
        public void RebuildMap()
        {
            _cardDataList.Clear();

            // The unfiltered list tells an empty cache apart from a filter that matches nothing,
            // and supplies the totals for the message and stats cards.
            List<DiveLog> everyDiveLogList = _localCache.GetDiveLogList(null);
            List<DiveLog> filteredDiveLogList = _localCache.GetDiveLogList(_diveLogFilter);

            if(!SWCVersion.HasUserLookedAtWhatsNew)
            {
                _cardDataList.Add(CreateWhatsNewCard());
            }

            //No divelogs at all (no local cache)
            if (!everyDiveLogList.Any())
            {
                _cardDataList.Add(new IntroductionCard());
                return;
            }
            else if(!filteredDiveLogList.Any())
            {
                _cardDataList.Add(new NoFilteredDivesMessageCardData() { FilterText = _filterText, TotalDives = everyDiveLogList.Count});
                return;
            }
            // A sort failure is logged and the list is kept in its unsorted order instead of
            // aborting the rebuild.
            try
            {
                filteredDiveLogList = DiveLogListSorting.Sort(filteredDiveLogList, Settings.sortSetting);
            }
            catch (Exception e)
            {
                LogManager.Trace($"LifeStatsCardDecider.RebuildMap: Error unable to sort list\n{e}", LogManager.LOGLEVEL.ERROR);
            }
            // One timestamp serves both recent-log calculations, so the filtered and unfiltered
            // windows line up.
            var nowDateTime = DateTime.Now;
            var lifetimeStatsCardData = CreateLifeTimeStatsCard(filteredDiveLogList, everyDiveLogList, nowDateTime);
            _cardDataList.Add(lifetimeStatsCardData);

            foreach (var diveLog in filteredDiveLogList)
            {
                _cardDataList.Add(new DiveCardData(DiveLogSerialNumberUtil.GetDiveID(diveLog)));
            }
        }

        private NewsCardViewModel CreateWhatsNewCard()
        {
            var version = SWCVersion.Version;
            var bodyTitle = I2.Loc.ScriptLocalization.updates.b_swc_has_updated;
            var bodyBody = I2.Loc.ScriptLocalization.updates.view_release_notes;
            var bodyString = $"{bodyTitle} {bodyBody}";

            return new NewsCardViewModel()
            {
                Title = string.Empty,
                Date = string.Empty,
                Body = bodyString,
                OnClick = () =>
                {
                    WhatsNewLink.OpenLinkCurrentVersion();
                    // Rebuilding right after the notes open re-checks HasUserLookedAtWhatsNew, so
                    // the what's-new card is left out once that flag is set.
                    RebuildMap();
                },
            };
        }

        /// <summary>
        /// Recent lists keep logs dated under 30 days before now, e.g. a dive 29.5 days ago is in
        /// and one exactly 30 days ago is out; the matching IDs are then fetched again from the
        /// cache.
        /// </summary>
        private LifetimeStatsCardData CreateLifeTimeStatsCard(List<DiveLog> filteredDiveLogList, List<DiveLog> unfilteredDiveLogList, DateTime dateTimeNow)
        {
            var data = new LifetimeStatsCardData()
            {
                MainLogs = filteredDiveLogList,
                UnfilteredMainLogs = unfilteredDiveLogList,
                RecentLogs = _localCache.GetDiveLogsByIds(filteredDiveLogList.Where(diveLog => (dateTimeNow - diveLog.DiveLogDetails.DiveDate).TotalDays < RECENT_DAYS).Select(diveLog => DiveLogSerialNumberUtil.GetDiveID(diveLog)).ToList()),
                UnfilteredRecentLogs = _localCache.GetDiveLogsByIds(unfilteredDiveLogList.Where(diveLog => (dateTimeNow - diveLog.DiveLogDetails.DiveDate).TotalDays < RECENT_DAYS).Select(diveLog => DiveLogSerialNumberUtil.GetDiveID(diveLog)).ToList()),
                RecentLogsDays = RECENT_DAYS
            };
            return data;
        }

        #region Filter

        public void UpdateFilter(Func<DiveLog, bool> filterFunc, string filterText)
        {
            _filterText = filterText;
            _diveLogFilter = filterFunc;
        }

        #endregion Filter

        /// <summary>
        /// Converts the stored entry at cellIndex into a view model on every call; dive cards are
        /// rebuilt from the cache each time, and the what's-new entry is already a view model and
        /// passes straight through.
        /// </summary>
        public ICardViewModel GetCardData(int cellIndex)
        {
            var cardData = _cardDataList[cellIndex];

            if (cardData is DiveCardData diveCardData)
            {
                return DiveCardFactory.BuildDiveCardViewModel(diveCardData.DiveId, _localCache, _diveSiteRepository, _customDiveComputerService);
            }
            else if (cardData is LifetimeStatsCardData lifetimeStatsCardData)
            {
                return StatsCardFactory.BuildLifetimeStatsCardViewModel(lifetimeStatsCardData, _localCache, _filterText);
            }
            else if (cardData is NoFilteredDivesMessageCardData noFilteredDivesCard)
            {
                return MessageCardFactory.BuildNoFilteredDivesCard(noFilteredDivesCard);
            }
            else if (cardData is IntroductionCard introductionCard)
            {
                return MessageCardFactory.BuildIntroductionDivesCard(introductionCard);
            }
            else if (cardData is NewsCardViewModel newsCard)
            {
                return MessageCardFactory.BuildNewsCard(newsCard);
            }

            return null;
        }

        public int GetNumberOfCells(EnhancedScroller scroller)
        {
            return _cardDataList.Count;
        }

        /// <summary>
        /// Type code for the entry at dataIndex, which the delegate uses to choose a row height.
        /// </summary>
        public int GetCardType(int dataIndex)
        {
            return CardDataType.GetType(_cardDataList[dataIndex]);
        }
    }
}
