using System.Collections.Generic;
using Newtonsoft.Json;

namespace Assets.QuabeRix.Modules.Location.LocationCore.Models

{
    // this class represents basic information about a site on Earth represented by the currently selected GeoAPI and transformed into this composite format
    // some things map directly, others are more compound
    public class GeolocationSite
    {
        public string GeoHash;              // local geohash for the site - useful for getting a close rough boundary box
        public string Name;                 //name of the site
        public string Location;
        public string Region;
        public string Country;              //Country full name
        public string CountryCode;          //Simple ISO Code

        // MetaData that can be used to map to the corresponding API like OpenCage or provided DiveSiteDatabase
        public string UniqueId = "";
        /// <summary>
        /// Not serialized, so tags such as DiveSite or ReadOnly are lost on a JSON round trip and
        /// must be added again after loading.
        /// </summary>
        [JsonIgnore]
        public List<string> MetaData = new List<string>();

        // reference coordinates of the site - this is the main representation for spatial data
        public double Latitude;
        public double Longitude;

        /// <summary>
        /// Not serialized and may be null on any site.
        /// </summary>
        [JsonIgnore]
        public BoundingBox BoundingBox; //rough boundary volume of the site - useful to understand how "big" this site is

        /// <summary>
        /// Latitude and Longitude set directly on this class are not clamped or rounded.
        /// </summary>
        public GeolocationSite()
        {
        }
    }
}
