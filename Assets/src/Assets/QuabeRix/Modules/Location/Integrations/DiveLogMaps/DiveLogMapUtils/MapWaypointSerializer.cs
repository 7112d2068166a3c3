using System.Collections.Generic;
using Newtonsoft.Json;
using Assets.QuabeRix.Modules.Location.LocationCore.Models;
using Castle.Core.Internal;

namespace Assets.QuabeRix.Modules.Location.Integrations.DiveLogMaps.DiveLogMapUtils
{
    public static class MapWaypointSerializer
    {
        /// <summary>
        /// Serializes a list of waypoints into a string format.
        /// </summary>
        /// <param name="waypoints">The list of waypoints to serialize</param>
        /// <returns>A string representation of the waypoints</returns>
        public static string ConvertMapWaypointListToString(List<MapWaypoint> waypoints)
        {
            try
            {
                return JsonConvert.SerializeObject(waypoints);
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Converts a string back into a list of waypoints.
        /// </summary>
        /// <param name="targetString">The string containing serialized waypoint data</param>
        /// <returns>A list of deserialized waypoints</returns>
        public static List<MapWaypoint> ConvertStringToMapWaypointList(string targetString)
        {
            if (targetString.IsNullOrEmpty())
            {
                return new List<MapWaypoint>();
            }

            try
            {
                // A failure of any kind is swallowed, so callers cannot tell bad data apart from
                // no waypoints.
                return JsonConvert.DeserializeObject<List<MapWaypoint>>(targetString);
            }
            catch
            {
                return new List<MapWaypoint>();
            }
        }

        /// <summary>
        /// Serializes a single waypoint; returns an empty string if serialization fails.
        /// </summary>
        public static string ConvertMapWaypointToString(MapWaypoint waypoint)
        {
            try
            {
                return JsonConvert.SerializeObject(waypoint);
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Converts a string back into a single waypoint.
        /// </summary>
        /// <param name="targetString">The string containing serialized waypoint data</param>
        /// <returns>The deserialized waypoint, or null if it cannot be read</returns>
        public static MapWaypoint ConvertStringToMapWaypoint(string targetString)
        {
            if (targetString.IsNullOrEmpty())
            {
                return null;
            }

            try
            {
                return JsonConvert.DeserializeObject<MapWaypoint>(targetString);
            }
            catch
            {
                return null;
            }
        }
    }
}
