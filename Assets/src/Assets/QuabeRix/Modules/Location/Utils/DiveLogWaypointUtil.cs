/*
 * Reads and writes a dive log's waypoints, which are stored as one serialized string in the log
 * details. Each change deserializes the full list, edits it in memory, serializes it back, updates
 * the timestamp and invokes the log's save action. Waypoint IDs have the form DiveID:n. A new
 * waypoint gets the next n above the highest one found, along with a generated name.
 */
using System;
using System.Collections.Generic;
using GestureCapture;
using Assets.QuabeRix.Modules.Location.MapFrameworks.Models;
using Assets.QuabeRix.Modules.Location.MapFrameworks.Utils;
using Castle.Core.Internal;
using DiveLogModels;
using SerializationLibrary;
using UnityEngine;


namespace Assets.QuabeRix.Modules.Location.Utils
{
    public static class DiveLogWaypointUtil
    {
        public static List<MapWaypoint> GetWaypointsFromDiveLog(DiveLog diveLog)
        {
            return MapWaypointSerializer.ConvertStringToMapWaypointList(diveLog.DiveLogDetails.GeolocationWaypoints.Value);
        }

        public static void SetGPSWaypointsForDiveLog(DiveLog diveLog, List<MapWaypoint> waypoints)
        {
            // The value is written before the timestamp is updated and the save is invoked, so the
            // save sees the new string.
            diveLog.DiveLogDetails.GeolocationWaypoints.Value = MapWaypointSerializer.ConvertMapWaypointListToString(waypoints);
            diveLog.DiveLogDetails.GeolocationWaypoints.UpdateTimestamp();
            diveLog.DiveLogDetails.SaveDiveLogDetails.Invoke();
        }

        public static void AddWaypointToDivelog(DiveLog diveLog, MapWaypoint waypointToAdd)
        {
            var diveWaypoints = GetWaypointsFromDiveLog(diveLog);
            // The first waypoint in an empty log gets n = 0 without any scan of existing IDs.
            if (diveWaypoints.Count == 0)
            {
                SetIdsOnDiveWaypoint(diveLog, waypointToAdd, 0);
                diveWaypoints.Add(waypointToAdd);
                SetGPSWaypointsForDiveLog(diveLog, diveWaypoints);
                return;
            }

            // A waypoint whose ID matches an existing one replaces it at the same position, and
            // its name and ID are kept as given.
            var index = GetExistingWaypointIndexInDive(waypointToAdd, diveWaypoints);
            if (index >= 0)
            {
                diveWaypoints[index] = waypointToAdd;
                SetGPSWaypointsForDiveLog(diveLog, diveWaypoints);
            }
            else
            {
                CreateNewWaypointForLog(diveLog, diveWaypoints, waypointToAdd);
            }
        }

        private static int GetExistingWaypointIndexInDive(MapWaypoint newWaypoint, List<MapWaypoint> waypoints)
        {
            for (int i = 0; i < waypoints.Count; i++)
            {
                if (newWaypoint.WaypointID == waypoints[i].WaypointID)
                {
                    return i;
                }
            }
            return -1;
        }

        private static void SetIdsOnDiveWaypoint(DiveLog diveLog, MapWaypoint waypoint, int value)
        {
            // The details' dive number text is preferred; when it is null or empty, the header's
            // numeric dive number is used. The name is the localized dive term, then " #", then
            // that number.
            string diveNumberValue = diveLog.DiveLogDetails.DiveNumber.Value.IsNullOrEmpty() ? diveLog.DiveLogHeader.DiveNumber.ToString() : diveLog.DiveLogDetails.DiveNumber.Value;
            waypoint.Name = I2.Loc.ScriptLocalization.dive_common.dive + " #" + diveNumberValue;
            waypoint.WaypointID = $"{diveLog.DiveID}:{value}";
        }

        private static void CreateNewWaypointForLog(DiveLog diveLog, List<MapWaypoint> diveWaypoints, MapWaypoint waypointToAdd)
        {
            var uniqueValue = GetNextUniqueID(diveWaypoints);
            if (uniqueValue < 0)
            {
                return;
            }
            SetIdsOnDiveWaypoint(diveLog, waypointToAdd, uniqueValue);
            diveWaypoints.Add(waypointToAdd);
            SetGPSWaypointsForDiveLog(diveLog, diveWaypoints);
        }

        private static int GetNextUniqueID(List<MapWaypoint> waypointsToCheck)
        {
            // Starting at -1 gives a result of 0 when no ID has a number after its first colon.
            // For example, IDs 12:0, 12:3 and 12:x give a highest value of 3, so the next n is 4;
            // gaps such as 1 are not reused.
            int highestValue = -1;
            for (int j = 0; j < waypointsToCheck.Count; j++)
            {
                var splitString = waypointsToCheck[j].WaypointID.Split(':');
                if (splitString.Length > 1)
                {
                    var intValue = -1;
                    if (int.TryParse(splitString[1], out intValue))
                    {
                        highestValue = intValue > highestValue ? intValue : highestValue;
                    }
                }
            }
            return highestValue + 1;
        }

        public static void RemoveWaypointFromDiveLog(DiveLog diveLog, MapWaypoint waypoint)
        {
            var diveWaypoints = GetWaypointsFromDiveLog(diveLog);
            if (diveWaypoints.Count == 0)
            {
                return;
            }

            // Only the first waypoint with a matching ID is removed and saved. When none matches,
            // the log is not saved.
            for (int i = 0; i < diveWaypoints.Count; i++)
            {
                if (diveWaypoints[i].WaypointID == waypoint.WaypointID)
                {
                    diveWaypoints.RemoveAt(i);
                    SetGPSWaypointsForDiveLog(diveLog, diveWaypoints);
                    return;
                }
            }
        }
    }
}
