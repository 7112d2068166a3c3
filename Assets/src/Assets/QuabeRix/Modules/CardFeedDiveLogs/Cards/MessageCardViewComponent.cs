/*
 * Scroller cell that shows one message string, tags itself "MESSAGE" on each bind and exposes
 * Height for the row size.
 */
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.QuabeRix.Modules.CardFeedDiveLogs.Cards
{
    public class MessageCardViewComponent : EnhancedScrollerCellView
    {
        public Text Message;

        public float Height;

        public void SetData(MessageCardViewModel messageCardViewModel)
        {
            Message.text = messageCardViewModel.Message;
            cellIdentifier = "MESSAGE";
        }
    }
}
