/*
 * Reacts to an upserted dive log by reloading it from the local cache and filling in any missing
 * dive site data on its waypoints. The constructor wires a WaypointDiveSiteGenerator to a
 * PositionStack-backed LocationDataSearch over the repository, and the generator stores new sites
 * through that repository's InsertOrUpdateDiveSite. UpdateSiteDataOnUpsertedLog passes the log to
 * a DiveLogWaypointContainer along with a callback that invalidates that dive in the cache.
 */
using Assets.Scripts.Persistence.LocalCache;
using Assets.QuabeRix.Modules.Location.Integrations.DiveLogMap;
using Assets.QuabeRix.Modules.Location.Integrations.DiveLogMap.DiveLogMapUtils;
using Assets.QuabeRix.Modules.Location.LocationCore.Geolocations;
using Assets.QuabeRix.Modules.Location.LocationCore.Geolocations.DiveSites;
using Assets.QuabeRix.Modules.Location.LocationCore.Geolocations.GeocodingSearch.PositionStack;
using System.Threading.Tasks;

namespace Assets.QuabeRix.Modules.Location.Integrations.DataService {

    // Responsible for updating dive geo site data when a new dive log is added to the local cache
    public class UpsertDiveLogIntegrator
    {
        private ILocalCache _localCache;
        private DiveSiteRepository _diveSiteRepository;
        private WaypointDiveSiteGenerator _waypointDiveSiteGenerator;

        public UpsertDiveLogIntegrator(ILocalCache localCache, DiveSiteRepository siteRepository)
        {
            _localCache = localCache;
            _diveSiteRepository = siteRepository;
            LocationDataSearch locationDataSearch = new LocationDataSearch(new PositionStackFramework(), _diveSiteRepository);
            // The method group means every site the generator creates is written into the same
            // repository that was given to the search.
            _waypointDiveSiteGenerator = new WaypointDiveSiteGenerator(locationDataSearch, _diveSiteRepository.InsertOrUpdateDiveSite);
        }

        /// <summary>
        /// Because the method is async void, the caller regains control at the first await and
        /// cannot wait for or observe the outcome. A log missing from the cache simply ends the
        /// method.
        /// </summary>
        public async void UpdateSiteDataOnUpsertedLog(string logID)
        {
            await Task.Delay(100);
            var diveLog = _localCache.GetDiveLog(logID);
            if (diveLog == null) return;
            var diveLogContainer = new DiveLogWaypointContainer(diveLog, () => InvalidateLocalCache(diveLog.DiveID));
            diveLogContainer.UpdateMissingDiveSiteData(_waypointDiveSiteGenerator);
        }

        private void InvalidateLocalCache(string diveID)
        {
            _localCache.InvalidateDiveIds(new[] { diveID }, InvalidateEvent<string>.ChangeSources.Local);
        }
    }
}
