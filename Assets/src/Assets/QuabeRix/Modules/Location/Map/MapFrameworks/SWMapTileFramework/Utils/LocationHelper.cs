using System;
using Assets.QuabeRix.Modules.Location.Map.MapFrameworks.SWMapTileFramework.Models;

namespace Assets.QuabeRix.Modules.Location.Map.MapFrameworks.SWMapTileFramework.Utils
{
    // Web Mercator tile maths: fractional tile column/row (x, y) of a longitude/latitude at a zoom, and back
    public static class LocationHelper
    {
        public static Vector2d WorldToTilePos(double lon, double lat, int zoom)
        {
            double n = 1 << zoom;
            double latRad = lat * Math.PI / 180.0;
            double x = (lon + 180.0) / 360.0 * n;
            double y = (1.0 - Math.Log(Math.Tan(latRad) + 1.0 / Math.Cos(latRad)) / Math.PI) / 2.0 * n;
            return new Vector2d(x, y);
        }

        // returns (longitude, latitude) of the tile position's north-west corner
        public static Vector2d TileToWorldPos(double tileX, double tileY, int zoom)
        {
            double n = 1 << zoom;
            double lon = tileX / n * 360.0 - 180.0;
            double lat = Math.Atan(Math.Sinh(Math.PI * (1 - 2 * tileY / n))) * 180.0 / Math.PI;
            return new Vector2d(lon, lat);
        }
    }
}
