/*
 * Shared constants for the graph: the time-axis key, a hover intensity for linear bar series,
 * default line and axis thicknesses, and the default font size.
 */
namespace Assets.QuabeRix.Modules.Graph.OxyplotFramework
{
    public static class OxyplotGraphConstants
    {
        public static readonly string XAxisKeyTime = "TIME";
        public static readonly int LinearBarSeriesHoverIntensity = 1;

        public static readonly int DEFAULT_LINE_THICKNESS = 4;
        public static readonly int DEFAULT_AXIS_THICKNESS = 5;
        public static readonly int DefaultFontSize = 24;
    }
}
