// Stand-in for the Mapbox SDK's Unity-side types that the project's Mapbox interfaces name (no member of them is called).
namespace Mapbox.Unity.Utilities
{
    public enum HttpRequestType
    {
    }
}

namespace Mapbox.Unity.Map
{
    public interface ITileProviderOptions
    {
    }

    public interface ITerrainLayer
    {
    }

    public enum ImagerySourceType
    {
    }

    public enum MapLayerType
    {
    }

    public class LayerProperties
    {
    }
}

namespace Mapbox.Unity.Location
{
    public struct Location
    {
    }
}
