/*
 * Picks the colour used to draw a map waypoint from a fixed table keyed by its waypoint type.
 */
using System.Collections.Generic;
using Assets.QuabeRix.Modules.Location.LocationCore.Models;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Location.Map.Common
{
	public static class WaypointTypeUtil
	{
		/// <summary>
		/// Any type not listed here falls back to black in GetColourForWaypoint.
		/// </summary>
		private static readonly Dictionary<MapWaypointType,Color> WaypointColors = new Dictionary<MapWaypointType, Color>
		                                                                           {
			                                                                           { MapWaypointType.DiveEntry, new Color(0.1828f, 0.7924f, 0.1457f, 1f) },
			                                                                           { MapWaypointType.DiveExit, new Color(0.8018f, 0.155f, 0.155f, 1f) },
			                                                                           { MapWaypointType.Custom, Color.yellow },
		                                                                           };
		public static Color GetColourForWaypoint( MapWaypoint mapWaypoint )
		{
			// The type is read through MapWaypointInfo, so both mapWaypoint and its info must be
			// non-null.
			MapWaypointType waypointType  = mapWaypoint.MapWaypointInfo.MapWaypointType;
			if ( WaypointColors.ContainsKey( waypointType ) )
				return WaypointColors[waypointType];
			
			return Color.black;
		}
	}
}
