/*
 * Declares the waypoint editor's contract, keyed by waypoint type: callers set coordinates per
 * type, push user edits, switch types on or off, and read back the waypoints to show, the first
 * usable one per type, or a full first set.
 */
using System.Collections.Generic;
using Assets.QuabeRix.Modules.Location.LocationCore.Models;
using GPSWaypoint = Assets.QuabeRix.Modules.Location.LocationCore.Models.MapWaypoint;

namespace Assets.QuabeRix.Modules.GPS.Interfaces {
    public interface IWantToEditWaypoints
    {
        void UpdateCoordinatesForWaypointType(GPSWaypointType waypointType, GPSCoordinates coordinates);
        void UserEditedGPSInfo(GPSWaypoint gpsWaypoint);
        void ToggleWaypointTypeEnabled(GPSWaypointType waypointType, bool isEnabled);
        GPSWaypoint GetFirstUsableWaypointOfType(GPSWaypointType waypointType);
        List<GPSWaypoint> GetDisplayableWaypoints();
        Dictionary<GPSWaypointType, GPSWaypoint> GetFirstAvailableWaypointSet();

        int GetEditableListSize();
    }
}
