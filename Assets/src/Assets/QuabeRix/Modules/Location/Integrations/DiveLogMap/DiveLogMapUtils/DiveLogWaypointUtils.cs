/*
 * Reads GNSS entry and exit waypoints back out of a dive log and answers questions about them.
 * Each stored field is deserialized through MapWaypointSerializer and then tagged with the
 * matching MapWaypointType, so GetWaypointsFromDiveLog and WaypointBelongsToThisDive can dispatch
 * on the type. The NeedsUpdating checks combine a header or footer GnssStatus with an empty stored
 * location. GetApplicableLocationForDiveFeed turns the entry waypoint into display text, and it
 * prefers a linked dive site from the repository over the log's own location and site strings.
 */
using Assets.QuabeRix.Modules.Location.Integrations.DiveLogMaps.DiveLogMapUtils;
using Assets.QuabeRix.Modules.Location.LocationCore.Geolocations.DiveSites;
using Assets.QuabeRix.Modules.Location.LocationCore.Models;
using Assets.QuabeRix.Modules.Location.LocationCore.Util;
using Castle.Core.Internal;
using DiveLogModels;
using System.Collections.Generic;

namespace Assets.QuabeRix.Modules.Location.Integrations.DiveLogMap.DiveLogMapUtils
{
    internal static class DiveLogWaypointUtils
    {

        public static bool GnssEntryNeedsUpdating(DiveLog diveLog)
        {
            // Only a header GnssStatus of 2 or 3 can make the entry need updating. Any other
            // status returns false, even when the stored entry location is empty.
            if (diveLog.DiveLogHeader.GnssStatus == 2 || diveLog.DiveLogHeader.GnssStatus == 3)
            {
                if (diveLog.DiveLogDetails.GnssEntryLocation.Value.IsNullOrEmpty())
                    return true;
            }

            return false;
        }

        public static bool GnssExitNeedsUpdating(DiveLog diveLog)
        {
            // This follows the same rule as the entry check, but it reads the footer status and
            // the exit location.
            if (diveLog.DiveLogFooter.GnssStatus == 2 || diveLog.DiveLogFooter.GnssStatus == 3)
            {
                if (diveLog.DiveLogDetails.GnssExitLocation.Value.IsNullOrEmpty())
                    return true;
            }
            return false;
        }

        public static MapWaypoint GetEntryWaypoint(DiveLog diveLog)
        {
            MapWaypoint waypoint = MapWaypointSerializer.ConvertStringToMapWaypoint(diveLog.DiveLogDetails.GnssEntryLocation.Value);
            if (waypoint != null)
            {
                // The type is set after deserializing, whatever the stored string held, so a
                // waypoint read from the entry field is always treated as DiveEntry.
                waypoint.MapWaypointInfo.MapWaypointType = MapWaypointType.DiveEntry;
            }
            return waypoint;
        }

        public static MapWaypoint GetExitWaypoint(DiveLog diveLog)
        {
            MapWaypoint waypoint = MapWaypointSerializer.ConvertStringToMapWaypoint(diveLog.DiveLogDetails.GnssExitLocation.Value);
            if (waypoint != null)
            {
                waypoint.MapWaypointInfo.MapWaypointType = MapWaypointType.DiveExit;
            }
            return waypoint;
        }

        public static string GetApplicableLocationForDiveFeed(DiveLog diveLog, DiveSiteRepository siteRepository)
        {
            MapWaypoint entryWaypoint = GetEntryWaypoint(diveLog);
            // The repository is consulted only when the entry waypoint exists, carries a non-empty
            // LinkRefID and a repository was supplied. A LinkRefID with no matching site falls
            // through to the text fallback.
            if (entryWaypoint != null && !entryWaypoint.LinkRefID.IsNullOrEmpty() && siteRepository != null)
            {
                GeolocationSite site = siteRepository.GetDiveSiteWithID(entryWaypoint.LinkRefID);
                if (site != null)
                {
                    return GeolocationSiteUtil.GetAssembledNameAndLoc(site);
                }
            }
            string siteStr = (diveLog.DiveLogDetails.Site == null ? "" : diveLog.DiveLogDetails.Site.Value);
            // The fallback joins Location and Site with one space and uses empty text for a null
            // field. For example, Location "Bay" with a null Site gives "Bay ".
            return (diveLog.DiveLogDetails.Location == null ? "" : diveLog.DiveLogDetails.Location.Value) + " " + siteStr;
        }

        public static List<MapWaypoint> GetWaypointsFromDiveLog(DiveLog diveLog)
        {
            // The list holds zero, one or two waypoints, and the entry always comes before the
            // exit.
            List<MapWaypoint> waypointList = new List<MapWaypoint>();
            MapWaypoint entryWaypoint = GetEntryWaypoint(diveLog);
            if (entryWaypoint != null)
            {
                waypointList.Add(entryWaypoint);
            }

            MapWaypoint exitWaypoint = GetExitWaypoint(diveLog);
            if (exitWaypoint != null)
            {
                waypointList.Add(exitWaypoint);
            }

            return waypointList;
        }

        // check whether waypoint which may ref location and site and the dive log waypoint are the same.
        public static bool WaypointBelongsToThisDive(DiveLog diveLog, MapWaypoint waypointToCompare)
        {
            MapWaypoint diveLogWaypoint;
            if (waypointToCompare.MapWaypointInfo.MapWaypointType == MapWaypointType.DiveEntry)
            {
                diveLogWaypoint = GetEntryWaypoint(diveLog);
            }
            else if (waypointToCompare.MapWaypointInfo.MapWaypointType == MapWaypointType.DiveExit)
            {
                diveLogWaypoint = GetExitWaypoint(diveLog);
            }
            else
            {
                return false;
            }

            // Without a stored waypoint of the same type the result is false. Otherwise the
            // waypoints match when CoordinatesAreDifferent reports the two positions as not
            // different.
            if (diveLogWaypoint != null)
            {
                GPSCoordinates diveLogCoordinates = new GPSCoordinates(diveLogWaypoint.Latitude, diveLogWaypoint.Longitude);
                GPSCoordinates waypointCoordinates = new GPSCoordinates(waypointToCompare.Latitude, waypointToCompare.Longitude);
                bool isCoordinatesAreDifferent = GeocoordinateHelperUtil.CoordinatesAreDifferent(diveLogCoordinates, waypointCoordinates);
                if (!isCoordinatesAreDifferent)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
