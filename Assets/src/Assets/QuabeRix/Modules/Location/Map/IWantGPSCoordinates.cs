/*
 * Contract for a map backend. It is initialised on a RectTransform with a mapUpdated callback, and
 * then handles moving to GPS coordinates, converting between map positions and coordinates, zoom,
 * terrain and map movement.
 */
using System;
using Assets.QuabeRix.Modules.Location.LocationCore.Models;
using Assets.QuabeRix.Modules.Location.Map.Common;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Location.Map
{
	public interface IWantGPSCoordinates
	{
		void InitMappingFramework(RectTransform mapRect, Action mapUpdated);

		MapFrameworkCamera GetFrameworkCamera();

		void GoToCoordinatesOnMap(GPSCoordinates coordinates);

		GPSCoordinates GetGPSCoordinatesFromMapRectPos();

		void ChangeZoom(bool zoomIn);

		void ResetZoom();

		/// <summary>
		/// Latitude comes before longitude.
		/// </summary>
		Vector3 LocationToPosition(double latitutde, double longitude);

		void ToggleTerrainType();

		void ToggleMapMovement(bool enabled);
	}
}
