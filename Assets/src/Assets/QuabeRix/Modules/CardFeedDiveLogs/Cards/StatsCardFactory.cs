/*
 * Turns card data into display strings, building the lifetime half and the recent half in the same
 * way from their filtered and unfiltered log lists.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Persistence.LocalCache;
using Assets.Scripts.Utility;
using DiveLogModels;
using I2.Loc;

namespace Assets.QuabeRix.Modules.CardFeedDiveLogs.Cards
{
    /// <summary>Builds the lifetime stats card: dive count and underwater time of all and of the recent dives.</summary>
    public static class StatsCardFactory
    {
        public static LifetimeStatsCardViewModel BuildLifetimeStatsCardViewModel(LifetimeStatsCardData cardData, ILocalCache localCache, string filterText)
        {
            return new LifetimeStatsCardViewModel()
            {
                MainTitle = ScriptLocalization.dive_list.lifetime_dives,
                MainTotalDives = DiveCount(cardData.MainLogs, cardData.UnfilteredMainLogs, filterText),
                MainTotalUnderWaterTime = UnderwaterTime(cardData.MainLogs),
                RecentTitle = string.Format(ScriptLocalization.dive_list.f_last_days_dives_0, cardData.RecentLogsDays),
                RecentTotalDives = DiveCount(cardData.RecentLogs, cardData.UnfilteredRecentLogs, filterText),
                RecentTotalUnderWaterTime = UnderwaterTime(cardData.RecentLogs)
            };
        }

        /// <summary>
        /// With no filter the count is plain, e.g. "40". With a filter, the filtered count and the
        /// unfiltered count go through the localized pattern, e.g. 12 and 40 shown as 12 of 40.
        /// </summary>
        private static string DiveCount(List<DiveLog> logs, List<DiveLog> unfilteredLogs, string filterText)
        {
            return string.IsNullOrEmpty(filterText)
                ? logs.Count.ToString()
                : string.Format(ScriptLocalization.dive_list.f_visible_of_0_1, logs.Count, unfilteredLogs.Count);
        }

        private static string UnderwaterTime(List<DiveLog> logs)
        {
            // Each dive time is widened to double before summing, so the total cannot overflow an
            // int; an empty list gives 0 seconds.
            return UnitFormatter.FriendlyTimeFromSecondsWithUIStandards(logs.Sum(diveLog => (double)diveLog.DiveLogFooter.DiveTimeInSeconds));
        }
    }
}
