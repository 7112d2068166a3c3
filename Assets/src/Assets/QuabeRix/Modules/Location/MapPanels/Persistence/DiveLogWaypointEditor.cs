/*
 * Stores map waypoints in dive logs. Saves and deletes apply to the first log in the list held
 * here, and the whole list is then passed to the display callback so the map can redraw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.QuabeRix.Modules.Location.MapFrameworks.Models;
using Assets.QuabeRix.Modules.Location.Utils;
using Castle.Core.Internal;
using DiveLogModels;

namespace Assets.QuabeRix.Modules.Location.MapPanels.Persistence
{
    public class DiveLogWaypointEditor : IEditWaypointData
    {
        private Action<List<DiveLog>> _displayLocationWaypoints;

        private List<DiveLog> _diveLogList = new List<DiveLog>();

        public DiveLogWaypointEditor(Action<List<DiveLog>> displayLocationWaypointsAction)
        {
            _displayLocationWaypoints = displayLocationWaypointsAction;
        }

        public void UpdateDiveLogList(List<DiveLog> newList)
        {
            // Replaces the list reference; later saves and deletes target this list's first entry.
            _diveLogList = newList;
        }

        public void SaveWaypoint(MapWaypoint waypoint)
        {
            // With a null or empty list nothing is written and the display callback is not called.
            if (_diveLogList.IsNullOrEmpty())
            {
                return;
            }            
            DiveLogWaypointUtil.AddWaypointToDivelog(_diveLogList.First(), waypoint);
            _displayLocationWaypoints?.Invoke(_diveLogList);
        }

        public void DeleteWaypoint(MapWaypoint waypoint)
        {
            if (_diveLogList.IsNullOrEmpty())
            {
                return;
            }            
            DiveLogWaypointUtil.RemoveWaypointFromDiveLog(_diveLogList.First(), waypoint);
            _displayLocationWaypoints?.Invoke(_diveLogList);
        }
    }
}
