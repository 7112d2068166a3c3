namespace Assets.QuabeRix.Modules.CardFeedDiveLogs.Cards
{
    /// <summary>
    /// The size of the dive cards in the feed; the value is what DiveListType stores.
    /// </summary>
    public enum DiveCardType
    {
        Graph = 0,
        Small = 1,
        Medium = 2
    }
}
