/*
 * Length units that ruler distances can be expressed in, from kilometers to inches.
 */
namespace Mapbox.CheapRulerCs
{
    public enum CheapRulerUnits
    {
        Kilometers,
        Miles,
        NauticalMiles,
        Meters,
        Yards,
        Feet,
        Inches
    }
}
