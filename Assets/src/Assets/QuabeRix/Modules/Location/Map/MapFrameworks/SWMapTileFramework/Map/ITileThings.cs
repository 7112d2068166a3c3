/*
 * The tile controller contract used by the map controller: loading, texture updates, display,
 * bounds trimming and removal of tiles, each tied to a tile URL resolver where one is passed.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Assets.QuabeRix.Modules.Location.Map.MapFrameworks.SWMapTileFramework.Models;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Location.Map.MapFrameworks.SWMapTileFramework.Map
{
    // what the map controller asks of its tile controller
    internal interface ITileThings
    {
        int GetTilesAroundLocation();
        bool UpdatePendingTextures();
        Task<bool> DisplayTiles(List<SWTileBuildParams> tileBuildParamsList, IResolveTileUrls tileResolver);
        void EnforceTilesInsideBounds(Vector2Int center, int twoPowZoom, IResolveTileUrls tileResolver);
        void RemoveAllTiles(IResolveTileUrls tileResolver);
    }
}
