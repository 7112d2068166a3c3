using UnityEngine;
using System.Collections.Generic;
using Assets.QuabeRix.Modules.Location.Map.MapFrameworks.SWMapTileFramework.Models;
using UnityEngine.Networking;

namespace Assets.QuabeRix.Modules.Location.Map.MapFrameworks.SWMapTileFramework.TileUrlResolvers
{
    internal class OsmTileUrlResolver : IResolveTileUrls
    {
        /// <summary>
        /// {0} and {1} are the tile column and row and {2} the zoom, giving the zoom/x/y path. The
        /// SWC_MAP_TILE_URL setting gives another server's template in the same form.
        /// </summary>
        private string _streetTileServerURL = System.Environment.GetEnvironmentVariable("SWC_MAP_TILE_URL") ?? "https://b.tile.openstreetmap.org/{2}/{0}/{1}.png";
        private float _minZoom = 3.5f;
        private float _maxZoom = 19.9f;

        public Dictionary<Vector2Int, SWMapTile> ShownTiles { get; set; } = new Dictionary<Vector2Int, SWMapTile>();
        public Dictionary<string, SWMapTile> DisplayedTiles { get; set; } = new Dictionary<string, SWMapTile>();

        /// <summary>
        /// lat fills the {0} path segment and lon fills {1}, so callers pass tile indices in that
        /// order. The returned request is not sent yet, and the caller owns it.
        /// </summary>
        public UnityWebRequest GetWebRequestForTile(float lat, float lon, int zoom)
        {
            return new UnityWebRequest(string.Format(_streetTileServerURL, lat, lon, zoom), UnityWebRequest.kHttpVerbGET, new DownloadHandlerBuffer(), null);
        }

        public string GetTileFrameworkKeyPrefix()
        {
            return "OSM";
        }
    }
}
