/*
 * Routing profiles for map matching; each Description holds the profile path, such as
 * mapbox/walking for MapboxWalking.
 */
using Mapbox.Directions;
namespace Mapbox.MapMatching
{
	public enum Profile
	{

		[System.ComponentModel.Description("mapbox/driving")]
		MapboxDriving = 0,
		[System.ComponentModel.Description("mapbox/driving-traffic")]
		MapboxDrivingTraffic = 1,
		[System.ComponentModel.Description("mapbox/walking")]
		MapboxWalking = 2,
		[System.ComponentModel.Description("mapbox/cycling")]
		MapboxCycling = 3,
	}
}
