using System;

namespace Assets.QuabeRix.Modules.CardFeedDiveLogs.Cards
{
    /// <summary>
    /// A news card as the feed shows it: its texts, and what a click on it does.
    /// </summary>
    public class NewsCardViewModel : NewsCard, ICardViewModel
    {
        public Action OnClick;
    }
}
