/*
 * Serializable settings holding one feed window range for each grouping period: week, month,
 * season and year.
 */
using Assets.QuabeRix.Modules.CardFeedDiveLogs.View;

namespace Assets.QuabeRix.Modules.CardFeedDiveLogs
{

    [System.Serializable]
    public class DiveFeedWindowRanges
    {
        public FeedWindowRange WeekWindow;
        public FeedWindowRange MonthWindow;
        public FeedWindowRange SeasonWindow;
        public FeedWindowRange YearWindow;
    }

}
