/*
 * Builds the printable dive graph and the text figures printed beside it.
 * BuildPrintableDiveLogPlotModel first makes a print style and a validity map for the dive. It
 * converts the dive and its samples into one graph data container and creates a fresh plot model
 * from the style. The data handler then fills that model, using the same colour map the style
 * holds. The depth helpers all go through FormatDepth, which converts from the unit system stored
 * in the log's header to the user's current length setting.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.OxyPlot.Scripts.PrintableOxyplot;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.GraphDataAssembly;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.SeriesDictionaries;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels;
using Assets.QuabeRix.Modules.Graph.DiveGraph.OxyplotFramework;
using Assets.QuabeRix.Modules.Graphs.GraphCore;
using Assets.QuabeRix.Modules.Graphs.GraphCore.Style;
using Assets.Scripts.Utility;
using CalraTo;
using OxyPlot;

namespace Assets.Scripts.Printing.Printer.PrintableOxyplot
{
    using DiveLog = DiveLog.DataModel.DiveLog;
    /// <summary>
    /// The dive graph of a printed sheet: the same series the dive graph panel draws for the dive,
    /// in dark lines on white paper, and the depth and time figures printed beside it in the
    /// user's units.
    /// </summary>
    public static class PrintableDiveLogPlotModelFactory
    {
        /// <summary>
        /// The series drawn are the ones the dive graph converter produces for this dive. It is
        /// given the samples passed in and the dive's own validity map, so the printout follows the
        /// same series rules as the on-screen graph.
        /// </summary>
        public static PrintableDiveLogPlotModel BuildPrintableDiveLogPlotModel(DiveLog diveLog, List<DiveLogSample> diveLogRecords)
        {
            var styleModel = PrintStyleModel();
            var validSeriesMap = ValidSeriesMapRetriever.GetGraphValidityMapForSingleDive(diveLog);
            // A single container, labelled with the dive number, because a printed sheet always
            // plots exactly one dive.
            var graphableData = new List<GraphableDataContainer>
            {
                new GraphableDataContainer(DiveLogToGraphConverter.GetSingleDiveGraphData(diveLog, diveLogRecords, validSeriesMap),
                    diveLog.DiveLogDetails.DiveNumber.Value)
            };

            var plotModel = OxyPlotPlotModelFabricator.InitializeNewPlotModel(styleModel);
            // The container gets the very same dictionary as styleModel, so the data handler and
            // the plot model look up identical dark colours for every series key.
            var styleContainer = new GraphStyleContainer { SeriesColourMap = styleModel.SeriesColourMap };
            OxypPlotPlotModelDataHandler.SetPlotModelWithGraphableData(graphableData, plotModel, styleContainer, styleModel);

            // Scale 1 means the plot is handed over at its built size.
            return new PrintableDiveLogPlotModel { PlotModel = plotModel, GraphScale = 1f };
        }

        public static string GetBottomTime(DiveLog diveLog)
        {
            // Bottom time here is the footer's total dive time in seconds, rendered by the shared
            // friendly time formatter.
            return UnitFormatter.FriendlyTimeFromSeconds(diveLog.DiveLogFooter.DiveTimeInSeconds);
        }

        public static string GetAverageDepth(DiveLog diveLog)
        {
            return FormatDepth(diveLog, diveLog.AverageDepth);
        }

        public static string GetMaxDepth(DiveLog diveLog)
        {
            return FormatDepth(diveLog, diveLog.DiveLogFooter.MaxDiveDepth);
        }

        private static string FormatDepth(DiveLog diveLog, float depth)
        {
            // The log stores depth in the unit system recorded in its header, so the value is
            // converted to the user's LengthUnit before formatting. For example, 18.27 in the
            // target unit prints as "18.3" followed by a space and the unit label.
            var converted = UnitConverter.ConvertDepth(depth, diveLog.DiveLogHeader.DepthUnitSystem, (int)Settings.LengthUnit);
            return converted.ToString("0.0") + " " + SettingDefinitions.FriendlyLengthUnit(Settings.LengthUnit);
        }

        /// <summary>
        /// Every series key the graph asks for gets a dark colour, so nothing prints in the
        /// screen's light-on-dark palette.
        /// </summary>
        private static GraphStyleModel PrintStyleModel()
        {
            var seriesColourMap = new Dictionary<string, OxyColor>();
            var palette = new[] { OxyColors.Black, OxyColors.DarkBlue, OxyColors.DarkRed, OxyColors.DarkGreen, OxyColors.DarkOrange, OxyColors.Purple, OxyColors.Teal, OxyColors.Gray };
            var index = 0;
            // The keys come from the main series colour keys, the series subtype keys, the tank
            // pressure rate keys, and three ascent fill keys. Together these cover every lookup
            // the graph can make.
            var keys = GraphSeriesDictionaries.GraphColourKeys.Values
                .Concat(GraphSeriesSubtypeDictionaries.SeriesSubtypeColourKeys.Values)
                .Concat(GraphSeriesSubtypeDictionaries.TankPressureRateColours.Values)
                .Concat(new[] { "ascent_fill_pos", "ascent_fill_pos_deep", "ascent_fill_neg_deep" });
            // Distinct keeps a key shared by several dictionaries from using up two palette slots.
            // Colours cycle through the eight entries, so the ninth distinct key gets black again.
            foreach (var key in keys.Distinct())
            {
                seriesColourMap[key] = palette[index++ % palette.Length];
            }

            return new GraphStyleModel
            {
                DefaultColours = new List<OxyColor>(palette),
                SeriesColourMap = seriesColourMap,
                TextColour = OxyColors.Black,
                BackgroundOxyColor = OxyColors.White,
                PlotMargins = new OxyThickness(40, 10, 40, 30),
                DefaultFontSize = 8,
                TimeIntervalLength = 60
            };
        }
    }
}
