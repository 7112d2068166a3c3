/*
 * Fills a scroller cell for a period-statistics card and manages the render texture its graph is
 * drawn into. SetData copies the view model's preformatted strings into the text widgets and tags
 * the cell as a period-stats cell. Init sizes a new RenderTexture to the graph image's current
 * rect and replaces any texture left by an earlier Init. SetIsPendingUpdate and SetPendingDone
 * show or hide a pending icon and dim or restore the graph while it is redrawn.
 */
using EnhancedUI.EnhancedScroller;
using MaterialUI;
using CalraTo;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.QuabeRix.Modules.CardFeedDiveLogs.View
{
    public class DiveCardPeriodStatsViewComponent : EnhancedScrollerCellView
    {
        public float Height = 0;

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

        public void SetData(Cards.PeriodStatsCardViewModel diveCardModel)
        {
            TitleText.text = diveCardModel.Title;
            Date.text = diveCardModel.Date;
            TotalDives.text = diveCardModel.TotalDives;
            TotalUnderWaterTime.text = diveCardModel.TotalUnderWaterTime;
            AverageDiveTime.text = diveCardModel.AverageDiveTime;
            UniqueLocations.text = diveCardModel.UniqueLocations;
            // EnhancedScroller reuses cell views by this identifier, so the tag keeps this view
            // grouped with other period-stats cells.
            cellIdentifier = EnhancedScrollerCellIdentifiers.PeriodStats;
        }

        public void Init()
        {
            var rect = GraphImageComponent.GetComponent<RectTransform>();
            var width = (int)rect.rect.width;
            var height = (int)rect.rect.height;

            GraphPendingUpdate.enabled = false;

            // A rect that has no laid-out size yet reports zero, and a zero-sized RenderTexture
            // cannot be created, so Init stops here after hiding the pending icon and leaves any
            // old texture in place.
            if (width <= 0 || height <= 0)
            {
                LogManager.Trace($"Unable to create render texture due to ui dimensions [w{width}:h{height}]", LogManager.LOGLEVEL.ERR);
                return;
            }

            // Releasing and destroying the old texture before replacing it keeps repeated Init
            // calls from leaving unreferenced GPU textures behind.
            var previousRt = GraphImageComponent.texture as RenderTexture;
            if (previousRt != null)
            {
                GraphImageComponent.texture = null;
                previousRt.Release();
                Destroy(previousRt);
            }

            var rt = new RenderTexture(width, height, 24, RenderTextureFormat.ARGB32); //in case we are recreating the scorllers, reset to default transparency texture.
            rt.Create();
            GraphImageComponent.texture = rt;
        }

        public void SetIsPendingUpdate()
        {
            GraphPendingUpdate.enabled = true;
            var color = Color.white;
            // Half alpha dims the stale graph while the new render is pending.
            color.a = .5f;
            GraphImageComponent.color = color;
        }

        public void SetPendingDone()
        {
            GraphPendingUpdate.enabled = false;
            GraphImageComponent.color = Color.white;
        }
    }
}
