namespace Assets.QuabeRix.Modules.CardFeedDiveLogs.Cards
{
    /// <summary>
    /// What one card of the dive feed shows.
    /// </summary>
    public interface ICardViewModel
    {
    }
}
