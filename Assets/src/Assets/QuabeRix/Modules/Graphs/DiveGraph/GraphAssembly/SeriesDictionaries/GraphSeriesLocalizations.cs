/*
 * Turns graph series types into display labels. Each series type maps to a localization term,
 * which GetTranslationForSeries looks up through LocalizeHelper. Subtypes such as gas partial
 * pressures, O2 sensors and tanks have their own label table, and a separate pair of tank labels
 * serves CCR.
 */
using System.Collections.Generic;
using Assets.Scripts.UI.GUI.LanguageSource;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels;
using Assets.QuabeRix.Modules.OEMs.CCR;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.SeriesDictionaries
{
    internal static class GraphSeriesLocalizations
    {
        /// <summary>
        /// Values are localization terms in category/name form. CCR shares the pressure term with
        /// Pressure and is told apart only by the prefix that GetTranslationForSeries adds.
        /// AlbeviaRMV is labelled with the workload term.
        /// </summary>
        private static readonly Dictionary<GraphSeriesType, string> SeriesLabelLocalizations =
            new Dictionary<GraphSeriesType, string>()
                {
                    { GraphSeriesType.None,                             "dive_computer/not_applicable_abbreviation" },
                    { GraphSeriesType.Milestones,                       "graph/graph_milestones" },
                    { GraphSeriesType.Ascent,                           "dive_computer/ascent" },
                    { GraphSeriesType.AlbeviaBuoyancy,                    "dive_details/buoyancy" },
                    { GraphSeriesType.AlbeviaPercentAir,                  "dive_computer/oc_rec_submode_name_air" },
                    { GraphSeriesType.AlbeviaRMV,                         "dive_details/workload" },
                    { GraphSeriesType.AlbeviaPumpingStatus,               "graph/albevia_pump_event" },
                    { GraphSeriesType.Cns,                              "dive_computer/cns" },
                    { GraphSeriesType.CO2,                              "dive_list/co2" },
                    { GraphSeriesType.Deco,                             "dive_computer/deco" },
                    { GraphSeriesType.Depth,                            "dive_computer/depth" },
                    { GraphSeriesType.Events,                           "graph/graph_events" },
                    { GraphSeriesType.GasDensity,                       "dive_details/gas_density" },
                    { GraphSeriesType.GasSwitches,                      "dive_details/gas_switch" },
                    { GraphSeriesType.GF99,                             "dive_details/gf99" },
                    { GraphSeriesType.NDL,                              "dive_computer/ndl" },
                    { GraphSeriesType.O2H2N2,                           "dive_details/o2_he_n2" },
                    { GraphSeriesType.O2Sensor,                         "dive_details/o2_mv" },
                    { GraphSeriesType.Pressure,                         "dive_details/pressure" },
                    { GraphSeriesType.Sac,                              "dive_computer/sac" },
                    { GraphSeriesType.Temperature,                      "dive_computer/temperature" },
                    { GraphSeriesType.Time,                             "common/time" },
                    { GraphSeriesType.CCR,                              "dive_details/pressure" },
                };

        /// <summary>
        /// The three partial pressure subtypes map to plain text such as ppO2, while the sensor and
        /// tank subtypes map to category/name terms.
        /// </summary>
        public static readonly Dictionary<GraphSeriesSubtype, string> SeriesSubtypeLabelLocalizations =
            new Dictionary<GraphSeriesSubtype, string>()
                {
                    { GraphSeriesSubtype.O2, "ppO2" },
                    { GraphSeriesSubtype.He, "ppHe" },
                    { GraphSeriesSubtype.N2, "ppN2" },
                    { GraphSeriesSubtype.O2_Sensor1, "dive_details/o2_mv_1" },
                    { GraphSeriesSubtype.O2_Sensor2, "dive_details/o2_mv_2" },
                    { GraphSeriesSubtype.O2_Sensor3, "dive_details/o2_mv_3" },
                    { GraphSeriesSubtype.Tank_1, "dive_details/tank_1" },
                    { GraphSeriesSubtype.Tank_2, "dive_details/tank_2" },
                    { GraphSeriesSubtype.Tank_3, "dive_details/tank_3" },
                    { GraphSeriesSubtype.Tank_4, "dive_details/tank_4" },
                };

        /// <summary>
        /// Holds only Tank_1 and Tank_2, mapped to the diluent and O2 pressure names from
        /// CcrTankLabels. Tank_3 and Tank_4 have no entry here.
        /// </summary>
        public static Dictionary<GraphSeriesSubtype, string> CcrLabels = new Dictionary<GraphSeriesSubtype, string>
        {
            { GraphSeriesSubtype.Tank_1, CcrTankLabels.DiluentPressureName },
            { GraphSeriesSubtype.Tank_2, CcrTankLabels.O2PressureName }
        };

        /// <summary>
        /// A series type with no entry yields an empty string rather than an exception. The null
        /// second argument is passed unchanged to LocalizeHelper.Get.
        /// </summary>
        public static string GetTranslationForSeries(GraphSeriesType graphSeriesType)
        {
            var translatedString = "";

            if (SeriesLabelLocalizations.ContainsKey(graphSeriesType))
            {
                translatedString = LocalizeHelper.Get(SeriesLabelLocalizations[graphSeriesType], null);

                // Because CCR and Pressure translate to the same text, the Hp prefix is what tells
                // their labels apart. The prefix is fixed and untranslated and is placed before
                // the translated text.
                if (graphSeriesType == GraphSeriesType.CCR)
                {
                    translatedString = "Hp " + translatedString;
                }
            }

            return translatedString;
        }
    }
}
