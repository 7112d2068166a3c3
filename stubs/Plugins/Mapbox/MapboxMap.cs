// Stand-in for the Mapbox SDK's map types that the project's Mapbox interfaces name (no member of them is called).
namespace Mapbox.Map
{
    public struct CanonicalTileId
    {
    }
}
