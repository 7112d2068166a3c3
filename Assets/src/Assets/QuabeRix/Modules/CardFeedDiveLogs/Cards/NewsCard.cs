/*
 * Data for a news card: title, date, body and optional image bytes.
 */
namespace Assets.QuabeRix.Modules.CardFeedDiveLogs.Cards
{
    public class NewsCard : ICardData
    {
        public string Title;
        public string Date;
        public string Body;
        public byte[] ImageBytes = null;
    }
}
