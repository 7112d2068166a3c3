using System.Collections.Generic;
using System.Threading.Tasks;
using Assets.QuabeRix.Modules.Location.LocationCore.Models;

namespace Assets.QuabeRix.Modules.Location.LocationCore.Geolocations
{
    // a source of dive sites: looked up by id or by a latitude/longitude range
    public interface IWantADiveSite
    {
        GeolocationSite GetDiveSiteWithID(string siteID);
        Task<List<GeolocationSite>> GetAllSitesWithinRange(GPSCoordinates minCoordinates, GPSCoordinates maxCoordinates, string languageCode = "en");
    }
}
