namespace Assets.QuabeRix.Modules.CardFeedDiveLogs.Cards
{
    /// <summary>
    /// Preformatted statistics of one period of dives, as the period stats card shows them.
    /// </summary>
    public class PeriodStatsCardViewModel : ICardViewModel
    {
        public string Title { get; set; }
        public string Date { get; set; }
        public string TotalDives { get; set; }
        public string TotalUnderWaterTime { get; set; }
        public string AverageDiveTime { get; set; }
        public string UniqueLocations { get; set; }
    }

    /// <summary>
    /// Card data for the statistics of one period of dives.
    /// </summary>
    public class PeriodStatsCardData : ICardData
    {
    }
}
