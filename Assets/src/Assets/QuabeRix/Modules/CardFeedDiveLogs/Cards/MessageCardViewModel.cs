/*
 * Message cards carry one string; MessageCardFactory builds them from localized templates and
 * passes news view models through unchanged.
 */
using DiveLogModels;
using EnhancedUI.EnhancedScroller;
using Assets.QuabeRix.Modules.CardFeedDiveLogs.Cards;
using I2.Loc;
using Assets.QuabeRix.Modules.CardFeedDiveLogs.View;
using UnityEngine;
using Assets.Scripts.UI;

namespace Assets.QuabeRix.Modules.CardFeedDiveLogs.Cards
{
    public class MessageCardViewModel : ICardViewModel
    {
        public string Message { get; set; }
    }

    public static class MessageCardFactory
    {
        /// <summary>
        /// Fills the no-match template with the filter text as argument 0 and the total dive count
        /// as argument 1.
        /// </summary>
        public static MessageCardViewModel BuildNoFilteredDivesCard(NoFilteredDivesMessageCardData cardData)
        {
            return new MessageCardViewModel()
            {
                Message = string.Format(ScriptLocalization.dive_list.f_filter_no_dives_0_1, cardData.FilterText, cardData.TotalDives)
            };
        }

        /// <summary>
        /// Colours three localized pieces, the no-dives title, the connect menu name and the
        /// profile menu name, and inserts them into the template as arguments 0, 1 and 2.
        /// </summary>
        public static MessageCardViewModel BuildIntroductionDivesCard(IntroductionCard introductionCardData)
        {
            var syncDiveText = UIStandards.ApplyTitleColour(ScriptLocalization.dive_list.no_dives_to_show);
            var syncDivePart2 = UIStandards.ApplyValueColour(ScriptLocalization.menu.connect);

            var menuProfileText = UIStandards.ApplyValueColour(ScriptLocalization.menu.profile);


            return new MessageCardViewModel()
            {
                Message = string.Format(ScriptLocalization.dive_list.message_card_factory_no_dives, syncDiveText, syncDivePart2, menuProfileText)
            };
        }

        public static NewsCardViewModel BuildNewsCard(NewsCardViewModel newsCardData)
        {
            return newsCardData;
        }
    }
}
