/*
 * Holds static lookup tables, keyed by graph series type or by string, for chart keys, colour
 * keys, localization keys and sample assemblers. GraphDataManager reads
 * GraphSeriesSampleAssemblers and GraphEventSeries to decide which series to build and how. The
 * tables cover different sets of series types, so an indexer lookup for a type that a table lacks
 * throws KeyNotFoundException; guard with ContainsKey or TryGetValue.
 */
using System.Collections.Generic;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels;
using Assets.QuabeRix.Modules.Graph.SeriesSampleAssembler;
using Assets.QuabeRix.Modules.Graph.SeriesSampleAssemblers;

namespace Assets.QuabeRix.Modules.Graph.Models
{
    public static class GeneralGraphSeriesDictionaries
    {
        /// <summary>
        /// Has no entry for None, GasMixes or Events, and O2H2N2 maps to "Gas" rather than to its
        /// own name.
        /// </summary>
        public static readonly Dictionary<GraphSeriesType, string> GraphKeys = new Dictionary<GraphSeriesType, string>
        {
            {GraphSeriesType.Ascent, "Ascent"},
            {GraphSeriesType.Battery, "Battery"},
            {GraphSeriesType.Cns, "CNS"},
            {GraphSeriesType.CO2, "CO2"},
            {GraphSeriesType.Deco, "Deco"},
            {GraphSeriesType.Depth, "Depth"},
            {GraphSeriesType.GasDensity, "GasDensity"},
            {GraphSeriesType.GF99, "GF99"},
            {GraphSeriesType.O2H2N2, "Gas"},
            {GraphSeriesType.O2Sensor, "O2"},
            {GraphSeriesType.Pressure, "Pressure"},
            {GraphSeriesType.Sac, "SAC"},
            {GraphSeriesType.Temperature, "Temperature"},
            {GraphSeriesType.XCCR, "XCCR"}
        };

        /// <summary>
        /// Includes GasMixes but not Events or None, so an Events colour cannot be read from this
        /// table.
        /// </summary>
        public static readonly Dictionary<GraphSeriesType, string> GraphColourKeys = new Dictionary<GraphSeriesType, string>
        {
            {GraphSeriesType.Ascent, "ascent_fill_neg"},
            {GraphSeriesType.Battery, "battery"},
            {GraphSeriesType.Cns, "cns"},
            {GraphSeriesType.CO2, "co2"},
            {GraphSeriesType.Deco, "deco_fill"},
            {GraphSeriesType.Depth, "depth"},
            {GraphSeriesType.GasDensity, "gasdensity"},
            {GraphSeriesType.GasMixes, "gas_mixes"},
            {GraphSeriesType.O2H2N2, "o2hen2"},
            {GraphSeriesType.GF99, "gf"},
            {GraphSeriesType.O2Sensor, "O2Mv_high"},
            {GraphSeriesType.Pressure, "t0_pressure"},
            {GraphSeriesType.Sac, "sac"},
            {GraphSeriesType.Temperature, "temp"},
            {GraphSeriesType.XCCR, "t0_xccr_pressure"}
        };

        /// <summary>
        /// The only enum-keyed table with a None entry. XCCR reuses the Pressure label key, so both
        /// series show the same label.
        /// </summary>
        public static readonly Dictionary<GraphSeriesType, string> SeriesLabelLocalizations = new Dictionary<GraphSeriesType, string>
        {
            {GraphSeriesType.None,  "dive_computer/not_applicable_abbreviation"},
            {GraphSeriesType.Ascent, "dive_computer/ascent"},
            {GraphSeriesType.Battery, "dc_bt/battery"},
            {GraphSeriesType.Cns, "dive_computer/cns"},
            {GraphSeriesType.CO2, "dive_list/co2"},
            {GraphSeriesType.Deco, "dive_computer/deco"},
            {GraphSeriesType.Depth, "dive_computer/depth"},
            {GraphSeriesType.GasDensity, "dive_details/gas_density"},
            {GraphSeriesType.O2H2N2, "dive_details/o2_he_n2"},
            {GraphSeriesType.GF99, "dive_details/gf"},
            {GraphSeriesType.O2Sensor, "dive_details/o2_mv"},
            {GraphSeriesType.Pressure, "dive_details/pressure"},
            {GraphSeriesType.Sac, "dive_computer/sac"},
            {GraphSeriesType.Temperature, "dive_computer/temperature"},
            {GraphSeriesType.XCCR, "dive_details/pressure"}
        };
        
