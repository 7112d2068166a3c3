/*
 * Shows one period-statistics card in a scroller list, with a graph drawn into a render texture.
 * SetData copies the view model's strings into the text widgets and tags the cell as
 * "STATS_PERIOD". Init sizes a new render texture from the graph image's rect and swaps it in.
 * SetIsPendingUpdate and SetPendingDone switch the graph between a half-faded pending look and
 * full opacity, with the pending icon shown or hidden.
 */
using Assets.QuabeRix.Modules.CardFeedDiveLogs.Cards;
using EnhancedUI.EnhancedScroller;
using MaterialUI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.QuabeRix.Modules.CardFeedDiveLogs.View
{
    public class DiveCardPeriodStatsViewComponentOffScreen : EnhancedScrollerCellView
    {
        public float Height;

        [Header("Interaction Widget")]
        public Button MainButton;

        [Header("View Widgets")]
        public Text TitleText;
        public Text Date;
        public Text TotalDives;
        public Text TotalUnderWaterTime;
        public Text AverageDiveTime;
        public Text UniqueLocations;
        public VectorImage GraphPendingUpdate;
        public RawImage GraphImageComponent;
        public RectTransform RectTransform;

        public void SetData(PeriodStatsCardViewModel diveCardModel)
        {
            TitleText.text = diveCardModel.Title;
            Date.text = diveCardModel.Date;
            TotalDives.text = diveCardModel.TotalDives;
            TotalUnderWaterTime.text = diveCardModel.TotalUnderWaterTime;
            AverageDiveTime.text = diveCardModel.AverageDiveTime;
            UniqueLocations.text = diveCardModel.UniqueLocations;
            // This identifier is set on every SetData call, so a recycled cell always reports the
            // stats type after being filled.
            cellIdentifier = "STATS_PERIOD";
        }

        public void Init()
        {
            RectTransform rect = GraphImageComponent.GetComponent<RectTransform>();
            // The float rect size is truncated, so a width of 0.7 becomes 0 and is rejected below.
            var width = (int)rect.rect.width;
            var height = (int)rect.rect.height;

            // The pending icon is hidden before the size check, so it stays hidden even when no
            // texture is made.
            GraphPendingUpdate.enabled = false;
            if (width <= 0 || height <= 0)
            {
                LogManager.Trace($"Unable to create render texture due to ui dimensions [w{width}:h{height}]");
                return;
            }

            // The render texture matches the graph image's pixel size and has a 24-bit depth
            // buffer.
            RenderTexture rt = new RenderTexture(width, height, 24);
            rt.Create();
            // The "as" cast yields null when the current texture is not a RenderTexture, so only a
            // render texture from an earlier Init is released.
            var oldRt = GraphImageComponent.texture as RenderTexture;
            if (oldRt != null)
            {
                oldRt.Release();
            }
            GraphImageComponent.texture = rt;
        }

        public void SetIsPendingUpdate()
        {
            GraphPendingUpdate.enabled = true;
            var fader = Color.white;
            // Half alpha fades the old graph while the pending icon shows; SetPendingDone restores
            // full white.
            fader.a = 0.5f;
            GraphImageComponent.color = fader;
        }

        public void SetPendingDone()
        {
            GraphPendingUpdate.enabled = false;
            GraphImageComponent.color = Color.white;
        }
    }
}
