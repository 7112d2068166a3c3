/*
 * A persistence contract for the user's dive sites: reading all of them is awaitable, while save,
 * delete and clear return nothing to await.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Assets.QuabeRix.Modules.Location.LocationCore.Models;

namespace Assets.QuabeRix.Modules.Location.LocationCore.Geolocations.DiveSites.Persistence
{
    // the user's own dive-site table
    public interface IStoreDiveSites
    {
        Task<List<GeolocationSite>> GetAllDiveSites();
        void SaveDiveSite(GeolocationSite diveSite);
        void DeleteDiveSite(GeolocationSite diveSite);
        void ClearAll();
    }
}
