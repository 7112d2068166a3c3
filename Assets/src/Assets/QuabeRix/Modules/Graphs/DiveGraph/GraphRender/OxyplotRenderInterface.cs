/*
 * Connects a Unity UI object to OxyPlot as its plot view, handing a PlotModel to a
 * PlotModelRenderer on the same GameObject and routing user input to pan, zoom and selection
 * helpers. Init must run before SetPlotModel, because SetPlotModel calls the renderer that Init
 * looks up, and Init also creates the size watchdog that Update polls each frame. When the watched
 * rect changes size, the plot is rendered again and the zoom feature is reset. Every input handler
 * returns early when the inspector flag blocks manipulation or an overlay is open.
 */
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphRender;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.Interaction;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.Interaction.DataSelection;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.Interaction.GraphUserInput;
using Assets.QuabeRix.Modules.Graphs.GraphCore.Style;
using Assets.QuabeRix.TELBETEC.ControlBar;
using Assets.QuabeRix.TELBETEC.Helpers;
using OxyPlot;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphRender
{
    public class OxyplotRenderInterface : MonoBehaviour, IPlotView
    {
        // Passed in via the inspector
        [SerializeField] private Scripts.Source.OxyPlot.Rendering.RenderContext.VectrosityReferencePackage _vectrosityReferencePackage;
        /// <summary>
        /// Input handlers call this without a null check unless _preventGraphManipulation is true,
        /// because the || short-circuits; ShowTracker alone tolerates null.
        /// </summary>
        [SerializeField] private TELBETEC_OverlayController _overlayController;
        /// <summary>
        /// Optional: every use goes through ?., so leaving it unset simply drops info panels,
        /// selection updates and zoom-feature resets.
        /// </summary>
        [SerializeField] private GraphUserSelectedDataDisplayController _userSelectionController;
        [Tooltip("Prevent a user from being able to interact (zoom / select) on THIS specific graph. Inspector set.")]
        [SerializeField] private bool _preventGraphManipulation;

        /// <summary>
        /// Stays null until Init, which is what lets InvalidatePlot (and so OnEnable) do nothing on
        /// a graph that has not been initialised.
        /// </summary>
        private PlotModelRenderer _plotModelRenderer;
        private PlotModel _plotModel;
        private RectDimensionsWatchDog _rectDimensionsWatchdog;

        /// <summary>
        /// Created on first read of ActualController and kept for later calls.
        /// </summary>
        private IPlotController _defaultController;

        public void Init(GraphStyleModel graphStyleModel)
        {
            // Needs a PlotModelRenderer on this GameObject; the renderer is told whether
            // interaction is blocked so each instruction package it renders carries that flag.
            _plotModelRenderer = GetComponent<PlotModelRenderer>();
            _plotModelRenderer.Init(_preventGraphManipulation);
            _userSelectionController?.Init();

            // Until this runs, Update returns early, so size tracking starts only after Init.
            _rectDimensionsWatchdog = new RectDimensionsWatchDog(_vectrosityReferencePackage.GraphDisplayRect);

            var plotImage = GetComponent<Image>();

            if (plotImage != null)
            {
                plotImage.color = graphStyleModel.BackgroundColor;
            }

            ResetUserInteraction();
        }

        public void OnEnable()
        {
            // Re-renders whenever the component is re-enabled, so the graph redraws after being
            // hidden.
            InvalidatePlot();
        }

        public void Update()
        {
            UpdateRectDimensions();
        }

        /// <summary>
        /// When changing dimensions of the window (e.g. going from Dive List and Dive Graph on tablet to just graph on large desktop),
        /// We want to trigger a complete plot model render.
        /// </summary>
        private void UpdateRectDimensions()
        {
            if (_rectDimensionsWatchdog == null)
            {
                return;
            }
            // The change is tested before the new size is recorded, so each frame compares against
            // the previous frame's size; swapping these steps would hide every change.
            if (_rectDimensionsWatchdog.DimensionsChanged())
            {
                InvalidatePlot();
                _userSelectionController?.ResetZoomFeature();
            }
            _rectDimensionsWatchdog.UpdateRectDimensions();
        }

        public void SetPlotModel(PlotModel plotModel)
        {
            // Stored before the null check, so passing null clears ActualModel while the renderer
            // keeps its previous model and InvalidatePlot still redraws that one.
            _plotModel = plotModel;

            if (_plotModel == null)
            {
                return;
            }

            ((IPlotModel)_plotModel).AttachPlotView(this);
            // PlotModelRenderer.SetModel renders at once only when this is a different model than
            // it already holds.
            _plotModelRenderer.SetModel(plotModel);
            _userSelectionController?.SetPlotModel(plotModel);
        }

        /// <summary>
        /// updateData is ignored: RenderGraph always calls Update with updateData true before
        /// drawing.
        /// </summary>
        public void InvalidatePlot(bool updateData = true)
        {
            if (_plotModelRenderer == null)
            {
                return;
            }
            _plotModelRenderer.RenderGraph();
        }

        public PlotModel ActualModel => _plotModel;

        Model IView.ActualModel => _plotModel;

        public void HandleKeyDown(OxyKey oxyKey, OxyModifierKeys modifierKeys)
        {
            if (_preventGraphManipulation || _overlayController.HasOverlayOpen())
            {
                return;
            }
            // The zoom feature is reset before each key is handed to the key-binding controller.
            ResetUserInteraction();
            ActualController.HandleKeyDown(this, new OxyKeyEventArgs { Key = oxyKey, ModifierKeys = modifierKeys });
        }

        public void HandleTouchDelta(OxyTouchEventArgs args)
        {
            if (_preventGraphManipulation || _overlayController.HasOverlayOpen())
            {
                return;
            }
            ActualController.HandleTouchDelta(this, args);
        }

        public void UserPanned(double delta)
        {
            if (_preventGraphManipulation || _overlayController.HasOverlayOpen())
            {
                return;
            }

            // Unlike the two zoom handlers, panning leaves the zoom feature untouched before the
            // redraw.
            GraphPlotViewPanController.PanGraph(_plotModel, delta);
            InvalidatePlot();
        }

        public void UserZoomedWithPinchGesture(bool zoomingIn, float atGraphXPointAsFraction, float zoomChange)
        {
            if (_preventGraphManipulation || _overlayController.HasOverlayOpen())
            {
                return;
            }
            _userSelectionController?.ResetZoomFeature();
            GraphPlotViewZoomController.ZoomAt(_plotModel, zoomingIn, atGraphXPointAsFraction, zoomChange);
            InvalidatePlot();
        }

        public void UserZoomedWithMouseWheel(bool zoomingIn, float atGraphXPointAsFraction)
        {
            if (_preventGraphManipulation || _overlayController.HasOverlayOpen())
            {
                return;
            }

            _userSelectionController?.ResetZoomFeature();

            // Only the wheel path asks the zoom controller for the step; pinch gestures supply
            // their own zoomChange.
            var zoomChange = GraphPlotViewZoomController.GetMouseWheelZoomChange(zoomingIn);
            GraphPlotViewZoomController.ZoomAt(_plotModel, zoomingIn, atGraphXPointAsFraction, zoomChange);
            InvalidatePlot();
        }

        public void ShowTracker(TrackerHitResult trackerHitResult)
        {
            // If the graph is open in FullScreen Mode, and the Notes panel is open, then do not show a hover graph tracker.
            if (_overlayController != null && _overlayController.HasOverlayOpen())
            {
                // The hover panel is hidden rather than left showing stale data while an overlay
                // is open.
                HideTracker();
                return;
            }
            _userSelectionController?.ShowAndUpdateInfoPanel(trackerHitResult);
        }

        public void HideTracker()
        {
            _userSelectionController?.HideHoverInfoPanel();
        }

        public void UserInteractionBegan()
        {
            _userSelectionController?.BeginUserSelection();
        }

        public void UserInteractionEnded()
        {
            _userSelectionController?.EndSelectionUpdate();
        }

        public void ResetUserInteraction()
        {
            _userSelectionController?.ResetZoomFeature();
        }

        /// <summary>
        /// Built from the rect's local coordinates with yMax as top; for example xMin -100, yMax
        /// 50, width 200, height 100 gives OxyRect(-100, 50, 200, 100).
        /// </summary>
        public OxyRect ClientArea => new OxyRect(_vectrosityReferencePackage.GraphDisplayRect.rect.xMin, _vectrosityReferencePackage.GraphDisplayRect.rect.yMax, _vectrosityReferencePackage.GraphDisplayRect.rect.width, _vectrosityReferencePackage.GraphDisplayRect.rect.height);

        public IController ActualController => _defaultController ?? (_defaultController = new GraphKeyBindingController());

        public void ShowZoomRectangle( OxyRect rectangle ) { /* not used. */}

        public void HideZoomRectangle() { /* not used. */ }

        public void SetClipboardText( string text ) { /* not used. */ }

        public void SetCursorType( CursorType cursorType) { /* not used. */ }
    }
}
