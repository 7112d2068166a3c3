/*
 * Copies dive sites from one store to another by wrapping each store in its own DiveSiteRepository
 * and inserting the source sites the destination does not yet hold. It can move every source site
 * or only those linked from dive logs, and DestroyOldTable clears the source store afterwards.
 * Both migrate methods read the source repository's cached list as it stands when they are called.
 * That list is filled by the load the repository constructor starts.
 */
using Assets.QuabeRix.Modules.Location.Integrations.DiveLogMaps.DiveLogMapUtils;
using Assets.QuabeRix.Modules.Location.LocationCore.Geolocations.DiveSites.Persistence;
using Assets.QuabeRix.Modules.Location.LocationCore.Models;
using Castle.Core.Internal;
using DiveLogModels;
using System.Collections.Generic;
using System.Linq;

namespace Assets.QuabeRix.Modules.Location.LocationCore.Geolocations.DiveSites
{
    /// <summary>
    /// Tool to migrate divesite information from old database tables
    /// </summary>
    public class DiveSiteTableMigrator
    {
        private DiveSiteRepository _fromTableDsRepository;
        private DiveSiteRepository _toTableDsRepository;

        /// <summary>
        /// Specify from ant to path
        /// </summary>
        /// <param name="fromDbPath"></param>
        /// <param name="toDbPath"></param>
        public DiveSiteTableMigrator(string fromDbPath, string toDbPath)
        {
            // When either path is null or empty, both repositories stay null.
            if (fromDbPath.IsNullOrEmpty() || toDbPath.IsNullOrEmpty())
            {
                return;
            }

            IStoreDiveSites fromTarget = GetDBForPath(fromDbPath);            
            _fromTableDsRepository = new DiveSiteRepository(fromTarget);

            IStoreDiveSites toTarget = GetDBForPath(toDbPath);            
            _toTableDsRepository = new DiveSiteRepository(toTarget);
        }

        private IStoreDiveSites GetDBForPath(string targetPath)
        {
            // Any path containing ".db" opens that file, for example "old/sites.db". Any other
            // value ignores the path and uses the factory's default user store.
            if(targetPath.Contains(".db"))
            {
                return new DiveSiteDB(targetPath);
            }
            return DiveSiteDBFactory.CreateUserDiveSiteDB();
        }

        public void MigrateDiveSiteTable()
        {
            foreach (GeolocationSite site in _fromTableDsRepository.GetAllUserDiveSites())
            {
                ImportSite(site);
            }
        }

        /// <summary>
        /// Will pull only the sites that are currently used by dive logs, saves space in the user table
        /// </summary>
        /// <param name="diveLogs"></param>
        public void MigrateDiveSitesForLogs(List<DiveLog> diveLogs)
        {
            //filter logs that are empty
            List<string> siteIdsToMigrate =  diveLogs.Where((log) => !log.DiveLogDetails.GnssEntryLocation.Value.IsNullOrEmpty()).Select((log) =>
            {
                // Each log with a non-empty entry location is parsed into a map waypoint, and its
                // LinkRefID is taken as the ID of the site the log refers to.
                MapWaypoint mapWayPoint = MapWaypointSerializer.ConvertStringToMapWaypoint(log.DiveLogDetails.GnssEntryLocation.Value);
                return mapWayPoint.LinkRefID;
            }).ToList();
            List<GeolocationSite> allSites = _fromTableDsRepository.GetAllUserDiveSites();
            foreach(string siteID in siteIdsToMigrate)
            {
                List<GeolocationSite> siteFilter = allSites.Where((GeolocationSite site) =>
                {
                    return site.UniqueId == siteID;
                }).ToList();
                // IDs with no matching source site are skipped. An ID used by two logs is imported
                // once, because the second call finds the site already cached in the destination.
                if(!siteFilter.IsNullOrEmpty())
                {
                    ImportSite(siteFilter.First());
                }
            }
        }

        private void ImportSite(GeolocationSite targetSite)
        {
            // Existing destination sites are never overwritten, and the insert also drops
            // read-only sites.
            if (_toTableDsRepository.GetDiveSiteWithID(targetSite.UniqueId) == null)
            {
                _toTableDsRepository.InsertOrUpdateDiveSite(targetSite);
            }
        }

        public void DestroyOldTable()
        {
            // Clears only the source store, so it belongs after a migration.
            _fromTableDsRepository.RemoveDiveSiteTable();
        }
    }
}
