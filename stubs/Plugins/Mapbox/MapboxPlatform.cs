// Stand-in for the Mapbox SDK's platform types that the project's Mapbox interfaces name (no member of them is called).
namespace Mapbox.Platform
{
    public class Response
    {
    }
}

namespace Mapbox.Platform.Cache
{
    public class CacheItem
    {
    }
}
