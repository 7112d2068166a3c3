/*
 * Rectangle given by minimum and maximum latitude and longitude, each set on its own.
 */
namespace Assets.QuabeRix.Modules.Location.LocationCore.Models
{
    public class BoundingBox
    {
        public double MinLat { get; set; }
        public double MinLon { get; set; }
        public double MaxLat { get; set; }
        public double MaxLon { get; set; }
    }
}
