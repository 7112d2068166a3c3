// Stand-in for two Mapbox SDK namespaces that project files import but take nothing from (Mapbox.Directions, Mapbox.Utils).
namespace Mapbox.Directions
{
    internal static class DirectionsNamespace
    {
    }
}

namespace Mapbox.Utils
{
    internal static class UtilsNamespace
    {
    }
}
