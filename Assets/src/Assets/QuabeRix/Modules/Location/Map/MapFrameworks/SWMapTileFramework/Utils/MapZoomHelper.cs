/*
 * Zoom constants: a fixed zoom of 17 and a table from integer zooms 0–23 to distances in meters,
 * each about double the next higher zoom's, which MapZoomController.ZoomForBoundingDistance scans
 * to pick a zoom.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Location.Map.MapFrameworks.SWMapTileFramework.Utils
{
    internal class MapZoomHelper
    {
        public static readonly float DiveSiteZoom = 17.0f;
        /// <summary>
        /// ZoomForBoundingDistance reads only the entries for zooms 5 through 19.
        /// </summary>
        public static readonly Dictionary<int, int> TileDistanceZoomMap = new Dictionary<int, int> {
            { 23, 24 },
            { 22, 48 },
            { 21, 96 },
            { 20, 191 },
            { 19, 382 },
            { 18, 764 },
            { 17, 1529 },
            { 16, 3058 },
            { 15, 6115 },
            { 14, 12230 },
            { 13, 24460 },
            { 12, 48290 },
            { 11, 97843 },
            { 10, 195673 },
            { 9, 391360 },
            { 8, 782720 },
            { 7, 1565440 },
            { 6, 3130880 },
            { 5, 6261760 },
            { 4, 12523392 },
            { 3, 25047040 },
            { 2, 50094080 },
            { 1, 100188160 },
            { 0, 200375040 },
        };
    }
}
