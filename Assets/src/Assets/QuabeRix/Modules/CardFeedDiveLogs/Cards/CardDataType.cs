/*
 * Maps card data objects to the integer type codes that the scroller delegate switches on to pick
 * a prefab and a row height.
 */
using Assets.QuabeRix.Modules.CardFeedDiveLogs;
using Assets.QuabeRix.Modules.CardFeedDiveLogs.Cards;

namespace Assets.QuabeRix.Modules.CardFeedDiveLogs.Cards
{
    public class CardDataType
    {
        public const int DiveCard = 0;
        public const int PeriodStatsCard = 1;
        public const int LifetimeStatsCard = 2;
        public const int MessageCard = 3;
        public const int NewsCard = 4;

        /// <summary>
        /// Checks the concrete type in a fixed order; the message code covers both the
        /// no-filter-match card and the introduction card, and anything unmatched, null included,
        /// falls back to 0, the dive card code.
        /// </summary>
        public static int GetType(ICardData cardData)
        {
            if (cardData is DiveCardData)
            {
                return DiveCard;
            }
            else if (cardData is PeriodStatsCardData)
            {
                return PeriodStatsCard;
            }
            else if (cardData is LifetimeStatsCardData)
            {
                return LifetimeStatsCard;
            }
            else if (cardData is NoFilteredDivesMessageCardData || cardData is IntroductionCard)
            {
                return MessageCard;
            }
            else if (cardData is NewsCard)
            {
                return NewsCard;
            }

            return 0;
        }

    }
}
