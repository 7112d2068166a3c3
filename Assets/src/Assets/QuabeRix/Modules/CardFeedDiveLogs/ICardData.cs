namespace Assets.QuabeRix.Modules.CardFeedDiveLogs
{
    /// <summary>
    /// The data behind one card of the dive feed; CardDataType tells the kinds apart.
    /// </summary>
    public interface ICardData
    {
    }
}
