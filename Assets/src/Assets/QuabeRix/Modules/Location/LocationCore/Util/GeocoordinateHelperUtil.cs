/*
 * Parses, clamps, rounds and compares latitude/longitude values. Every value is rounded to six
 * decimals, and the clamp methods also limit it to ±90 or ±180. String parsing returns "null
 * island" (0, 0) as its failure result, and IsNullIsland tests for that value.
 * GetClosestSiteToTarget picks the nearest site using the haversine distance.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Assets.QuabeRix.Modules.Location.LocationCore.Models;
using Castle.Core.Internal;

namespace Assets.QuabeRix.Modules.Location.LocationCore.Util
{    
    public static class GeocoordinateHelperUtil
    {
        /// <summary>
        /// Shared limits and precision: latitude ±90, longitude ±180, six decimal places.
        /// </summary>
        private static double latitudeRange = 90;
        private static double longitudeRange = 180;
        private static int _decimalLength = 6;

        /// <summary>
        /// Example: "48,1234567" becomes "48.1234567", parses to 48.1234567 and rounds to
        /// 48.123457. Null or empty input gives 0.0.
        /// </summary>
        public static double ConvertCoordinateStringToValue(string coordinate)
        {
            var result = 0.0;

            if (coordinate.IsNullOrEmpty())
            {
                return result;
            }

            var convertedCoordinate = coordinate.Replace(",", ".");
            // A failed parse leaves result at 0.0, which callers cannot tell apart from a real
            // zero. The "." forced above is read the same in every device culture.
            double.TryParse(convertedCoordinate, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out result);

            return ClampDoubleLength(result);
        }

        public static double ClampDoubleLength(double targetDouble)
        {
            return Math.Round(targetDouble, _decimalLength);
        }

        /// <summary>
        /// Example: 95.0 clamps to 90.0, and -200.0 passed to ClampLongitude gives -180.0.
        /// </summary>
        public static double ClampLatitude(double latitude)
        {
            return ClampDoubleLength(Math.Clamp(latitude, -latitudeRange, latitudeRange));
        }

        public static double ClampLongitude(double longitude)
        {
            return ClampDoubleLength(Math.Clamp(longitude, -longitudeRange, longitudeRange));
        }

        public static GPSCoordinates CreateNullIslandRef()
        {
            return new GPSCoordinates(0, 0);
        }

        public static bool IsNullIsland(GPSCoordinates coordinates)
        {
            // Only an exact 0 on both axes counts; a value such as 0.000001 is not null island.
            if (Math.Abs(coordinates.Latitude) > 0 || Math.Abs(coordinates.Longitude) > 0)
            {
                return false; // these coordinates are not null island
            }

            return true;
        }

        public static bool CoordinatesAreDifferent(GPSCoordinates coordinatesA, GPSCoordinates coordinatesB)
        {
            var maxTolerance = 1e-06; //coordinates are rounded to 6 decimals
            // Example: 10.0000001 and 10.0000005 differ by 0.0000004, which is under the
            // tolerance, so they count as the same point.
            if(Math.Abs(coordinatesA.Latitude - coordinatesB.Latitude) < maxTolerance && Math.Abs(coordinatesA.Longitude - coordinatesB.Longitude) < maxTolerance)
            {
                return false;
            }
            return true;
        }

        //takes specified coordinates and a list to search within
        public static GeolocationSite GetClosestSiteToTarget(GPSCoordinates targetCoordinates, List<GeolocationSite> siteList)
        {
            if (siteList.IsNullOrEmpty())
            {
                return null;
            }

            // With several sites, the loop still measures the first one. Because the comparison is
            // strict, a tie keeps the earlier site.
            var closestSite = siteList.First();
            if(siteList.Count == 1)
            {
                return closestSite; //single match, no distance comparisons needed
            }

            var currentDistance = 10000000.0; //first distance will always be lower than this
            for (int index = 0; index < siteList.Count; index++)
            {
                var candidate = siteList[index];
                var candidateCoordinates = new GPSCoordinates(candidate.Latitude, candidate.Longitude);

                double betweenDistance = GeocoordinateHaversine.Distance(targetCoordinates, candidateCoordinates);
                if(betweenDistance < currentDistance)
                {
                    currentDistance = betweenDistance;
                    closestSite = candidate;
                }
            }
            return closestSite;
        }

        public static GPSCoordinates GetCoordinatesFromString(string input)
        {
            input.Trim();

            // Only the first two pieces are used, and any further pieces are ignored.
            List<string> coordinateStrings = GetCoordinatesAsDecimalNumbers(input);

            if (StringCoordinatesAreInvalid(coordinateStrings))
            {
                return CreateNullIslandRef();
            }

            double latitude = ConvertCoordinateStringToValue(coordinateStrings[0].Trim());
            double longitude = ConvertCoordinateStringToValue(coordinateStrings[1].Trim());

            // A piece that fails to parse gives 0.0, so it ends here as null island, as does a
            // genuine 0 on either axis.
            if(latitude == 0.0 || longitude == 0.0)
            {
                return CreateNullIslandRef();
            }

            // Parsing only rounds and does not clamp, so out-of-range input is caught here.
            // Example: "95 10" returns null island instead of being clamped to 90.
            if(Math.Abs(latitude) > latitudeRange || Math.Abs(longitude) > longitudeRange)
            {
                return CreateNullIslandRef();
            }

            return new GPSCoordinates(latitude, longitude);
        }

        private static bool StringCoordinatesAreInvalid(List<string> coordinateStrings)
        {
            return (coordinateStrings.Count < 2 || coordinateStrings[0].IsNullOrEmpty() || coordinateStrings[1].IsNullOrEmpty());
        }

        /// <summary>
        /// Input with spaces splits on them, and a comma that ends a piece ("12.5, 34.2") is its
        /// separator; input without spaces splits on its comma ("12.5,34.2"). A comma inside a
        /// piece stays a decimal mark ("12,5 34,2"). Empty pieces from repeated spaces are dropped.
        /// </summary>
        private static List<string> GetCoordinatesAsDecimalNumbers(string input)
        {
            string comaFreeInput = input.Replace(",", " ");

            List<string> coordinateStrings = new List<string>();
            // Input with neither a space nor a comma, such as "12.5", gives an empty list, which
            // the caller treats as invalid.
            if (comaFreeInput.Any(char.IsSeparator))
            {
                coordinateStrings = (input.Contains(' ') ? input : comaFreeInput).Split(' ').Select(value => value.Trim(',')).ToList();
                coordinateStrings = coordinateStrings.Where(value => !value.IsNullOrEmpty()).ToList();
            }

            return coordinateStrings;
        }

        private static List<string> GetCoordinatesAsCommaNumbers(string input)
        {
            input.Replace(",", ".");
            return GetCoordinatesAsDecimalNumbers(input);
        }

        /// <summary>
        /// The parameter is a struct copy, so += changes only the local value. The GPSCoordinates
        /// constructor then clamps and rounds the result. Example: 250 m up adds 0.0025 to the
        /// latitude.
        /// </summary>
        public static GPSCoordinates ShiftCoordinates(GPSCoordinates originalCoordinates, float metersRight, float metersUp)
        {
            return new GPSCoordinates(originalCoordinates.Latitude += ConvertMetersToCoordinateValue(metersUp), originalCoordinates.Longitude += ConvertMetersToCoordinateValue(metersRight));
        }

        /// <summary>
        /// Uses a fixed factor of 100000 m per coordinate unit. Example: 150 m gives 0.0015.
        /// </summary>
        public static float ConvertMetersToCoordinateValue(float meters)
        {
            return (meters/100000);
        }
    }
}
