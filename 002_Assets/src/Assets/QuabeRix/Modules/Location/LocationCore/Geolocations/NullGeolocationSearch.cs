using System.Threading.Tasks;
using System.Collections.Generic;
using Assets.QuabeRix.Modules.Location.LocationCore.Models;

namespace Assets.QuabeRix.Modules.Location.LocationCore.Geolocations

{
    // This geolocation connector has no data sources and just returns nothing. Use it as a null or empty default for prototyping.
    public class NullGeolocationSearch : IWantAGeolocation, IWantADiveSite
    {
        public Task<List<GeolocationSite>> GetLocationsForCoordinates(GPSCoordinates coordinates, string languageCode = "en")
        {
            return Task.FromResult(new List<GeolocationSite>());
        }

        public Task<List<GeolocationSite>> GetLocationsWithName(string targetName, string languageCode = "en")
        {
            return Task.FromResult(new List<GeolocationSite>());
        }
        public Task<List<GeolocationSite>> GetAllLocationsWithinRange(GPSCoordinates minCoordinates, GPSCoordinates maxCoordinates, string languageCode = "en")
        {
            return Task.FromResult(new List<GeolocationSite>());
        }
        /// <summary>
        /// Returns a new blank site, not null, whatever ID is asked for.
        /// </summary>
        public GeolocationSite GetDiveSiteWithID(string siteID)
        {
            return new GeolocationSite();
        }

        public Task<List<GeolocationSite>> GetAllSitesWithinRange(GPSCoordinates minCoordinates, GPSCoordinates maxCoordinates, string languageCode = "en")
        {
            return Task.FromResult(new List<GeolocationSite>());
        }
    }
}
