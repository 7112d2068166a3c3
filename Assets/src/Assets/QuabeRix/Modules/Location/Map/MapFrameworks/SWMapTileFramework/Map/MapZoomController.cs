/*
 * Keeps a fractional zoom level and derives from it the integer tile zoom and the scene size of
 * one tile. Every assignment goes through the Zoom property, which calls the owner's rebuild
 * callback when the value changes and raises the static ZoomChanged event.
 */
using Assets.QuabeRix.Modules.Location.Map.MapFrameworks.SWMapTileFramework.Utils;
using System;

namespace Assets.QuabeRix.Modules.Location.Map.MapFrameworks.SWMapTileFramework.Map
{
    internal class MapZoomController
    {
        private readonly float _defaultZoom = 16.25f;
        private readonly float _minZoom = 5.0f;
        private readonly float _maxZoom = 19.5f;
        private float zoom;
        public static event Action ZoomChanged;

        private float Zoom
        {
            get => zoom;
            set
            {
                // Only a real change asks for a rebuild, but ZoomChanged below fires even when the
                // same value is assigned again.
                if (zoom != value)
                {
                    _setRebuildNeeded?.Invoke();
                }
                zoom = value;
                ZoomChanged?.Invoke();
            }
        }

        /// <summary>
        /// Two plus twice the fractional part, so within [2, 4); e.g. zoom 16.25 gives 2.5 units
        /// per tile.
        /// </summary>
        public float ActualTileSize => 2.0f * (1.0f + (Zoom - (int)Zoom));

        public int IntZoomDisplayed;
        private Action _setRebuildNeeded;

        public MapZoomController(Action SetRebuildNeeded)
        {
            _setRebuildNeeded = SetRebuildNeeded;
        }

        public int GetIntZoom()
        {
            return (int)Zoom;
        }

        public void ScaleTheMap(float deltaFraction)
        {
            // The delta is offset by one: 1 keeps the zoom, 1.5 raises it by 0.5 and 0.5 lowers it
            // by 0.5, before clamping to 5–19.5.
            float newZoom = Zoom - 1.0f + deltaFraction;
            if (newZoom < _minZoom) newZoom = _minZoom;
            if (newZoom > _maxZoom) newZoom = _maxZoom;
            Zoom = newZoom;
        }

        public void ZoomTheMap(bool zoomIn)
        {
            float delta = zoomIn ? 1.5f : 0.5f;
            ScaleTheMap(delta);
        }

        public void ResetZoom()
        {
            Zoom = _defaultZoom;
        }

        public void SetZoom(float targetZoom)
        {
            if (targetZoom < _minZoom) targetZoom = _minZoom;
            if (targetZoom > _maxZoom) targetZoom = _maxZoom;
            Zoom = targetZoom;
        }

        public void ZoomForBoundingDistance(int distanceInMeters)
        {
            // Takes the highest zoom from 19 down to 5 whose table distance exceeds the input;
            // e.g. 1000 m skips 382 and 764 and sets 17. If none matches, the zoom is left
            // unchanged.
            for (int t = ((int)Math.Floor(_maxZoom)); t >= _minZoom; t--)
            {
                if (MapZoomHelper.TileDistanceZoomMap.ContainsKey(t) && distanceInMeters < MapZoomHelper.TileDistanceZoomMap[t])
                {
                    SetZoom(t);
                    break;
                }
            }
        }
    }
}
