/*
 * Route geometry encodings, each Description holding its lowercase text form, such as polyline6.
 */
using Mapbox.Directions;
namespace Mapbox.MapMatching
{
	public enum Geometries
	{

		[System.ComponentModel.Description("polyline")]
		Polyline = 0,
		[System.ComponentModel.Description("polyline6")]
		Polyline6 = 1,
		[System.ComponentModel.Description("geojson")]
		GeoJson = 2,
	}
}
