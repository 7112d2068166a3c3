/*
 * Shows one dive in the card feed and controls its graph area, which is in one of three states:
 * graph, pending or no graph available. SetData fills the text fields, hides the site and buddy
 * rows when they are empty, and remembers the dive id. Graph results arrive later through
 * SetPendingDone, and a result for a different dive is ignored. This prevents a recycled cell from
 * showing another dive's graph. UpdateDimensionCheck records the graph image's pixel size in
 * GraphDimensions for use by the rendering code.
 */
using Assets.Prefabs.ui.Common.UnitySimpleWidgets;
using Assets.QuabeRix.Modules.CardFeedDiveLogs.Cards;
using Assets.QuabeRix.Modules.DiveComputerWindow.Scripts;
using Assets.QuabeRix.Modules.GraphRender.GraphOffscreenCameraRender;
using EnhancedUI.EnhancedScroller;
using MaterialUI;
using UnityEngine;
using UnityEngine.UI;
using QuabeRix.Modules.DiveComputer.DiveComputerWindow.Panels.Common;

namespace Assets.QuabeRix.Modules.CardFeedDiveLogs.View
{
    public class DiveCardViewComponentOffScreen : EnhancedScrollerCellView
    {
        public float Height;

        [Header("Interaction Widget")]
        public Button MainButton;

        [Header("View Widgets")]
        public Text DebugDiveIdText;
        public Text TitleText;
        public Text DateText;
        public CardText Location;
        public CardText Site;
        public CardText Depth;
        public CardText Buddy;
        public CardText Length;
        public ImageIconDiveComputerWidget IconDiveComputerWidget;
        public RawImage GraphImage;
        public GameObject GraphObject;
        public GameObject PendingObject;
        public GameObject NoGraphAvailable;
        public RectTransform RectTransform;
        public VectorImage PendingImage;

        /// <summary>
        /// Set in SetData and compared in SetPendingDone, so a late render result only applies to
        /// the dive this cell currently shows.
        /// </summary>
        private string currentDiveId;

        /// <summary>
        /// Used to save the detected dimensions of the GraphImage
        /// </summary>
        [HideInInspector]
        public Vector2 GraphDimensions;

        public void SetData(DiveCardViewModel diveCardViewModel)
        {
            DebugDiveIdText.text = diveCardViewModel.DiveId.ToString();
            TitleText.text = diveCardViewModel.Title;
            DateText.text = diveCardViewModel.Date;
            Site.Text = diveCardViewModel.Location;
            Buddy.Text = diveCardViewModel.Buddy;
            Depth.Text = diveCardViewModel.Depth;
            Length.Text = diveCardViewModel.Length;
            // An empty or null location or buddy hides that row instead of showing a blank label.
            Site.Show = !string.IsNullOrEmpty(diveCardViewModel.Location);
            Buddy.Show = !string.IsNullOrEmpty(diveCardViewModel.Buddy);
            currentDiveId = diveCardViewModel.DiveId;
            cellIdentifier = EnhancedScrollerCellIdentifiers.Dive;
            IconDiveComputerWidget.SetDiveComputerByModelName(diveCardViewModel.DiveComputerModelName);
        }

        public void Init()
        {
            UpdateDimensionCheck();
        }

        /// <summary>
        /// Stores the graph image's truncated rect size in GraphDimensions unless the size is
        /// unusable.
        /// </summary>
        public void UpdateDimensionCheck()
        {
            RectTransform rect = GraphImage.GetComponent<RectTransform>();
            var width = (int)rect.rect.width;
            var height = (int)rect.rect.height;

            // A zero width always rejects. A zero height rejects only while no width has been
            // stored yet. For example, with 300 already stored, a 300 x 0 rect passes and stores
            // (300, 0).
            if (width <= 0 || (height <= 0 && GraphDimensions.x <= 0))
            {
                LogManager.Trace($"Unable to create render texture due to ui dimensions [w{width}:h{height}]");
                return;
            }

            GraphDimensions.x = width;
            GraphDimensions.y = height;
        }

        public void SetIsPendingUpdate()
        {
            // Hides both the graph and the no-graph message so that only the pending indicator
            // shows.
            GraphObject.SetActive(false);
            PendingObject.SetActive(true);
            NoGraphAvailable.SetActive(false);
        }

        /// <summary>
        /// Applies a finished render to this cell if it is still showing the rendered dive.
        /// </summary>
        public void SetPendingDone(string renderedDiveId, Texture texture, GraphDiveLogImageHelper.RenderRequestResult renderRequestResult)
        {
            //If user has scrolled away and the graph image is different displayed must be ignored
            var isDisplayed = currentDiveId == renderedDiveId;
            if (!isDisplayed)
            {
                return;
            }

            // With no graph, the graph object stays inactive from SetIsPendingUpdate and only the
            // message is shown.
            if (renderRequestResult == GraphDiveLogImageHelper.RenderRequestResult.NoGraphAvailable)
            {
                PendingObject.SetActive(false);
                NoGraphAvailable.SetActive(true);
                return;
            }

            GraphImage.texture = texture;
            PendingObject.SetActive(false);
            GraphObject.SetActive(true);
        }

        /// <summary>
        /// This overload only swaps pending for graph; it does not check the dive id or set a
        /// texture.
        /// </summary>
        public void SetPendingDone()
        {
            PendingObject.SetActive(false);
            GraphObject.SetActive(true);
        }
    }
}
