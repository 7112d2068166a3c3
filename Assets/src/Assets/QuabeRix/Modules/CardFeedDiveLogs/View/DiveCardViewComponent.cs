/*
 * Binds a dive view model to one dive card in the feed, whether the card comes from the small,
 * medium or full template. Widgets that a layout lacks are null-checked and skipped. The location
 * and buddy rows hide when they are empty. The card's GraphComponent receives the dive id so that
 * a late graph render can be matched to the dive now shown, and non-syncable dives get a reddish
 * button tint.
 */
using Assets.Prefabs.ui.Common.UnitySimpleWidgets;
using Assets.QuabeRix.Modules.CardFeedDiveLogs.Cards;
using QuabeRix.Modules.DiveComputer.DiveComputerWindow.Panels.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.QuabeRix.Modules.CardFeedDiveLogs.View
{
    public class DiveCardViewComponent : DiveFeedCardBase
    {
        [Header("Interaction Widget")]
        public Button MainButton;

        [Header("View Widgets")]
        public Text DiveNumberText;

        public Text DebugDiveIdText;

        public Text TitleText;

        public Text DateText;

        public Text ShortDateText;

        public CardText Location;

        public CardText Depth;

        public CardText Buddy;

        public CardText Length;

        public CardText DCModelName;

        public ImageIconDiveComputerWidget IconDiveComputerWidget;

        public DiveFeedGraphComponent GraphComponent;

        public void SetData(DiveCardViewModel diveCardViewModel)
        {
            DebugDiveIdText.text = diveCardViewModel.DiveId.ToString();
            TitleText.text = diveCardViewModel.Title;

            if (DateText != null)
            {
                DateText.text = diveCardViewModel.Date;
            }

            if (ShortDateText != null)
            {
                ShortDateText.text = diveCardViewModel.ShortDateTime;
            }

            Buddy.Text = diveCardViewModel.Buddy;
            Depth.Text = diveCardViewModel.Depth;
            Length.Text = diveCardViewModel.Length;
            Location.Text = diveCardViewModel.Location;

            if (DCModelName != null)
            {
                DCModelName.Text = diveCardViewModel.DiveComputerModelName;
            }

            if (DiveNumberText != null)
            {
                DiveNumberText.text = diveCardViewModel.DiveNumber;
            }

            // Location is trimmed first, so a whitespace-only location hides its row, while Buddy
            // is checked untrimmed. A null Location makes Trim throw.
            Location.Show = !string.IsNullOrEmpty(diveCardViewModel.Location.Trim());
            Buddy.Show = !string.IsNullOrEmpty(diveCardViewModel.Buddy);

            IconDiveComputerWidget.SetDiveComputerByModelName(diveCardViewModel.DiveComputerModelName);

            if (GraphComponent != null)
            {
                // Cells are recycled, so this id lets DiveFeedGraphComponent.SetPendingDone drop a
                // graph that finishes rendering after the cell has been rebound to another dive.
                GraphComponent.CurrentDiveId = diveCardViewModel.DiveId;
            }

            // The early return keeps the non-syncable tint from being overwritten by the default
            // blue below.
            if (!diveCardViewModel.Syncable)
            {
                MainButton.image.color = new Color(0.50f, 0.2f, 0.2f);
                return;
            }

            MainButton.image.color = new Color(0.05257732f, 0.1979382f, 0.3f); //SW:Square:Blue
        }
    }
}
