using Assets.QuabeRix.Modules.Location.LocationCore.Models;
using System;

namespace Assets.QuabeRix.Modules.Location.LocationCore.Util
{
    /// <summary>
    /// Utility class for calculating the distance between two locations on earth, in kilometers.
    /// using the haversine formula
    /// </summary>
    internal static class GeocoordinateHaversine
    {
        /// <summary>
        /// Calculate the distance between to two points on earth
        /// </summary>
        /// <param name="pos1"></param>
        /// <param name="pos2"></param>
        /// <returns>Distance in kilometers</returns>
        public static double Distance(GPSCoordinates pos1, GPSCoordinates pos2)
        {
            // Inputs are in degrees and are converted to radians before the trigonometry.
            double dLat = ToRadian(pos2.Latitude - pos1.Latitude);
            double dlong = ToRadian(pos2.Longitude - pos1.Longitude);
            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(ToRadian(pos1.Latitude)) * Math.Cos(ToRadian(pos2.Latitude)) * Math.Sin(dlong / 2) * Math.Sin(dlong / 2);
            // Clamping to 1 keeps Asin defined when rounding pushes sqrt(a) slightly above 1,
            // which would otherwise give NaN.
            double c = 2 * Math.Asin(Math.Min(1, Math.Sqrt(a)));

            return Radius * c;
        }

        private static Double ToRadian(Double val) { return (Math.PI / 180) * val; }

        /// <summary>
        /// This is the mean Earth radius in kilometres, so one degree of latitude comes to about
        /// 111.2 km.
        /// </summary>
        private static readonly Double Radius = 6371.0;
    }
}
