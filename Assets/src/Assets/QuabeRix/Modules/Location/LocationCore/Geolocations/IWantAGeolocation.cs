using System.Collections.Generic;
using System.Threading.Tasks;
using Assets.QuabeRix.Modules.Location.LocationCore.Models;

namespace Assets.QuabeRix.Modules.Location.LocationCore.Geolocations
{
    // a source of places: searched by name or by coordinates
    public interface IWantAGeolocation
    {
        Task<List<GeolocationSite>> GetLocationsWithName(string targetName, string languageCode = "en");
        Task<List<GeolocationSite>> GetLocationsForCoordinates(GPSCoordinates coordinates, string languageCode = "en");
    }
}
