/*
 * Supplies the EnhancedScroller with rows for the waypoint list. The scroller asks for the row
 * count, each row's height and each row's view, and this delegate answers from the list set by
 * SetWaypointList and from the single cell prefab. Clicking a row passes its waypoint to the
 * centering action given to the constructor.
 */
using Assets.QuabeRix.Modules.Location.MapFrameworks.Models;
using EnhancedUI.EnhancedScroller;
using System;
using System.Collections.Generic;

namespace Assets.QuabeRix.Modules.Location.MapPanels.Overlays.Menus
{
    class ApplicableWaypointScrollerDelegate: IEnhancedScrollerDelegate
    {
        private EnhancedScrollerCellView _enhancedScrollerCell;
        private List<MapWaypoint> _waypointList;
        private Action<MapWaypoint> _centerOnWaypointAction;

        public ApplicableWaypointScrollerDelegate(EnhancedScrollerCellView enhancedScrollerCell, Action<MapWaypoint> centerOnWaypointAction)
        {
            _enhancedScrollerCell = enhancedScrollerCell;
            _centerOnWaypointAction = centerOnWaypointAction;
        }

        /// <summary>
        /// Only the reference is stored. GetNumberOfCells reads Count from it, so the scroller must
        /// not ask for rows until a non-null list has been set.
        /// </summary>
        public void SetWaypointList(List<MapWaypoint> newWaypointList)
        {
            _waypointList = newWaypointList;
        }

        public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
        {
            // The scroller hands back a view built from the prefab, possibly a recycled one, so
            // SetCellData overwrites all of its content. dataIndex indexes the waypoint list, and
            // a view without ApplicableWaypointCell is returned unfilled.
            EnhancedScrollerCellView cellView = scroller.GetCellView(_enhancedScrollerCell);
            var waypointCell = cellView.GetComponent<ApplicableWaypointCell>();
            if (waypointCell != null)
            {
                waypointCell.SetCellData(_waypointList[dataIndex], CellButtonClicked);
            }

            return cellView;
        }

        private void CellButtonClicked(MapWaypoint mapWaypoint)
        {
            _centerOnWaypointAction?.Invoke(mapWaypoint);
        }

        /// <summary>
        /// Every row is sized from the cell view prefab itself, so all rows share one height. A
        /// cell view without ApplicableWaypointCell gives 0.
        /// </summary>
        public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
        {
            var waypointCell = _enhancedScrollerCell.GetComponent<ApplicableWaypointCell>();
            if (waypointCell == null)
            {
                return 0;
            }

            return waypointCell.GetCellHeight();
        }

        public int GetNumberOfCells(EnhancedScroller scroller)
        {
            return _waypointList.Count;
        }
    }
}
