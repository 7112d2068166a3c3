using System.Collections.Generic;
using UnityEngine.Networking;

namespace Assets.QuabeRix.Modules.Location.Map.MapFrameworks.SWMapTileFramework.Models
{
    // a tile source: builds the request for a tile and keeps the tiles shown from it, keyed by tile key
    public interface IResolveTileUrls
    {
        Dictionary<string, SWMapTile> DisplayedTiles { get; set; }
        UnityWebRequest GetWebRequestForTile(float lat, float lon, int zoom);
        string GetTileFrameworkKeyPrefix();
    }
}
