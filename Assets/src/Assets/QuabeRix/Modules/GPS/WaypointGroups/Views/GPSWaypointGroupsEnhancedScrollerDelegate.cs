/*
 * Supplies the row count, the row height and configured, recycled cell views to the scroller for
 * the waypoint-group list. It keeps a reference to the caller's list rather than a copy, so
 * content changes show up on the next reload. The selected index is stored separately and applied
 * whenever a cell view is handed out.
 */
using System;
using System.Collections.Generic;
using Assets.QuabeRix.Modules.GPS.Models;
using EnhancedUI.EnhancedScroller;

namespace Assets.QuabeRix.Modules.GPS.WaypointGroups.Views
{
    internal class GPSWaypointGroupsEnhancedScrollerDelegate : IEnhancedScrollerDelegate
    {
        private EnhancedScrollerCellView _enhancedScrollerCell;
        private List<GPSWaypointGroup> _waypointGroups = new List<GPSWaypointGroup>();
        private int _selectedCellIndex = -1;
        private Action<int> _cellClickedAction;
        private Action<int> _optionsClickedAction;

        public GPSWaypointGroupsEnhancedScrollerDelegate(EnhancedScrollerCellView enhancedScrollerCell, Action<int> cellClickedAction, Action<int> optionsClickedAction)
        {
            _enhancedScrollerCell = enhancedScrollerCell;
            _cellClickedAction = cellClickedAction;
            _optionsClickedAction = optionsClickedAction;
        }

        /// <summary>
        /// Stores the caller's list itself; later Clear or AddRange calls on it change what this
        /// delegate reports.
        /// </summary>
        public void PopulateListWithGroups(List<GPSWaypointGroup> waypointGroups)
        {
            _waypointGroups = waypointGroups;
        }

        /// <summary>
        /// Takes effect only when the scroller next reloads and asks for cell views again.
        /// </summary>
        public void SetCellSelected(int atIndex)
        {
            _selectedCellIndex = atIndex;
        }

        /// <summary>
        /// The scroller reuses or creates a view from the prefab. The cell is given dataIndex, so
        /// its clicks report data indices. For the selected row, SetSelected also clears the
        /// highlight on every other cell through the static event.
        /// </summary>
        public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
        {
            EnhancedScrollerCellView cell = scroller.GetCellView(_enhancedScrollerCell);
            GPSWaypointGroupDisplayCell displayCellView = cell.GetComponent<GPSWaypointGroupDisplayCell>();
            if (displayCellView != null)
            {
                displayCellView.SetWaypointGroup(_waypointGroups[dataIndex], dataIndex, _cellClickedAction, _optionsClickedAction);
                if (dataIndex == _selectedCellIndex)
                {
                    displayCellView.SetSelected();
                }
            }

            return cell;
        }

        /// <summary>
        /// Every row gets the prefab's height. 5 is returned only when the prefab lacks the
        /// display-cell component.
        /// </summary>
        public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
        {
            GPSWaypointGroupDisplayCell displayCellView = _enhancedScrollerCell.GetComponent<GPSWaypointGroupDisplayCell>();
            if (displayCellView != null)
            {
                return displayCellView.GetCellHeight();
            }

            return 5;
        }

        public int GetNumberOfCells(EnhancedScroller scroller)
        {
            return _waypointGroups.Count;
        }
    }
}
