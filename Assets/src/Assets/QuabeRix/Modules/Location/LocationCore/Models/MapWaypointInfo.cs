namespace Assets.QuabeRix.Modules.Location.LocationCore.Models
{
    // holds info for Waypoint, including info and links, for use in info window and other UI
    public class MapWaypointInfo
    {
        /// <summary>
        /// Null unless the waypoint was built from a site.
        /// </summary>
        public GeolocationSite SiteInfo;
        public MapWaypointType MapWaypointType;
        public string CustomDisplayName = "";
    }
}
