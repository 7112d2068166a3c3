/*
 * Scroller cell for the lifetime stats card: SetData copies the view model's main and recent
 * strings into its text fields and tags the cell "STATS_LIFETIME"; the delegate reads Height for
 * the row size and attaches the MainButton click handler.
 */
using Assets.Prefabs.ui.Common.UnitySimpleWidgets;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.QuabeRix.Modules.CardFeedDiveLogs.Cards
{
    public class LifeTimeStatsCardViewComponent : EnhancedScrollerCellView
    {
        [Header("Main Button")] 
        public Button MainButton;

        [Header("Main Section")]
        public Text Title;
        [SerializeField] private CardText TotalDives;
        [SerializeField] private CardText TotalUnderwaterTime;

        [Header("Period Section")] 
        public Text RecentTitle;
        [SerializeField] private CardText RecentTotalDives;
        [SerializeField] private CardText RecentTotalUnderwaterTime;

        public float Height;

        /// <summary>
        /// The cell identifier is set on every bind, after the texts; EnhancedScroller uses
        /// cellIdentifier to match recycled views of the same kind.
        /// </summary>
        public void SetData(LifetimeStatsCardViewModel lifetimeStatsCardViewModel)
        {
            Title.text = lifetimeStatsCardViewModel.MainTitle;
            TotalDives.Text = lifetimeStatsCardViewModel.MainTotalDives;
            TotalUnderwaterTime.Text = lifetimeStatsCardViewModel.MainTotalUnderWaterTime;

            RecentTitle.text = lifetimeStatsCardViewModel.RecentTitle;
            RecentTotalDives.Text = lifetimeStatsCardViewModel.RecentTotalDives;
            RecentTotalUnderwaterTime.Text = lifetimeStatsCardViewModel.RecentTotalUnderWaterTime;

            cellIdentifier = "STATS_LIFETIME";
        }
    }
}
