/*
 * Declares the map framework's contract: it is set up with a UI panel and a refresh callback, then
 * moves to waypoints, zooms, switches terrain and converts between screen or world positions and
 * latitude and longitude.
 */
using Assets.QuabeRix.Modules.Location.LocationCore.Models;
using GPSWaypoint = Assets.QuabeRix.Modules.Location.LocationCore.Models.MapWaypoint;
using System;
using UnityEngine;

namespace Assets.QuabeRix.Modules.GPS.Interfaces {
    public interface IWantGpsCoordinates
    {
        void InitMappingFramework(RectTransform panelRectTransform, Action refreshDelegate);
        Camera GetFrameworkCamera();
        void GoToWaypointCoordinatesOnMap(GPSWaypoint targetWaypoint);
        GPSCoordinates GetGPSCoordinatesFromMousePos(Vector3 targetMousePosition);
        void ChangeZoom(bool zoomIn);
        Vector3 LocationToPosition(double latitutde, double longitude);
        void ToggleTerrainType();
    }
}
