/*
 * Shared OxyPlot settings: the time axis key, line and axis thicknesses, axis label spacing and a
 * hover intensity.
 */
namespace Assets.QuabeRix.Modules.Graphs.GraphCore
{
    internal static class OxyplotGraphConstants
    {
        public static readonly string XAxisKeyTime = "TIME";
        public static readonly int LinearBarSeriesHoverIntensity = 4;
        public static readonly double DEFAULT_LINE_THICKNESS = 3;
        public static readonly double DEFAULT_AXIS_THICKNESS = 4;
        public static readonly double AxisTitleDistance = 6;
        public static readonly double AxisTickToLabelDistance = 10;
        
        /// <summary>
        /// Hover thickness is the default line thickness scaled by 1.8, so 3 × 1.8 = 5.4.
        /// </summary>
        public static double GetGraphHoverThickness()
        {
            return DEFAULT_LINE_THICKNESS * 1.8;
        }
    }
}
