/*
 * Writes a map waypoint into a dive log's GNSS entry or exit field, or clears that field, and then
 * persists the log details. The waypoint's MapWaypointType decides which field is touched:
 * DiveEntry goes to GnssEntryLocation and DiveExit goes to GnssExitLocation, while any other type
 * is ignored. Removal reuses the same save path with a null waypoint, which stores an empty
 * string.
 */
using Assets.QuabeRix.Modules.Location.Integrations.DiveLogMaps.DiveLogMapUtils;
using Assets.QuabeRix.Modules.Location.LocationCore.Models;
using DiveLogModels;

namespace Assets.QuabeRix.Modules.Location.Integrations.DiveLogMap.DiveLogMapUtils
{
    internal static class DiveLogWaypointPersistenceHelper
    {
        /// <summary>
        /// The waypoint must not be null, since its type is read before anything else. The field
        /// receives the serializer's string form of the waypoint.
        /// </summary>
        public static void AddOrUpdateWaypointInDivelog(DiveLog diveLog, MapWaypoint waypoint)
        {
            if (waypoint.MapWaypointInfo.MapWaypointType == MapWaypointType.DiveEntry)
            {
                SaveDiveEntryWaypoint(diveLog, waypoint);
                return;
            }

            if (waypoint.MapWaypointInfo.MapWaypointType == MapWaypointType.DiveExit)
            {
                SaveDiveExitWaypoint(diveLog, waypoint);
            }
        }

        private static void SaveDiveEntryWaypoint(DiveLog diveLog, MapWaypoint waypoint)
        {
            // A null waypoint becomes an empty string, which the NeedsUpdating checks in
            // DiveLogWaypointUtils treat as a missing location.
            string convertString = waypoint == null ? string.Empty : MapWaypointSerializer.ConvertMapWaypointToString(waypoint);
            diveLog.DiveLogDetails.GnssEntryLocation.Value = convertString;
            // The timestamp is updated before SaveDiveLogDetails so the persisted details include
            // it.
            diveLog.DiveLogDetails.GnssEntryLocation.UpdateTimestamp();
            diveLog.DiveLogDetails.SaveDiveLogDetails();
        }

        private static void SaveDiveExitWaypoint(DiveLog diveLog, MapWaypoint waypoint)
        {
            string convertString = waypoint == null ? string.Empty : MapWaypointSerializer.ConvertMapWaypointToString(waypoint);
            diveLog.DiveLogDetails.GnssExitLocation.Value = convertString;
            diveLog.DiveLogDetails.GnssExitLocation.UpdateTimestamp();
            diveLog.DiveLogDetails.SaveDiveLogDetails();
        }

        public static void RemoveWaypointFromDiveLog(DiveLog diveLog, MapWaypoint waypoint)
        {
            if (waypoint.MapWaypointInfo.MapWaypointType == MapWaypointType.DiveEntry)
            {
                SaveDiveEntryWaypoint(diveLog, null);
                return;
            }

            if (waypoint.MapWaypointInfo.MapWaypointType == MapWaypointType.DiveExit)
            {
                SaveDiveExitWaypoint(diveLog, null);
                return;
            }
        }
    }
}
