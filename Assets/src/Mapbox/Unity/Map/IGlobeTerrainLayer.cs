/*
 * Terrain layer for a globe, adding a settable earth radius.
 */
namespace Mapbox.Unity.Map
{
	public interface IGlobeTerrainLayer : ITerrainLayer, ILayer
	{
		float EarthRadius { get; set; }
	}
}
