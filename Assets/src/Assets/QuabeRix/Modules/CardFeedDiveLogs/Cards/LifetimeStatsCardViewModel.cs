/*
 * Display strings for the lifetime stats card, split into a main and a recent section;
 * LifeTimeStatsCardViewComponent binds only the titles, total dives and underwater time of each.
 */
using DiveLogModels;
using EnhancedUI.EnhancedScroller;
using Assets.QuabeRix.Modules.CardFeedDiveLogs.Cards;
using Assets.QuabeRix.Modules.CardFeedDiveLogs.View;
using Assets.QuabeRix.Modules.Location.LocationCore.Geolocations.DiveSites;
using I2.Loc;

namespace Assets.QuabeRix.Modules.CardFeedDiveLogs.Cards
{
    public class LifetimeStatsCardViewModel : ICardViewModel
    {  
        public string MainAverageDiveTime { get; set; }
        public string MainTitle { get; set; }
        public string Date { get; set; }
        public string MainTotalDives { get; set; }
        public string MainTotalUnderWaterTime { get; set; }
        public string MainUniqueLocations { get; set; }

        public string RecentTitle { get; set; }
        public string RecentTotalDives { get; set; }
        public string RecentTotalUnderWaterTime { get; set; }
    }
}
