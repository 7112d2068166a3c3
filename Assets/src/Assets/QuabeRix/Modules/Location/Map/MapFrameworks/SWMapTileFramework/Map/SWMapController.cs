/*
 * Unity component that keeps a map centre in degrees and, through MapZoomController, a zoom, and
 * redraws a square of tiles around that centre when either changes. Init must run first: Update
 * does nothing until it has created the tile and zoom controllers and set a URL resolver.
 * Coordinate setters, zoom changes, resolver swaps and editor edits set _needRebuild, and Update
 * then calls Build. Build finds the centre tile at the integer zoom, clears or trims old tiles,
 * lays out new ones in spiral order in PopulateTiles and passes them to the tile controller.
 * LocationToPosition and PositionToLocation convert between scene offsets and degrees around the
 * current centre.
 */
using Assets.QuabeRix.Modules.Location.Map.MapFrameworks.SWMapTileFramework.Models;
using Assets.QuabeRix.Modules.Location.Map.MapFrameworks.SWMapTileFramework.Utils;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Location.Map.MapFrameworks.SWMapTileFramework.Map
{
    internal class SWMapController : MonoBehaviour
    {
        [SerializeField]
        private Texture _defaultBackground;
        [SerializeField]
        private GameObject _mapTilePrefab;
        [SerializeField]
        private PoolController _poolController;

        private Action _mapChanged;

        private ITileThings _tileController;
        private MapZoomController _mapZoomController;
        private IResolveTileUrls _tileUrlResolver;

        /// <summary>
        /// Location at the start of the last Build; the setters compare new values with it, not
        /// with the current value, to decide on a rebuild.
        /// </summary>
        private Vector2d lastBuildLocation;
        private const double Epsilon = 9e-07;

        private bool _needRebuild = true;
        /// <summary>
        /// Build awaits, so this flag stops a second Build from starting while one is still
        /// running.
        /// </summary>
        private bool _canBuild = true;

        private double latitude = 49.372369;
        public double Latitude
        {
            get => latitude;
            set
            {
                if (Math.Abs(lastBuildLocation.y - value) > Epsilon)
                {
                    _needRebuild = true;
                }

                // The rebuild check above uses the unclamped value; the stored latitude is kept
                // within ±80 degrees.
                if (value > 80) value = 80;
                if (value < -80) value = -80;

                latitude = value;
            }
        }

        private double longitude = -123.291491;
        public double Longitude
        {
            get => longitude;
            set
            {
                if (Math.Abs(lastBuildLocation.x - value) > Epsilon)
                {
                    _needRebuild = true;
                }

                while (value > 180) value -= 360;
                while (value <= -180) value += 360;

                // After the loops the value lies in (-180, 180]; e.g. 190 becomes -170 and -180
                // becomes 180.
                longitude = value;
            }
        }

        public Vector2d Location
        {
            // x is longitude and y latitude; the setter assigns longitude first.
            get => new(Longitude, Latitude);
            set
            {
                Longitude = value.x;
                Latitude = value.y;
            }
        }

        public void Init(Action mapChangedAction, IResolveTileUrls urlTileResolver)
        {
            PersistentMapTileCache.Init();

            _mapChanged = mapChangedAction;
            // Both controllers must exist before UpdateTileUrlResolver, which uses
            // _tileController.
            _tileController = new SWMapTileController(_mapTilePrefab, _poolController, ForceRefresh);
            _mapZoomController = new MapZoomController(SetRebuildNeeded);

            UpdateTileUrlResolver(urlTileResolver);
        }

        public void UpdateTileUrlResolver(IResolveTileUrls urlResolver)
        {
            // Old tiles are removed before the new resolver is stored, and a rebuild is requested
            // so tiles are fetched with it.
            _tileController.RemoveAllTiles(urlResolver);
            _tileUrlResolver = urlResolver;
            _needRebuild = true;
        }

        private void SetRebuildNeeded()
        {
            _needRebuild = true;
        }

        private void Update()
        {
            if (_tileUrlResolver == null) return;
            if (_tileController == null) return;

            if (_needRebuild)
            {
                Build();
            }

            // If the Build above is still awaiting, this second call returns at once because
            // _canBuild is false.
            if (_tileController.UpdatePendingTextures())
            {
                Build(); // Update tiles that just finished downloaded
            }
        }

        private void OnValidate() //Update if alter in the editor
        {
            _needRebuild = true;
        }

        private void ForceRefresh()
        {
            _tileController.RemoveAllTiles(_tileUrlResolver);
            Build();
        }

        /// <summary>
        /// The rebuild flag is cleared at the start, so changes made during the await set it again
        /// and cause another Build on a later frame.
        /// </summary>
        private async void Build()
        {
            if (!_canBuild) return;
            _canBuild = false;
            _needRebuild = false;

            lastBuildLocation = Location;
            int intZoom = _mapZoomController.GetIntZoom();
            Vector2d exactTileInWorld = LocationHelper.WorldToTilePos(Longitude, Latitude, intZoom);
            // Tiles across the world at this zoom, e.g. 65536 at zoom 16.
            int twoPowZoom = 1 << intZoom;

            // A position within Epsilon of the right edge wraps to the start so the centre column
            // stays below twoPowZoom.
            if (exactTileInWorld.x >= twoPowZoom - Epsilon)
            {
                exactTileInWorld.x -= twoPowZoom;
            }

            Vector2Int center = new((int)exactTileInWorld.x, (int)exactTileInWorld.y);
            IResolveTileUrls tileResolver = _tileUrlResolver;
            // A new integer zoom clears every tile; at the same zoom the tile controller only
            // enforces bounds around the centre.
            if (_mapZoomController.IntZoomDisplayed != intZoom)
            {
                _tileController.RemoveAllTiles(tileResolver);
            }
            else
                _tileController.EnforceTilesInsideBounds(center, twoPowZoom, tileResolver);

            // The first Build at a new zoom, or a true result from DisplayTiles, schedules one
            // more Build.
            if (await PopulateTiles(twoPowZoom, center, exactTileInWorld, tileResolver) || _mapZoomController.IntZoomDisplayed != intZoom)
            {
                _needRebuild = true;
            }

            _mapZoomController.IntZoomDisplayed = intZoom;

            _mapChanged?.Invoke();

            _canBuild = true;
        }

        private async System.Threading.Tasks.Task<bool> PopulateTiles(int twoPowZoom, Vector2Int center, Vector2d centerPos, IResolveTileUrls tileResolver) //populates our displayable tiles
        {
            // The grid is (2n+1) by (2n+1) tiles centred on the centre tile; e.g. n = 2 gives 5 by
            // 5 starting two tiles up and left.
            int tilesAroundLoc = _tileController.GetTilesAroundLocation();
            int startX = center.x - tilesAroundLoc;
            int startY = center.y - tilesAroundLoc;
            int width = tilesAroundLoc * 2 + 1;
            int height = tilesAroundLoc * 2 + 1;

            List<SWTileBuildParams> tiles = new List<SWTileBuildParams>();
            int intZoom = _mapZoomController.GetIntZoom();

            // Spiral order hands over the tiles nearest the centre first.
            foreach ((int, int) s in MathHelper.GetSpiralFromCenter(startX, startY, width, height))
            {

                // The column index wraps into [0, twoPowZoom) for the tile key, while the shifts
                // below place the tile next to the centre instead of at the far side of the world;
                // e.g. with twoPowZoom 4, column -1 loads tile 3 but is drawn at -1 minus the
                // centre x.
                int dummyX = GetCorrectedPointX(s.Item1, twoPowZoom);
                Vector2Int coordinate = new(dummyX, s.Item2);
                float x = (float)(coordinate.x - centerPos.x);
                // Rows are flipped so a larger row index lands at a smaller scene z.
                float y = (float)(centerPos.y - coordinate.y);

                if (s.Item1 < 0) x -= twoPowZoom; //moves the printing to a negative position
                if (s.Item1 >= twoPowZoom) x += twoPowZoom; //Moves the print to a higher position

                // The half-tile offsets put the tile's middle on its cell, the plane is turned 90
                // degrees about x to lie flat slightly below zero, and position and scale both use
                // ActualTileSize.
                var tileBuildParams = new SWTileBuildParams
                {
                    Coord = coordinate,
                    IntZoom = intZoom,
                    TargetPosition = new Vector3(x + 0.5f, -0.001f, y - 0.5f) * _mapZoomController.ActualTileSize,
                    TargetRotation = Quaternion.AngleAxis(90f, Vector3.right),
                    TargetScale = new Vector3(_mapZoomController.ActualTileSize, _mapZoomController.ActualTileSize, 1)
                };

                tiles.Add(tileBuildParams);
            }

            return await _tileController.DisplayTiles(tiles, tileResolver);
        }

        private int GetCorrectedPointX(int pointX, int twoPowZoom)
        {
            int correctedPointX = pointX;
            // One wrap only, e.g. -1 becomes twoPowZoom - 1 and twoPowZoom becomes 0.
            if (correctedPointX < 0) correctedPointX += twoPowZoom;
            if (correctedPointX >= twoPowZoom) correctedPointX -= twoPowZoom;
            return correctedPointX;
        }

        #region Some Functions to make it work like a map

        public void PanTheMap(Vector3 delta)
        {
            // The delta is negated so the centre moves opposite to the drag.
            var location = PositionToLocation(-delta);
            Longitude = location.x;
            Latitude = location.y;
        }

        /// <summary>
        /// Offsets are in tile units from the centre at the integer zoom, with z flipped as in
        /// PopulateTiles; NaN results give Vector3.zero.
        /// </summary>
        public Vector3 LocationToPosition(double lat, double lon)
        {
            int intZoom = _mapZoomController.GetIntZoom();
            Vector2d pos1 = LocationHelper.WorldToTilePos(Longitude, Latitude, intZoom);
            Vector2d pos2 = LocationHelper.WorldToTilePos(lon, lat, intZoom);
            float offsetX = (float)(pos2.x - pos1.x);
            float offsetZ = (float)(pos1.y - pos2.y);
            if (float.IsNaN(offsetX) || float.IsNaN(offsetZ)) return Vector3.zero;
            return new Vector3(offsetX, 0, offsetZ) * _mapZoomController.ActualTileSize;
        }

        /// <summary>
        /// Inverse of LocationToPosition: the locals named longitude and latitude hold fractional
        /// tile coordinates, which TileToWorldPos turns back into degrees.
        /// </summary>
        public Vector2d PositionToLocation(Vector3 pos)
        {
            int intZoom = _mapZoomController.GetIntZoom();
            Vector2d pos1 = LocationHelper.WorldToTilePos(Longitude, Latitude, intZoom);
            double longitude = pos.x / _mapZoomController.ActualTileSize + pos1.x;
            double latitude = pos1.y - pos.z / _mapZoomController.ActualTileSize;
            return LocationHelper.TileToWorldPos(longitude, latitude, intZoom);
        }

        //Basic function for exhibiting the ability to zoom in and out
        public void ScaleTheMap(float deltaFraction)
        {
            // Zoom changes reach Build only through the SetRebuildNeeded callback given to
            // MapZoomController.
            _mapZoomController.ScaleTheMap(deltaFraction);
        }

        public void ResetZoom()
        {
            _mapZoomController.ResetZoom();
        }

        public void ZoomTheMap(bool zoomIn)
        {
            _mapZoomController.ZoomTheMap(zoomIn);
        }

        public void SetZoom(float targetZoom)
        {
            _mapZoomController.SetZoom(targetZoom);
        }

        public void ZoomForBoundingDistance(int distanceInMeters)
        {
            _mapZoomController.ZoomForBoundingDistance(distanceInMeters);
        }

        #endregion 
    }
}