        /// <summary>
        /// Keys are technical name strings compared with the default case-sensitive comparer, so
        /// "Deco" matches only with a capital D, while most other keys are lower case. "gas_switch"
        /// and "event" share one value, and the ppO2, ppHe and ppN2 entries map to themselves.
        /// </summary>
        public static readonly Dictionary<string, string> TechNameToLocalizationDictionary = new Dictionary<string, string>
        {
            {"depth", "dive_computer/depth"},
            {"Deco", "dive_computer/deco"},
            {"ascent", "dive_computer/ascent"},
            {"battery", "dc_bt/battery"},
            {"cns", "dive_computer/cns"},
            {"co2", "dive_list/co2"},
            {"gas_density", "dive_details/gas_density"},
            {"gf99", "dive_details/gf99"},
            {"o2_sensor", "dive_details/o2_sensor"},
            {"pressure", "dive_details/pressure"},
            {"sac", "dive_computer/sac"},
            {"temperature", "dive_computer/temperature"},
            {"gases", "layout/gases_label"},
            {"time [h:m:s]", "common/time"},
            {"gas_switch", "dive_details/gas_switch"},
            {"event", "dive_details/gas_switch"},
            {"ppO2", "ppO2" },
            {"ppHe", "ppHe" },
            {"ppN2", "ppN2" },
            {"O2 mv 1", "dive_details/o2_mv_1" },
            {"O2 mv 2", "dive_details/o2_mv_2" },
            {"O2 mv 3", "dive_details/o2_mv_3" }

        };

        /// <summary>
        /// Each assembler instance is created once when the class initializes and is reused by
        /// every GraphDataManager call, so anything an assembler keeps in fields carries over
        /// between dives. None has no entry. Deco and Depth name their namespace explicitly, so
        /// those two classes come from SeriesSampleAssembler.
        /// </summary>
        public static readonly Dictionary<GraphSeriesType, ICreateGraphDataPoints> GraphSeriesSampleAssemblers = new Dictionary<GraphSeriesType, ICreateGraphDataPoints>
        {
            {GraphSeriesType.Ascent, new GraphSampleAscent()},
            {GraphSeriesType.Battery, new GraphSampleBattery()},
            {GraphSeriesType.Cns, new GraphSampleCNS()},
            {GraphSeriesType.CO2, new GraphSampleCO2()},
            {GraphSeriesType.Deco, new SeriesSampleAssembler.GraphSampleDeco()},
            {GraphSeriesType.Depth, new SeriesSampleAssembler.GraphSampleDepth()},
            {GraphSeriesType.Events, new GraphSampleEvents()},
            {GraphSeriesType.GasDensity, new GraphSampleGasDensity()},
            {GraphSeriesType.O2H2N2, new GraphSampleO2HeN2()},
            {GraphSeriesType.GasMixes, new GraphSampleGasMixes()},
            {GraphSeriesType.GF99, new GraphSampleGF99()},
            {GraphSeriesType.O2Sensor, new GraphSampleO2mv()},
            {GraphSeriesType.Pressure, new GraphSamplePressure()},
            {GraphSeriesType.Sac, new GraphSampleSac()},
            {GraphSeriesType.Temperature, new GraphSampleTemp()},
            {GraphSeriesType.XCCR, new GraphSampleXCCR()}
        };
        
        /// <summary>
        /// GetGraphData includes these types even when its valid-series map has no entry for them.
        /// Both also have assemblers, so the lookup that follows succeeds.
        /// </summary>
        public static readonly GraphSeriesType[] GraphEventSeries = {GraphSeriesType.GasMixes, GraphSeriesType.Events};
    }
}
