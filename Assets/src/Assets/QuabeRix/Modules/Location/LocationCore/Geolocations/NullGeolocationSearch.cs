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
        /// Holds no site, so none is found for any ID (a blank site here hid the user's own sites from the repository).
        /// </summary>
        public GeolocationSite GetDiveSiteWithID(string siteID)
        {
            return null;
        }

        public Task<List<GeolocationSite>> GetAllSitesWithinRange(GPSCoordinates minCoordinates, GPSCoordinates maxCoordinates, string languageCode = "en")
        {
            return Task.FromResult(new List<GeolocationSite>());
        }
    }
}
