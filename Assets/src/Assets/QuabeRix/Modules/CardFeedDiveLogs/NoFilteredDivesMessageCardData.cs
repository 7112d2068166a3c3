/*
 * ICardData holding a total dive count and a filter text.
 */
namespace Assets.QuabeRix.Modules.CardFeedDiveLogs
{
    public class NoFilteredDivesMessageCardData : ICardData
    {
        public int TotalDives { get; set; }
        public string FilterText { get; set; }
    }
}
