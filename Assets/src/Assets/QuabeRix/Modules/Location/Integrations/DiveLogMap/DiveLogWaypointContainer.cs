using System;
using System.Collections.Generic;
using Assets.QuabeRix.Modules.Location.Integrations.DiveLogMap.DiveLogMapUtils;
using Assets.QuabeRix.Modules.Location.LocationCore.Geolocations.DiveSites;
using Assets.QuabeRix.Modules.Location.LocationCore.Models;
using DiveLogModels;
using System.Threading.Tasks;
using Assets.Scripts.UI.GUI.LanguageSource;
using System.Linq;
using Castle.Core.Internal;
using I2.Loc;

namespace Assets.QuabeRix.Modules.Location.Integrations.DiveLogMap
{
    /// <summary>
    /// Creates GNSS entry and exit waypoints for the given dives when they are built. A waypoint
    /// read from a dive is saved into that dive, a new one into every dive in the list; deletes
    /// reach the dives that hold the waypoint.
    /// </summary>
    public class DiveLogWaypointContainer
    {
        Action _refreshAction;
        List<DiveLog> _diveLogList = new List<DiveLog>();
        readonly Dictionary<MapWaypoint, DiveLog> _waypointDives = new Dictionary<MapWaypoint, DiveLog>();

        public DiveLogWaypointContainer(List<DiveLog> diveLogList, Action refreshAction)
        {
            _diveLogList.Clear();
            _diveLogList.AddRange(diveLogList);
            _refreshAction = refreshAction;
            UpdateLoggedWaypointData();
        }

        public DiveLogWaypointContainer(DiveLog diveLog, Action refreshAction)
        {
            _diveLogList.Clear();
            _diveLogList.Add(diveLog);
            _refreshAction = refreshAction;
            UpdateLoggedWaypointData();
        }

        void UpdateLoggedWaypointData()
        {
            foreach (DiveLog dive in _diveLogList)
            {
                if (DiveLogWaypointUtils.GnssEntryNeedsUpdating(dive))
                {
                    // Builds the entry from the header GNSS fix and the exit from the footer fix,
                    // but only when the utility reports that an update is needed, and stores each
                    // in its own dive only.
                    MapWaypoint entryWaypoint = new(new GPSCoordinates(dive.DiveLogHeader.GnssLatitude, dive.DiveLogHeader.GnssLongitude));
                    entryWaypoint.MapWaypointInfo.MapWaypointType = MapWaypointType.DiveEntry;
                    DiveLogWaypointPersistenceHelper.AddOrUpdateWaypointInDivelog(dive, entryWaypoint);
                }

                if (DiveLogWaypointUtils.GnssExitNeedsUpdating(dive))
                {
                    MapWaypoint exitWaypoint = new(new GPSCoordinates(dive.DiveLogFooter.GnssLatitude, dive.DiveLogFooter.GnssLongitude));
                    exitWaypoint.MapWaypointInfo.MapWaypointType = MapWaypointType.DiveExit;
                    DiveLogWaypointPersistenceHelper.AddOrUpdateWaypointInDivelog(dive, exitWaypoint);
                }
            }
        }

        /// <summary>
        /// Only entry waypoints with no LinkRefID are looked up. The tasks are not awaited, so they
        /// finish in any order and each one triggers a refresh.
        /// </summary>
        public void UpdateMissingDiveSiteData(WaypointDiveSiteGenerator waypointDiveSiteGenerator)
        {
            for(int i = 0; i < _diveLogList.Count; i++)
            {
                MapWaypoint wp = DiveLogWaypointUtils.GetEntryWaypoint(_diveLogList[i]);
                if(wp != null && wp.LinkRefID.IsNullOrEmpty())
                {
                    UpdateDiveSiteForWaypoint(_diveLogList[i], wp, waypointDiveSiteGenerator);
                }
            } 
        }

