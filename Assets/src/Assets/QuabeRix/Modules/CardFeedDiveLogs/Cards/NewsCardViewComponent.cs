/*
 * Fills a recycled scroller cell from a news card view model and rewires its button for that card.
 */
using Assets.QuabeRix.Modules.CardFeedDiveLogs.View;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.QuabeRix.Modules.CardFeedDiveLogs.Cards
{
    /// <summary>
    /// Scroller cell showing a news card; clicking it runs the card's action.
    /// </summary>
    public class NewsCardViewComponent : EnhancedScrollerCellView
    {
        public Button MainButton;
        public Text Title;
        public Text Date;
        public Text Body;

        public float Height;

        public void SetData(NewsCardViewModel newsCardViewModel)
        {
            Title.text = newsCardViewModel.Title;
            Date.text = newsCardViewModel.Date;
            Body.text = newsCardViewModel.Body;
            // Cells are reused for other cards, so old listeners are cleared first; without this,
            // a click would also run every earlier card's action.
            MainButton.onClick.RemoveAllListeners();
            // A card without an action is still clickable and does nothing.
            MainButton.onClick.AddListener(() => newsCardViewModel.OnClick?.Invoke());
            cellIdentifier = EnhancedScrollerCellIdentifiers.News;
        }
    }
}
