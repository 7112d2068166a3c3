/*
 * Holds one static table that pairs each graph series type with an IPlotWithOxyPlot handler; the
 * table is built once, on the class's first use, and callers look up the handler for a series by
 * its type.
 */
using Assets.QuabeRix.Modules.Graph.Models;
using GraphSeriesType = Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.GraphSeriesType;
using Assets.QuabeRix.Modules.Graph.OxyplotFramework.SeriesAxes;
using System.Collections.Generic;

namespace Assets.QuabeRix.Modules.Graph.OxyplotFramework
{
    /// <summary>
    /// Maps each series type to its axis handler; a type missing here has no handler.
    /// </summary>
    public static class OxyplotGraphSeriesDictionaries
    {

        /// <summary>
        /// Each handler instance is shared by every lookup. XCCR gets its own
        /// OxyplotSeriesAxisPressure instance, separate from the Pressure entry. readonly fixes
        /// only the field reference, so entries can still be added or replaced at runtime. Reading
        /// a missing type through the indexer throws KeyNotFoundException; TryGetValue returns
        /// false instead.
        /// </summary>
        public static readonly Dictionary<GraphSeriesType, IPlotWithOxyPlot> GraphSeriesAxesAssmeblers = 
            new Dictionary<GraphSeriesType, IPlotWithOxyPlot>()
            {
                {GraphSeriesType.Ascent, new OxyplotSeriesAxisAscent() },
                {GraphSeriesType.Battery, new OxyplotSeriesAxisBattery() },
                {GraphSeriesType.Cns, new OxyplotSeriesAxisCNS() },
                {GraphSeriesType.CO2, new OxyplotSeriesAxisCO2() },
                {GraphSeriesType.Deco, new OxyplotSeriesAxisDeco() },
                {GraphSeriesType.Depth, new OxyplotSeriesAxisDepth() },
                {GraphSeriesType.Events, new OxyplotSeriesAxisEvents() },
                {GraphSeriesType.GasDensity, new OxyplotSeriesAxisGasDensity() },
                {GraphSeriesType.O2H2N2, new OxyplotSeriesAxisO2HeN2() },
                {GraphSeriesType.GasMixes, new OxyplotSeriesAxisGasMixes() },
                {GraphSeriesType.GF99, new OxyplotSeriesAxisGF99() },
                {GraphSeriesType.O2Sensor, new OxyplotSeriesAxisO2mv() },
                {GraphSeriesType.Pressure, new OxyplotSeriesAxisPressure() },
                {GraphSeriesType.Sac, new OxyplotSeriesAxisSac() },
                {GraphSeriesType.Temperature, new OxyplotSeriesAxisTemp() },
                {GraphSeriesType.XCCR, new OxyplotSeriesAxisPressure() }
            };
    }
}
