/*
 * Maps graph series subtypes to the string keys used to pick their colours. One table covers the
 * line of each gas, sensor or tank, and the other covers the pressure rate line of each of the
 * four tanks.
 */
using System.Collections.Generic;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.SeriesDictionaries
{
    public static class GraphSeriesSubtypeDictionaries
    {
        /// <summary>
        /// The three O2 sensors map to low, medium and high keys. Tanks 1 and 2 use the t0 and t1
        /// keys, and tanks 3 and 4 use the xccr forms of those same t0 and t1 keys.
        /// </summary>
        public static readonly Dictionary<GraphSeriesSubtype, string> SeriesSubtypeColourKeys =
            new Dictionary<GraphSeriesSubtype, string>()
                {
                    { GraphSeriesSubtype.O2,                "ppO2" },
                    { GraphSeriesSubtype.He,                "ppHe" },
                    { GraphSeriesSubtype.N2,                "ppN2" },
                    { GraphSeriesSubtype.O2_Sensor1,        "O2Mv_low" },
                    { GraphSeriesSubtype.O2_Sensor2,        "O2Mv_med" },
                    { GraphSeriesSubtype.O2_Sensor3,        "O2Mv_high" },
                    { GraphSeriesSubtype.Tank_1,            "t0_pressure" },
                    { GraphSeriesSubtype.Tank_2,            "t1_pressure" },
                    { GraphSeriesSubtype.Tank_3,            "t0_xccr_pressure" },
                    { GraphSeriesSubtype.Tank_4,            "t1_xccr_pressure" },
                };

        /// <summary>
        /// Only the four tank subtypes have a pressure rate colour, so a gas or sensor subtype has
        /// no entry here.
        /// </summary>
        public static readonly Dictionary<GraphSeriesSubtype, string> TankPressureRateColours =
            new Dictionary<GraphSeriesSubtype, string>()
                {
                    { GraphSeriesSubtype.Tank_1,            "pressureRate_01" },
                    { GraphSeriesSubtype.Tank_2,            "pressureRate_02" },
                    { GraphSeriesSubtype.Tank_3,            "pressureRate_03" },
                    { GraphSeriesSubtype.Tank_4,            "pressureRate_04" }
                };
    }
}
