/*
 * Maps a card data object to an integer type code: 0 for a dive card, 1 for period stats and 2 for
 * lifetime stats.
 */
using Assets.QuabeRix.Modules.CardFeedDiveLogs.Cards;

namespace Assets.QuabeRix.Modules.CardFeedDiveLogs
{
    public static class CardDataHelper
    {
        public static int GetCardDataType(ICardData cardData)
        {
            if (cardData is DiveCardData)
            {
                return 0;
            }
            else if (cardData is PeriodStatsCardData)
            {
                return 1;
            }
            else if (cardData is LifetimeStatsCardData)
            {
                return 2;
            }
            // Any other card type, and a null card, also gets 0, the same code as a dive card.
            return 0;
        }
    }
}
