/*
 * Displays one waypoint group's name in a scroller row and forwards row and options-button clicks
 * as the stored row index. All cells share a static DisplayCellSelected event: selecting a cell
 * raises it so that every subscribed cell clears its highlight, after which the chosen cell
 * highlights itself. Component lookups and listener wiring happen lazily, on the first
 * SetWaypointGroup or GetCellHeight call.
 */
using System;
using Assets.QuabeRix.Modules.GPS.Models;
using Assets.QuabeRix.TELBETEC.Helpers;
using Assets.QuabeRix.TELBETEC.Overlays;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.QuabeRix.Modules.GPS.WaypointGroups.Views
{
    /// <summary>
    /// One scroller row. Cells are recycled, so InitCell wires listeners only once, and the index
    /// and callbacks are replaced and the highlight cleared on every SetWaypointGroup.
    /// </summary>
    internal class GPSWaypointGroupDisplayCell : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI _label;
        [SerializeField]
        private Button _optionsButton;

        private Button _cellButton;
        private RectTransform _thisRect;
        private TELBETEC_ButtonColorHelper _colorHelper;

        private int _cellIndex = -1;
        private Action<int> _cellClickedAction;
        private Action<int> _optionsClickedAction;

        /// <summary>
        /// Static, so one invocation reaches every live cell. Each cell subscribes in InitCell and
        /// unsubscribes in OnDestroy.
        /// </summary>
        public static event Action DisplayCellSelected;

        public void SetWaypointGroup(GPSWaypointGroup waypointGroup, int cellIndex, Action<int> cellSelectedAction, Action<int> cellOptionsClickedAction)
        {
            InitCell();

            _cellIndex = cellIndex;
            _colorHelper.SetSelected(false);
            // A null group or a null name leaves the label empty.
            _label.text = waypointGroup?.Name ?? "";
            _cellClickedAction = cellSelectedAction;
            _optionsClickedAction = cellOptionsClickedAction;
        }

        /// <summary>
        /// Returns the RectTransform height. The scroller delegate calls this on the prefab, not on
        /// a live cell.
        /// </summary>
        public float GetCellHeight()
        {
            InitCell();
            return _thisRect?.sizeDelta.y ?? 0;
        }

        private void InitCell()
        {
            // _thisRect doubles as the initialized flag, so the click listeners and the event
            // subscription are added only once per cell.
            if(_thisRect != null){ return; }

            _thisRect = GetComponent<RectTransform>();
            _cellButton = GetComponent<Button>();
            _colorHelper = GetComponent<TELBETEC_ButtonColorHelper>();

            _cellButton.onClick.AddListener(CellButtonClicked);
            _optionsButton.onClick.AddListener(OptionsButtonClicked);

            DisplayCellSelected += AnotherCellSelected;

            SetHoverHandler();
        }

        private void SetHoverHandler()
        {
            // The tooltip is optional; without a hover handler on the options button, nothing is
            // set.
            var hoverHandler = _optionsButton.GetComponent<TELBETEC_TooltipHoverHandler>();
            if(hoverHandler == null){ return; }
            hoverHandler.Init("common/options");
        }

        private void AnotherCellSelected()
        {
            _colorHelper.SetSelected(false);
        }

        private void OnDestroy()
        {
            DisplayCellSelected -= AnotherCellSelected;
        }

        /// <summary>
        /// The order matters. Raising the event also clears this cell's own highlight, so the
        /// highlight has to be set after it.
        /// </summary>
        public void SetSelected()
        {
            DisplayCellSelected?.Invoke();
            _colorHelper.SetSelected(true);
        }

        /// <summary>
        /// Highlights the row before reporting its index, so the selection shows even before the
        /// controller reloads the scroller.
        /// </summary>
        public void CellButtonClicked()
        {
            SetSelected();
            _cellClickedAction?.Invoke(_cellIndex);
        }

        private void OptionsButtonClicked()
        {
            _optionsClickedAction?.Invoke(_cellIndex);
        }
    }
}
