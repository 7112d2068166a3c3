/*
 * String keys tagging each kind of feed cell; the period-stats view assigns PeriodStats as its
 * cellIdentifier.
 */
namespace Assets.QuabeRix.Modules.CardFeedDiveLogs.View
{
    public class EnhancedScrollerCellIdentifiers
    {
        public const string Dive = "DIVE";
        public const string PeriodStats = "STATS_PERIOD";
        public const string LifetimeStats = "STATS_LIFETIME";
        public const string Message = "MESSAGE";
        public static string News = "NEWS";
    }
}
