/*
 * Builds display strings, new IDs, blank sites and filtered lists for GeolocationSite values. The
 * display methods join the non-empty parts with ", ". A bare coordinate pair becomes a site named
 * after its own numbers. The name filter keeps only sites whose text fields contain the search
 * term.
 */
using System;
using System.Linq;
using System.Text;
using System.Globalization;
using System.Collections.Generic;
using Assets.QuabeRix.Modules.Location.LocationCore.Models;
using Assets.QuabeRix.Modules.Location.LocationCore.Geolocations;
using Assets.QuabeRix.Modules.Location.LocationCore.Util;
using Castle.Core.Internal;

namespace Assets.QuabeRix.Modules.Location.LocationCore.Util
{
    static class GeolocationSiteUtil
    {
        /// <summary>
        /// A fixed culture keeps "." as the decimal mark in generated names, whatever the device
        /// culture is.
        /// </summary>
        private static readonly CultureInfo DisplayCulture = new CultureInfo("en-US");
        /// <summary>
        /// Example: Name "Reef", Location "Bay", CountryCode "GR" gives "Reef, Bay, GR". Null input
        /// gives null.
        /// </summary>
        public static string GetAssembledLocationDetails(GeolocationSite result)
        {
            if (result == null)
            {
                return null;
            }

            StringBuilder displayNames = new StringBuilder();
            displayNames.Append(result.Name);

            if (!result.Location.IsNullOrEmpty())
            {
                displayNames.Append(", " + result.Location);
            }
            if (!result.CountryCode.IsNullOrEmpty())
            {
                displayNames.Append(", " + result.CountryCode);
            }

            return displayNames.ToString();
        }

        public static string GetAssembledNameAndLoc(GeolocationSite result)
        {
            if (result == null)
            {
                return null;
            }

            StringBuilder displayNames = new StringBuilder();
            displayNames.Append(result.Name);

            if (!result.Location.IsNullOrEmpty())
            {
                displayNames.Append(", " + result.Location);
            }

            return displayNames.ToString();
        }

        /// <summary>
        /// Each call returns a newly generated GUID string.
        /// </summary>
        public static string CreateUniqueGeoSiteId()
        {
            return Guid.NewGuid().ToString();
        }

        public static string GetAssembledNameForSiteType(GeolocationSite site)
        {
            return GetAssembledLocationDetails(site);
        }

        public static GeolocationSite ConvertCoordinatesIntoBlankSite(GPSCoordinates coordinates)
        {
            GeolocationSite emptySite = new GeolocationSite();

            emptySite.Latitude = coordinates.Latitude;
            emptySite.Longitude = coordinates.Longitude;

            // Example: 12.345678 and -3.5 give the name "12.34568 -3.50000".
            emptySite.Name = coordinates.Latitude.ToString("F5", DisplayCulture) + " " + coordinates.Longitude.ToString("F5", DisplayCulture);

            return emptySite;
        }

        //This filter makes sure that apparently non relevant search results are filtered out
        public static List<GeolocationSite> PerformSubstringFilter(List<GeolocationSite> applicableSites, string targetName)
        {
            // The match ignores case by lower-casing both sides. A site is kept if any one of its
            // four fields contains the term, and null fields are skipped.
            return applicableSites.Where(site => (site.Name != null && site.Name.ToLower().Contains(targetName.ToLower())) ||
           (site.Location != null && site.Location.ToLower().Contains(targetName.ToLower())) ||
           (site.Country != null && site.Country.ToLower().Contains(targetName.ToLower()))  ||
           (site.CountryCode != null && site.CountryCode.ToLower().Contains(targetName.ToLower()))).ToList();
        }
    }
}
