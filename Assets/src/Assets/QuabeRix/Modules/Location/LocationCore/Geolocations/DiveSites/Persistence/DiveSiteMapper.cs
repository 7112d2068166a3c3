using Assets.QuabeRix.Modules.Location.LocationCore.Models;
using System.Collections.Generic;
using System.Linq;

namespace Assets.QuabeRix.Modules.Location.LocationCore.Geolocations.DiveSites.Persistence
{
    /// <summary>
    /// Field-for-field copy between the app model and the table row, with UniqueId stored as Guid
    /// and as the Neptune id (nid) the sync keys the row by.
    /// A field added to only one of these methods is lost on either save or load.
    /// </summary>
    internal static class DiveSiteMapper
    {
        /// <summary>
        /// An empty list gives an empty list.
        /// </summary>
        public static List<GeolocationSite> MapSaveModelsToSites(List<dive_site> targetSchemas)
        {
            return targetSchemas.Select(schema => new GeolocationSite
            {
                UniqueId = schema.Guid,
                GeoHash = schema.GeoHash,
                Name = schema.Name,
                Location = schema.Location,
                Region = schema.Region,
                Country = schema.Country,
                CountryCode = schema.CountryCode,
                Latitude = schema.Latitude,
                Longitude = schema.Longitude,
            }).ToList();
        }

        public static dive_site MapSiteToSaveModel(GeolocationSite diveSite)
        {
            return new dive_site
            {
                Guid = diveSite.UniqueId,
                NId = diveSite.UniqueId,
                GeoHash = diveSite.GeoHash,
                Name = diveSite.Name,
                Location = diveSite.Location,
                Region = diveSite.Region,
                Country = diveSite.Country,
                CountryCode = diveSite.CountryCode,
                Latitude = diveSite.Latitude,
                Longitude = diveSite.Longitude,
            };
        }
    }
}
