using UnityEngine;
using OxyPlot;

using Assets.Scripts;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.Interaction.GraphInfoPanel;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.Interaction.GraphInfoPanel.Models;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.Interaction.GraphInfoPanel.PanelInfoAssembly;
using Assets.QuabeRix.Modules.Graph.DiveGraph.GraphModels;

/// <summary>
/// This script controls the distinctive orange "strip" that selects an area within the graph for easier reading.
/// 1) The infoPanel text can be turned on or off via preferences, using the inherited GraphInfoDisplayPanel.
///
/// Clicking starts a selection. Two panels then appear around the orange strip.
///
/// The obfuscators hide the parts of the graph outside the selection.
/// One panel shows the minimum/maximum values of the selected range, the other the average values.
///
/// At each end of the strip is an interactable handle, displaying the left-right resize cursor.
/// Dragging a handle resizes the selection from that side.
///
/// When the selection is dragged past its starting point, the panels swap sides.
/// </summary>

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.Interaction.DataSelection
{
    public class GraphUserSelectedDataDisplayController : MonoBehaviour
    {
        [SerializeField] private RectTransform _oxyplotCanvas;
        [SerializeField] private GraphInfoDisplayPanel _hoverInfoDisplayPanel;
        [SerializeField] private Texture2D _resizeCursor;

        private GraphUserSelectionUIController _selectionUiController;

        private Camera _screenCamera; //cached for hitTheOutsideWorld detection

        private PlotModel _plotModel;

        private InfoPanelHoverTextPreference _infoPanelHoverTextPreference;

        private GraphInteractionType _graphInteractionType;

        #region States
        /// <summary>
        /// Screen-space mouse positions. Start is the fixed end of the strip and Dynamic is the end
        /// being dragged.
        /// </summary>
        private Vector2 _selectionStartMousePosition = Vector2.zero;
        private Vector2 _selectionDynamicMousePosition = Vector2.zero;
        private TrackerHitResult _currentHitResult = null;
        /// <summary>
        /// The start and end hits give the data range for the summaries and for zooming. During a
        /// resize they are swapped as needed.
        /// </summary>
        private TrackerHitResult _selectionStartHitResult = null;
        private TrackerHitResult _selectionEndHitResult = null;
        /// <summary>
        /// True when the dragged end lies right of the fixed end; it decides which panel gets which
        /// summary.
        /// </summary>
        private bool _dynamicIsOnTheRight = false;
        private bool _userSelectionInProgress = false;
        private bool _selectionBarsDisplayed = false;
        private bool _resizeCursorDisplayed = false;
        #endregion


        public void Init()
        {
            _selectionUiController = GetComponent<GraphUserSelectionUIController>();
            _selectionUiController.Init(ZoomButtonClicked, ResetButtonClicked);

            _screenCamera = Camera.main;

            UpdateInfoPanelPreference();
            // Keeps the text preference in step with later preference changes. The handler is
            // never removed here.
            GraphPreferences.GraphPreferencesChanged += UpdateInfoPanelPreference;

            _hoverInfoDisplayPanel.Init(true);
        }

        private void UpdateInfoPanelPreference()
        {
            int presetGraphPresetSelection = GraphPreferences.GetInfoPanelTextPreference();
            _infoPanelHoverTextPreference = (InfoPanelHoverTextPreference)presetGraphPresetSelection;
        }

        public void SetInfoPanelPreference(int preference)
        {
            GraphPreferences.SetInfoPanelTextPreference(preference);
        }

        public void SetInteractionType(int preference)
        {
            _graphInteractionType = (GraphInteractionType)preference;
        }

        public void EndSelectionUpdate()
        {
            _userSelectionInProgress = false;
            _selectionUiController.StopZoomUpdate();
        }

        public void ResetZoomFeature()
        {
            EndSelectionUpdate();
            ResetCursor();
            _selectionBarsDisplayed = false;
            _selectionUiController.HideSelectionFeature();
        }

        public void HideHoverInfoPanel()
        {
            _hoverInfoDisplayPanel.HideTracker();
        }

        public void SetPlotModel(PlotModel plotModel)
        {
            //Always reset when initing with new plotModel
            //Prevents user from trying to move reset selection outside of other graph
            ResetZoomFeature();
            _plotModel = plotModel;
        }

        /// <summary>
        /// When left clicking we want to start the "drag" feature. 
        /// Several conditions must be met for this to be true:
        ///
        /// 1.The _userSelectionInProgress bool is false (meaning no basic hovering panel.
        /// This same interactive feature can be accessed when this hovering interactability is on.
        ///
        /// 2.The selection method is locked in the "selection method" (may revert the behaviour here).
        /// 3.The _plotmodel is currently active (the graph exists).
        /// </summary>
        public void BeginUserSelection()
        {
            // A new drag can start only when nothing is in progress and no strip is shown. While a
            // strip is shown, a press is taken by the handles or the buttons.
            if (_userSelectionInProgress) { return; }
            if (_selectionBarsDisplayed) { return; }
            if (_plotModel == null) { return; }
            if (_graphInteractionType != GraphInteractionType.Selection) { return; }

            _userSelectionInProgress = true;
            _selectionBarsDisplayed = true;
            _selectionStartMousePosition = UnityEngine.Input.mousePosition;


            // Uses the latest hover hit as the fixed end. It is null if no tracker update has
            // arrived yet, and then no summaries are shown.
            _selectionStartHitResult = _currentHitResult;
        }


        /// <summary>
        /// Called from PerpetualTrackController.
        /// </summary>
        /// <param name="trackerHitResult"></param>
        public void ShowAndUpdateInfoPanel(TrackerHitResult trackerHitResult)
        {
            _currentHitResult = trackerHitResult;

            // Only plain hover mode with no selection updates the hover panel. Every other case
            // goes to the selection path, which exits early when no drag is active.
            if (!_selectionBarsDisplayed && !_userSelectionInProgress && _graphInteractionType == GraphInteractionType.Hover)
            {
                UpdateHoverPanel();
            }
            else
            {
                UpdateSelectionPanels();
            }
        }

        private void UpdateHoverPanel()
        {
            string hoverData = "";

            if (_infoPanelHoverTextPreference != InfoPanelHoverTextPreference.None)
            {
                hoverData = GraphTrackerHitDataManager
                    .GetInterpretedDataForHitResult(_plotModel, _currentHitResult, HoverOnly());
            }

            _hoverInfoDisplayPanel.ShowAndUpdateTracker(UnityEngine.Input.mousePosition, hoverData);
        }

        private void UpdateSelectionPanels()
        {
            if (_plotModel == null) { return; }
            _selectionUiController.UpdateDragOptionCursorPosition();
            // The drag cursor is updated even when idle; the data panels are only recomputed
            // during a drag.
            if (!_userSelectionInProgress) { return; }

            HideHoverInfoPanel();

            _selectionEndHitResult = _currentHitResult;
            if (_selectionStartHitResult == null || _selectionEndHitResult == null) { return; }

            var minMaxData = GraphTrackerHitDataManager.GetInterpretedDataBetweenResultsWithMaxMin(_plotModel, _selectionStartHitResult, _selectionEndHitResult,
            _infoPanelHoverTextPreference == InfoPanelHoverTextPreference.HoverOnly);

            var averageData = GraphTrackerHitDataManager.GetInterpretedDataBetweenResultsWithAverage(_plotModel, _selectionStartHitResult, _selectionEndHitResult,
                 _infoPanelHoverTextPreference == InfoPanelHoverTextPreference.HoverOnly);

            _selectionDynamicMousePosition = UnityEngine.Input.mousePosition;
            // Compares screen X of the two ends. When they are equal the dragged end counts as
            // left.
            _dynamicIsOnTheRight = _selectionStartMousePosition.x < _selectionDynamicMousePosition.x;

            SendStringDataToSelectionPanels(_selectionDynamicMousePosition, minMaxData, averageData);
        }

        private void SendStringDataToSelectionPanels(Vector3 mousePos, string startingPointStringData, string dynamicHitDataString)
        {
            //This switcharoo swaps around the selection items when moving left of the starting point.
            if (_dynamicIsOnTheRight)
            {
                _selectionUiController.UpdateLeftSelectionPanel(_selectionStartMousePosition, startingPointStringData, _infoPanelHoverTextPreference);
                _selectionUiController.UpdateRightSelectionPanel(mousePos, dynamicHitDataString, _infoPanelHoverTextPreference);
            }
            else
            {
                _selectionUiController.UpdateLeftSelectionPanel(mousePos, dynamicHitDataString, _infoPanelHoverTextPreference);
                _selectionUiController.UpdateRightSelectionPanel(_selectionStartMousePosition, startingPointStringData, _infoPanelHoverTextPreference);
            }
        }

        private bool HoverOnly()
        {
            return _infoPanelHoverTextPreference == InfoPanelHoverTextPreference.HoverOnly;
        }

        private void ZoomButtonClicked()
        {
            // Needs both hit results to be set. The order of the two X values follows the drag
            // direction and is not sorted here.
            GraphPlotViewZoomController.ZoomIntoSecion(_plotModel, _selectionStartHitResult.DataPoint.X, _selectionEndHitResult.DataPoint.X);
            _plotModel.InvalidatePlot(true);
            ResetZoomFeature();
        }

        private void ResetButtonClicked()
        {
            // Clears zoom on every axis, which brings back the full dive.
            _plotModel.ResetAllAxes();
            _plotModel.InvalidatePlot(true);
            ResetZoomFeature();
        }

        private void Update()
        {
            // Camera.main is null when no camera is tagged main, and then all per-frame handling
            // is skipped.
            if (_screenCamera == null) { return; }

            UpdateHandleMovement();
            HideIfMouseActionsOutsideGraph();
            // Order matters: the resize grab is checked before the outside-graph reset, and the
            // small-area check runs last on release.
            ClearIfZoomedAreaSmall();
        }

        private void UpdateHandleMovement()
        {
            if (!_selectionBarsDisplayed) { return; }
            if (_userSelectionInProgress) { return; }

            var worldMousePos = _screenCamera.ScreenToWorldPoint(UnityEngine.Input.mousePosition);

            if (_selectionUiController.MouseIsInLeftHandle(worldMousePos))
            {
                // Grabbing the handle of the currently fixed end makes it the moving end, so the
                // stored start is swapped to the other end.
                PrepForResizing(_dynamicIsOnTheRight);
            }
            else if (_selectionUiController.MouseIsInRightHandle(worldMousePos))
            {
                PrepForResizing(!_dynamicIsOnTheRight);
            }
            else
            {
                ResetCursor();
            }
        }

        private void PrepForResizing(bool swapHitPositions)
        {
            SetResizeCursor();

            // Grabbing takes effect only on the frame the button goes down; hovering just shows
            // the cursor.
            if (!UnityEngine.Input.GetMouseButtonDown(0)) { return; }

            if (swapHitPositions)
            {
                //Alters which panel is being resized.
                _selectionStartMousePosition = _selectionDynamicMousePosition;
                _selectionStartHitResult = _selectionEndHitResult;
            }

            _userSelectionInProgress = true;
        }

        private void SetResizeCursor()
        {
            // The flag stops SetCursor from being called again every frame while the mouse stays
            // over a handle.
            if (_resizeCursorDisplayed) { return; }
            _resizeCursorDisplayed = true;
            // The hotspot is the centre of the texture, so the arrows point at the mouse position.
            Cursor.SetCursor(_resizeCursor, new Vector2(_resizeCursor.width / 2f, _resizeCursor.height / 2f), CursorMode.Auto);
        }

        private void ResetCursor()
        {
            if (!_resizeCursorDisplayed) { return; }
            _resizeCursorDisplayed = false;
            Cursor.SetCursor(null, Vector2.one, CursorMode.Auto);
        }

        private void HideIfMouseActionsOutsideGraph()
        {
            // Any held left button outside the plot canvas clears the selection, including a drag
            // that leaves the graph.
            if (!UnityEngine.Input.GetMouseButton(0)) { return; }

            var screenMousePos = _screenCamera.ScreenToWorldPoint(UnityEngine.Input.mousePosition);
            var localMousePos = _oxyplotCanvas.transform.InverseTransformPoint(screenMousePos);
            if (!_oxyplotCanvas.rect.Contains(localMousePos))
            {
                ResetZoomFeature();
            }
        }

        private void ClearIfZoomedAreaSmall()
        {
            if (UnityEngine.Input.GetMouseButtonUp(0))
            {
                // A release within 10 pixels of the fixed end in X counts as a click, not a
                // selection, and clears it. This also runs when no selection is active.
                if (Mathf.Abs(UnityEngine.Input.mousePosition.x - _selectionStartMousePosition.x) < 10f)
                {
                    ResetZoomFeature();
                }
            }
        }
    }
}
