using Assets.QuabeRix.Modules.Location.LocationCore.Util;

namespace Assets.QuabeRix.Modules.Location.LocationCore.Models
{
    // this represents the needed coordinates to store the location of a waypoint (lat, lon ; (latitude, longitude)) 
    // Warning: the constructor is special since the values entered are clamped
    public struct GPSCoordinates
    {
        public double Latitude;
        public double Longitude;

        /// <summary>
        /// Every value is clamped to range and rounded to six decimals, so the stored value can
        /// differ from the one passed in.
        /// </summary>
        public GPSCoordinates(double latitude, double longitude) //special constructor
        {
            this.Latitude = GeocoordinateHelperUtil.ClampLatitude(latitude);
            this.Longitude = GeocoordinateHelperUtil.ClampLongitude(longitude);
        }
    }
}