        async Task UpdateDiveSiteForWaypoint(DiveLog dive, MapWaypoint waypoint, WaypointDiveSiteGenerator waypointDiveSiteGenerator)
        {
            // The returned waypoint is saved again, into the dive it came from, once the dive site
            // has been added.
            waypoint = await waypointDiveSiteGenerator.AddDiveSiteToWaypoint(waypoint);
            DiveLogWaypointPersistenceHelper.AddOrUpdateWaypointInDivelog(dive, waypoint);
            _refreshAction?.Invoke();
        }

        /// <summary>
        /// Names are generated fresh on every call, and the site is attached only when the ID
        /// resolves in the repository. A null repository skips the site lookup.
        /// </summary>
        public List<MapWaypoint> GetWaypoints(DiveSiteRepository diveSiteRepository)
        {
            List<MapWaypoint> waypoints = new List<MapWaypoint>();

            foreach (DiveLog diveLog in _diveLogList)
            {

                List<MapWaypoint> diveLogWaypoints = DiveLogWaypointUtils.GetWaypointsFromDiveLog(diveLog);

                for (int i = 0; i < diveLogWaypoints.Count; i++)
                {
                    _waypointDives[diveLogWaypoints[i]] = diveLog;
                    PopulateWaypointInfo(diveLogWaypoints[i], diveSiteRepository);
                }

                waypoints.AddRange(diveLogWaypoints);
            }

            return waypoints;
        }

        void PopulateWaypointInfo(MapWaypoint waypoint, DiveSiteRepository diveSiteRepository)
        {
            waypoint.MapWaypointInfo.CustomDisplayName = GenerateNameForWaypoint(waypoint);

            if (string.IsNullOrEmpty(waypoint.LinkRefID))
            {
                return;
            }

            GeolocationSite diveSite = diveSiteRepository?.GetDiveSiteWithID(waypoint.LinkRefID);

            if (diveSite == null)
            {
                return;
            }

            waypoint.MapWaypointInfo.SiteInfo = diveSite;
        }

        /// <summary>
        /// A waypoint shown from a dive is written back into that dive only, so editing it leaves
        /// the other selected dives' own waypoints alone. A new waypoint goes into every dive in the
        /// list, each one receiving a copy.
        /// </summary>
        public void SaveWaypoint(MapWaypoint waypoint)
        {
            if (_diveLogList.IsNullOrEmpty()) 
            {
                return;
            }

            foreach (DiveLog dive in _waypointDives.TryGetValue(waypoint, out DiveLog ownDive) ? new List<DiveLog> { ownDive } : _diveLogList)
            {
                DiveLogWaypointPersistenceHelper.AddOrUpdateWaypointInDivelog(dive, waypoint);
            }
        }

        public void DeleteWaypoint(MapWaypoint waypoint)
        {
            if (_diveLogList.IsNullOrEmpty())
            {
                return;
            }

            foreach (DiveLog dive in _diveLogList)
            {
                // Unlike a save, a removal only affects the dives that own the waypoint.
                if (DiveLogWaypointUtils.WaypointBelongsToThisDive(dive, waypoint))
                {
                    DiveLogWaypointPersistenceHelper.RemoveWaypointFromDiveLog(dive, waypoint);
                }
            }
        }

        /// <summary>
        /// Always uses the first dive's number, whichever dive the waypoint came from. Throws if
        /// the list is empty. Types other than entry and exit get only the "Dive N: " prefix.
        /// </summary>
        public string GenerateNameForWaypoint(MapWaypoint waypoint)
        {
            string gpsWaypointTitle = LocalizeHelper.Get(ScriptLocalization.dive_common.dive, null) + " " + _diveLogList.First().DiveLogDetails.DiveNumber.Value + ": ";

            if (waypoint.MapWaypointInfo.MapWaypointType == MapWaypointType.DiveEntry)
            {
                gpsWaypointTitle += LocalizeHelper.Get(ScriptLocalization.gps.gps_entry, null);
            }
            else if (waypoint.MapWaypointInfo.MapWaypointType == MapWaypointType.DiveExit)
            {
                gpsWaypointTitle += LocalizeHelper.Get(ScriptLocalization.gps.gps_exit, null);
            }

            return gpsWaypointTitle;
        }
    }

}
