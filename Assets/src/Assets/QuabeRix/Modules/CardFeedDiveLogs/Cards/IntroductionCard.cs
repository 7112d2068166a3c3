/*
 * Marker card with no data, added when the cache holds no dive logs at all.
 */
namespace Assets.QuabeRix.Modules.CardFeedDiveLogs.Cards
{
    public class IntroductionCard : ICardData
    {
    }
}
