/*
 * Links a map waypoint to a dive site, first by looking for an existing dive site near the
 * waypoint and otherwise by creating one from a reverse geocoding result. Both searches go through
 * LocationDataSearch with opposite options, and GetClosestSiteToTarget picks among several hits. A
 * newly made site gets a fresh id, a geohash and the target coordinates, and it is passed to the
 * save action before being linked. Linking changes the waypoint's LinkRefID and SiteInfo in place.
 */
using Assets.QuabeRix.Modules.Location.LocationCore.Geolocations;
using Assets.QuabeRix.Modules.Location.LocationCore.GeoHashing;
using Assets.QuabeRix.Modules.Location.LocationCore.Models;
using Assets.QuabeRix.Modules.Location.LocationCore.Util;
using Castle.Core.Internal;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Assets.QuabeRix.Modules.Location.Integrations.DiveLogMap.DiveLogMapUtils
{
    /*  Handles the searching of a GeolocationSite for a given waypoint, 
     *  if a site is found assign to the waypoint. 
     *  If no site is found create the GeolocationSite at the waypoint and assign to the waypoint 
     */
    public class WaypointDiveSiteGenerator
    {
        private LocationDataSearch _locationDataSearch;

        private Action<GeolocationSite> _saveDiveSiteAction;

        public WaypointDiveSiteGenerator(LocationDataSearch locationDataSearch, Action<GeolocationSite> saveDiveSiteAction)
        {
            _locationDataSearch = locationDataSearch;
            _saveDiveSiteAction = saveDiveSiteAction;
        }

        public async Task<MapWaypoint> AddDiveSiteToWaypoint(MapWaypoint waypoint)
        {
            LocationDataSearchOptions diveSiteSearchOptions = new LocationDataSearchOptions { Geocoding = false, DiveSites = true };
            GPSCoordinates targetCoordinates = new GPSCoordinates(waypoint.Latitude, waypoint.Longitude);
            // This search asks only for dive sites, with geocoding turned off.
            List<GeolocationSite> sitesFoundList = await _locationDataSearch.GetLocationsForCoordinatesAsync(targetCoordinates, diveSiteSearchOptions);

            if (!sitesFoundList.IsNullOrEmpty())
            {
                GeolocationSite geoSite = GeocoordinateHelperUtil.GetClosestSiteToTarget(targetCoordinates, sitesFoundList);
                UpdateWaypointSiteInfo(waypoint, geoSite);
                return waypoint;
            }

            // When no dive site is found, the new site is placed at coordinates shifted from the
            // waypoint by ShiftCoordinates with 20 and 20, not at the waypoint itself.
            GPSCoordinates offsetCoordinates = GeocoordinateHelperUtil.ShiftCoordinates(new GPSCoordinates(waypoint.Latitude, waypoint.Longitude), 20f, 20f);
            return await CreateWaypointWithNewDiveSite(offsetCoordinates, waypoint);
        }

        // If no GeolocationSite is found, create one at the given coordinates. 
        public async Task<MapWaypoint> CreateWaypointWithNewDiveSite(GPSCoordinates gpsCoordinates, MapWaypoint waypoint)
        {
            // If geocoding finds nothing, the waypoint comes back unchanged and no site is saved.
            GeolocationSite geolocationSite = await CreateDiveSite(gpsCoordinates);
            if (geolocationSite != null)
            {
                UpdateWaypointSiteInfo(waypoint, geolocationSite);
            }
            return waypoint;
        }

        private async Task<GeolocationSite> CreateDiveSite(GPSCoordinates gpsCoordinates)
        {
            LocationDataSearchOptions geocodingSearch = new LocationDataSearchOptions { Geocoding = true, DiveSites = false };
            List<GeolocationSite> sitesFoundList = await _locationDataSearch.GetLocationsForCoordinatesAsync(gpsCoordinates, geocodingSearch);

            if (!sitesFoundList.IsNullOrEmpty())
            {
                GeolocationSite geoSite = GeocoordinateHelperUtil.GetClosestSiteToTarget(gpsCoordinates, sitesFoundList);
                GeolocationSite diveSite = ConvertGeoSiteToDiveSite(gpsCoordinates, geoSite);
                // The save action is optional. With a null action the site is still returned and
                // linked, but it is not stored.
                _saveDiveSiteAction?.Invoke(diveSite);
                return diveSite;
            }
            return null;
        }

        private void UpdateWaypointSiteInfo(MapWaypoint waypoint, GeolocationSite siteInfo)
        {
            // LinkRefID is the key that GetApplicableLocationForDiveFeed later uses to look the
            // site up in the repository.
            waypoint.LinkRefID = siteInfo.UniqueId;
            waypoint.MapWaypointInfo.SiteInfo = siteInfo;
        }

        private GeolocationSite ConvertGeoSiteToDiveSite(GPSCoordinates targetCoordinates, GeolocationSite geosite)
        {
            // The geocoding result object itself is changed and reused as the dive site, so its
            // name data is kept while its id, geohash and position are replaced.
            geosite.UniqueId = GeolocationSiteUtil.CreateUniqueGeoSiteId();
            geosite.GeoHash = GeoHasher.Encode(targetCoordinates.Latitude, targetCoordinates.Longitude, 7);
            geosite.Latitude = targetCoordinates.Latitude;
            geosite.Longitude = targetCoordinates.Longitude;
            return geosite;
        }
    }
}
