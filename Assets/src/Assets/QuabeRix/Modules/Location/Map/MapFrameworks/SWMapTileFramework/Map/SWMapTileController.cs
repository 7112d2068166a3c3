using Assets.QuabeRix.Modules.Location.Map.MapFrameworks.SWMapTileFramework.Models;
using Assets.QuabeRix.Modules.Location.Map.MapFrameworks.SWMapTileFramework.Utils;
using Assets.QuabeRix.Modules.Location.Integrations.SearchUI;
using Castle.Core.Internal;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Location.Map.MapFrameworks.SWMapTileFramework.Map
{
    /// <summary>
    /// Controller for adding and removing tiles from a scene.
    /// </summary>
    internal class SWMapTileController : ITileThings
    {
        private GameObject _mapTilePrefab;
        private PoolController _poolController;
        private readonly Queue<SWMapTile> _updateTileQueue = new Queue<SWMapTile>();
        Color _disabledColour = new Color(0.35f, 0.35f, 0.35f); //hide the tiles while if they are swapped by the pool controller
        Action _forceRefresh;

        /// <summary>
        /// Caps texture decodes at 4 per call to UpdatePendingTextures, because LoadImage decodes
        /// on the main thread; any further tiles stay queued for later frames.
        /// </summary>
        const int _maxTexturesPerFrame = 4;

        /// <summary>
        /// Contructor for the controller.
        /// </summary>
        /// <param name="mapTilePrefab">Prefab object to be instantiated for the map tiles</param>
        /// <param name="poolController">Pool Controller so we can manage pool of map tiles</param>
        /// <param name="forceRefresh">forceRefresh</param>
        public SWMapTileController(GameObject mapTilePrefab, PoolController poolController, Action forceRefresh)
        {
            _mapTilePrefab = mapTilePrefab;
            _poolController = poolController;
            _forceRefresh = forceRefresh;

            GeolocationSearchUI.DebugResetTileCache += DebugResetTileCache;
        }

        private void DebugResetTileCache()
        {
            PersistentMapTileCache.ClearPersistentStorage();
            _forceRefresh?.Invoke();
        }

        /// <summary>
        /// Returns the number of tiles around current center at the given zoom level. A value of 1 will return
        /// a 3x3 square, 2 will return 5x5, 3 will return 7x7 etc
        /// </summary>
        /// <returns>Number of tiles</returns>
        public  int GetTilesAroundLocation()
        {
            // A fixed radius of 3 gives a 7x7 square, 3 tiles on each side of the centre (2*3+1 =
            // 7).
            return 3;
        }

        /// <returns>if texures were updated in this frame</returns>
        public bool UpdatePendingTextures()
        {
            var updated = false;
            var max = _maxTexturesPerFrame;

            // Post-decrement, so the body runs at most _maxTexturesPerFrame times.
            while (max-- > 0)
            {
                if (_updateTileQueue.Count <= 0)
                {
                    break;
                }

                var pendingTile = _updateTileQueue.Dequeue();

                // RemoveTile nulls the bytes of tiles removed while still queued, so those are
                // dropped here instead of decoded.
                if (!pendingTile.ByteDataToParse.IsNullOrEmpty())
                {
                    updated = true;
                    UpdateTileTexture(pendingTile);
                }
            }
           
            return updated;
        }

        /// <summary>
        /// Update tile cached texture
        /// </summary>
        private void UpdateTileTexture(SWMapTile tile)
        {
            var material = tile.Holder.GetComponent<Renderer>().material;
            var texture = (Texture2D)material.mainTexture;
            if (texture == null)
            {
                // The 2x2 size is only a placeholder; LoadImage resizes the texture to the decoded
                // image.
                texture = new Texture2D(2, 2);
            }

            texture.LoadImage(tile.ByteDataToParse);
            material.mainTexture = texture;
            // Resets the grey tint RemoveTile puts on pooled holders.
            material.color = Color.white;

            // Clearing the bytes marks the tile as done, so a duplicate queue entry is skipped.
            tile.ByteDataToParse = null;
            return;
        }

        /// <summary>
        /// Create and add tile GameObjects
        /// </summary>
        /// <returns>Got new tiles?</returns>
        public async System.Threading.Tasks.Task<bool> DisplayTiles(List<SWTileBuildParams> tileBuildParamsList,
            IResolveTileUrls tileResolver)
        {
            // A null resolver or a null or empty list builds nothing and returns false.
            if (tileResolver == null || tileBuildParamsList.IsNullOrEmpty())
            {
                return false;
            }

            var buildTasks = new List<System.Threading.Tasks.Task>();
            foreach (var tileBuildParam in tileBuildParamsList)
            {
                var tileKey = GetTileKey(tileBuildParam, tileResolver);

                // tile is already displayed
                if (tileResolver.DisplayedTiles.ContainsKey(tileKey))
                {
                    // Tiles already shown are only repositioned with the new params and are never
                    // fetched again.
                    tileResolver.DisplayedTiles[tileKey].BuildParams = tileBuildParam;
                    SetTilePosition(tileResolver.DisplayedTiles[tileKey]);
                    continue;
                }

                // tile is not displayed - build 
                var asyncBuildTask = BuildTileAsync(tileKey, tileBuildParam, tileResolver);
                buildTasks.Add(asyncBuildTask);
            }

            if (buildTasks.IsNullOrEmpty())
            {
                return false;
            }

            // True means at least one new tile was started; a failed download still counts, since
            // PopulateTileDataAsync returns without throwing.
            await System.Threading.Tasks.Task.WhenAll(buildTasks);
            return true;
        }

        /// <summary>
        /// Build a tile async (checks persistent storage, if its not there it builds it from IResolveTileUrls config)
        /// </summary>
        /// <param name="buildParams">Contains the coord and position params</param>
        private async System.Threading.Tasks.Task BuildTileAsync(string key, SWTileBuildParams buildParams, IResolveTileUrls tileResolver)
        {
            var tile = new SWMapTile
            {
                Key = key,
                Holder = _poolController.CreateFromPool(_mapTilePrefab),
                BuildParams = buildParams
            };

            tile.Holder.name = key;
            // Registered before the first await, so an overlapping DisplayTiles call finds the key
            // and does not build the tile twice; Add would throw on a duplicate.
            tileResolver.DisplayedTiles.Add(key, tile);
            SetTilePosition(tile);

            // A disk cache hit goes straight to the upload queue with no network request.
            var persistentStorageImageBytes = PersistentMapTileCache.CachedFileExists(key) ? PersistentMapTileCache.TryLoad(key) : null;
            //was found in persistent storage
            if (persistentStorageImageBytes != null)
            {
                tile.ByteDataToParse = persistentStorageImageBytes;
                _updateTileQueue.Enqueue(tile);
            }
            else
            {
                await PopulateTileDataAsync(key, tileResolver, tile);
            }
        }

        /// <summary>
        /// Tries to fetch the tile image from the host for a tile
        /// </summary>
        private async System.Threading.Tasks.Task PopulateTileDataAsync(string key, IResolveTileUrls tileResolver, SWMapTile tile)
        {
            using (var request = tileResolver.GetWebRequestForTile(tile.BuildParams.Coord.x, tile.BuildParams.Coord.y,
            tile.BuildParams.IntZoom))
            {
                try
                {
                    // If sending throws, the tile stays displayed with no texture and nothing is
                    // cached.
                    await request.SendWebRequest();
                }
                catch (Exception e)
                {

                    Debug.Log($"SWMapTileController Unity web request failed: {e}");
                    return;
                }

                byte[] result = null;
                // If the request reports an error, the tile is neither queued nor saved and keeps
                // whatever texture its holder had.
                if (string.IsNullOrEmpty(request.error)
                    && tileResolver.DisplayedTiles.TryGetValue(key, out var displayedTile) && displayedTile == tile)
                {
                    // have valid result of converting result image to usefull bytes
                    result = request.downloadHandler.data;
                    tile.ByteDataToParse = result;
                     _updateTileQueue.Enqueue(tile);
                    //save to persistent storage
                    PersistentMapTileCache.SaveAsync(key, result);
                }
            }

            return;
        }

        /// <summary>
        /// Gets a unique key string for a tile
        /// </summary>
        private string GetTileKey(SWTileBuildParams buildParams, IResolveTileUrls tileResolver)
        {
           var prefixString = tileResolver.GetTileFrameworkKeyPrefix();
           var worldPos = LocationHelper.TileToWorldPos(buildParams.Coord.x, buildParams.Coord.y, buildParams.IntZoom);

           // Zoom and a framework prefix keep entries from different zooms and tile sources apart
           // in the shared disk cache, e.g. "{prefix}_tile_5_{y}_{x}".
           return $"{prefixString}_tile_{buildParams.IntZoom}_{worldPos.y}_{worldPos.x}";
        }

        /// <summary>
        /// Set position/visual properties of tile
        /// </summary>
        private void SetTilePosition(SWMapTile tile)
        {
            // Activation also re-shows holders that were taken back from the pool.
            tile.Holder.SetActive(true);
            tile.Holder.transform.localScale = tile.BuildParams.TargetScale;
            tile.Holder.transform.localRotation = tile.BuildParams.TargetRotation;
            tile.Holder.transform.localPosition = tile.BuildParams.TargetPosition;
        }

        /// <summary>
        /// Goes through each tile and makes sure its inside the bounds of newTiles displays. Will remove tiles outside the bounds and return their GameObjects to the pool
        /// </summary>
        public void EnforceTilesInsideBounds(Vector2Int center, int twoPowZoom, IResolveTileUrls tileResolver)
        {
            // This snapshot is needed because RemoveTile removes from DisplayedTiles during the
            // loop, and enumerating the dictionary directly would throw.
            var keys = tileResolver.DisplayedTiles.Values.ToArray();
            foreach (var swMapTile in keys)
            {
                if (!IsTileInsideBounds(swMapTile.BuildParams.Coord, center, twoPowZoom))
                {
                    RemoveTile(tileResolver.DisplayedTiles[swMapTile.Key], tileResolver);
                }
            }
        }

        public bool IsTileInsideBounds(Vector2Int coord, Vector2Int center, Int32 twoPowZoom)
        {
            int numTiles = GetTilesAroundLocation();

            // within y-bounds
            if (Math.Abs(coord.y - center.y) > numTiles)
            {
                return false;
            }

            int dx = Math.Abs(coord.x - center.x);

            // within usual x-bounds
            if (dx <= numTiles)
            {
                return true;
            }
            // within wrap-around x-bounds
            else if (dx >= twoPowZoom - numTiles)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Remove all loaded map tiles
        /// </summary>
        public void RemoveAllTiles(IResolveTileUrls tileResolver)
        {
            // The queue is cleared first so no pending decode targets a holder that is about to be
            // pooled.
            _updateTileQueue.Clear();
            // This copy is needed because RemoveTile removes entries from the dictionary being
            // iterated.
            var tileKeys = tileResolver.DisplayedTiles.Values.ToList();
            foreach (var tileKey in tileKeys)
            {
                RemoveTile(tileKey, tileResolver);
            }
            _poolController.ClearAll();
        }

        /// <summary>
        /// Removes a tile and returns its game object to the pool
        /// </summary>
        private void RemoveTile(SWMapTile tile, IResolveTileUrls tileResolver)
        {
            //clear any cached one to be parsed
            tile.ByteDataToParse = null;

            //visually hide tile
            var material = tile.Holder.GetComponent<Renderer>().material;
            if (material != null)
            {
                material.color = _disabledColour;
            }

            //no longer displayed
            tileResolver.DisplayedTiles.Remove(tile.Key);

            //return to pool
            _poolController.ReturnToPool(tile.Holder);
        }
    }
}
