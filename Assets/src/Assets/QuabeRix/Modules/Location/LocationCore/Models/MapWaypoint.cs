using Newtonsoft.Json;
using Assets.QuabeRix.Modules.Location.LocationCore.Util;

namespace Assets.QuabeRix.Modules.Location.LocationCore.Models
{
    // this class holds a location to be placed when making waypoint data including
    // static values (held in a structure) and values and links that could change (waypoint info)
    public class MapWaypoint
    {
        // always critical and matters for saving
        public double Latitude;
        /// <summary>
        /// These two fields are serialized and are the waypoint's saved position.
        /// </summary>
        public double Longitude;
        public string LinkRefID = "";     // reference for fetching information from API's like OpenCage

        /// <summary>
        /// Not serialized, so a loaded waypoint starts with empty info and no linked site.
        /// </summary>
        [JsonIgnore]
        public MapWaypointInfo MapWaypointInfo = new MapWaypointInfo(); // informatation not used by the DiveLog saving/reading

        public MapWaypoint(double latitude, double longitude)
        {
            Latitude = GeocoordinateHelperUtil.ClampLatitude(latitude);
            Longitude = GeocoordinateHelperUtil.ClampLongitude(longitude);
        }

        /// <summary>
        /// The struct has already clamped these values, so they are copied as they are.
        /// </summary>
        public MapWaypoint(GPSCoordinates coordinates)
        {
            Longitude = coordinates.Longitude;
            Latitude = coordinates.Latitude;
        }

        /// <summary>
        /// Links the waypoint to the site through its UniqueId and keeps the site itself for the
        /// info window.
        /// </summary>
        public MapWaypoint(GeolocationSite site)
        {
            Latitude = GeocoordinateHelperUtil.ClampLatitude(site.Latitude);
            Longitude = GeocoordinateHelperUtil.ClampLongitude(site.Longitude);
            LinkRefID = site.UniqueId;
            MapWaypointInfo.SiteInfo = site;
        }

        /// <summary>
        /// Parameterless constructor, which leaves the position at 0,0 with an empty link.
        /// </summary>
        public MapWaypoint()
        {
        }
    }
}
