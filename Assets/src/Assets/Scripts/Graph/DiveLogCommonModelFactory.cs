/*
 * Builds an OxyPlot dive graph by running a fixed set of series builders and axis assemblers over
 * a context's records. Both AssembleSamples and AssembleSamplesFiltered call the builders in the
 * same order: Init, then AssembleSeries, then one pass over every record, then CompleteAxes.
 * AssembleAxes or AssembleAxesFiltered must run afterwards, because they read the last sample time
 * stored during that pass. The builder instances are static and shared between SeriesMap and
 * AxesAssemblers, so state set while processing samples is visible during axis assembly. That
 * state also carries over from one plot to the next.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.DiveLog.DataModel;
using Assets.Scripts.Graph.AxesSeries;
using Assets.QuabeRix.Modules.GraphRender;
using OxyPlot;
using OxyPlot.Annotations;
using OxyPlot.Series;
using DiveLogSeriesAxesEnum = Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.GraphSeriesType;

namespace Assets.Scripts.Graph
{
    public class DiveLogCommonModelFactory
    {
        /// <summary>
        /// There are sixteen builders keyed by name. Callers such as the mobile factory look
        /// entries up by these keys, so renaming a key breaks those lookups.
        /// </summary>
        public static readonly Dictionary<string, IDiveLogPlotSeriesBuilder > SeriesMap = 
            new Dictionary<string, IDiveLogPlotSeriesBuilder> 
        {
            { "Deco", new DiveLogPlotSeriesDeco() },
            { "Depth", new DiveLogPlotSeriesDepth() },
            { "Temp", new DiveLogPlotSeriesTemperature() },
            { "Battery", new DiveLogPlotSeriesBattery() },
            { "Pressure", new DiveLogPlotSeriesPressure() },
            { "SAC", new DiveLogPlotSeriesSac() },
            { "Gas", new DiveLogPlotSeriesO2HeN2() },
            { "O2", new DiveLogPlotSeriesO2Mv() },
            { "GasMixesAxis", new DiveLogPlotSeriesGasMixes() },
            { "CNS", new DiveLogPlotSeriesCns() },
            { "GF99", new DiveLogPlotSeriesGf99() },
            { "ModeMessage", new DiveLogPlotSeriesModeMessage() },
            { "Ascent", new DiveLogPlotSeriesAscent() },
            { "XCCR", new DiveLogPlotSeriesXCCR() },
            { "GasDensity", new DiveLogPlotSeriesGasDensity() },
            { "CO2", new DiveLogPlotSeriesCO2() }
        };

        /// <summary>
        /// Holds the time axis plus fourteen of the SeriesMap instances; Deco and ModeMessage are
        /// not included. Because the same objects are reused, an axis sees the data its series
        /// collected.
        /// </summary>
        public static readonly List<IDiveLogPlotAxesAssembler> AxesAssemblers =
            new List<IDiveLogPlotAxesAssembler>
        {
            new DiveLogPlotAxesTime(),
            SeriesMap["Depth"] as DiveLogPlotSeriesDepth,
            SeriesMap["Battery"] as DiveLogPlotSeriesBattery,
            SeriesMap["Temp"] as DiveLogPlotSeriesTemperature,
            SeriesMap["Pressure"] as DiveLogPlotSeriesPressure,
            SeriesMap["SAC"] as DiveLogPlotSeriesSac,
            SeriesMap["Gas"] as DiveLogPlotSeriesO2HeN2,
            SeriesMap["O2"] as DiveLogPlotSeriesO2Mv,
            SeriesMap["GasMixesAxis"] as DiveLogPlotSeriesGasMixes,
            SeriesMap["CNS"] as DiveLogPlotSeriesCns,
            SeriesMap["GF99"] as DiveLogPlotSeriesGf99,
            SeriesMap["Ascent"] as DiveLogPlotSeriesAscent,
            SeriesMap["XCCR"] as DiveLogPlotSeriesXCCR,
            SeriesMap["GasDensity"] as DiveLogPlotSeriesGasDensity,
            SeriesMap["CO2"] as DiveLogPlotSeriesCO2
        };
        /// <summary>
        /// Set to the TimeSinceStartInSeconds of the last non-raw record processed. It is the
        /// largest time only when the records are in time order, and it stays 0 when there are no
        /// samples.
        /// </summary>
        private static float _maxIntervalInSeconds;

        public static PlotModel AssembleSamplesFiltered(DiveLogContextModel context)
        {
            var seriesList = GetVisibleDiveLogSeriesBuilders(context.VisibleAxesSeries);

            InitBuilders(context, seriesList);
            AssembleSeries(context, seriesList);
            ProcessSamples(context, seriesList);
            CompleteAxes(context, seriesList);

            return context.PlotModel;
        }

        /// <summary>
        /// A builder is kept if it is required. Otherwise, when the flags are null the builder's
        /// own IsVisible decides; when flags are given, its SeriesAxesType bit decides.
        /// </summary>
        public static IDiveLogPlotSeriesBuilder[] GetVisibleDiveLogSeriesBuilders(BitFlags<DiveLogSeriesAxesEnum> visibleAxesSeries)
        {
            return SeriesMap.Values.Where(item => item.IsRequired || 
                                                  (visibleAxesSeries == null ? 
                                                      item.IsVisible : 
                                                      visibleAxesSeries.IsOn(item.SeriesAxesType))).ToArray();
        }

        public static PlotModel AssembleSamples(DiveLogContextModel context)
        {
            var seriesList = SeriesMap.Values.ToArray();

            InitBuilders(context, seriesList);
            AssembleSeries(context, seriesList);
            ProcessSamples(context, seriesList);
            CompleteAxes(context, seriesList);

            return context.PlotModel;
        }

        private static void InitBuilders(DiveLogContextModel context, IDiveLogPlotSeriesBuilder[] seriesList)
        {
            foreach (var item in seriesList)
            {
                item.Init(context);
            }
        }

        private static void AssembleSeries(DiveLogContextModel context, IDiveLogPlotSeriesBuilder[] seriesList)
        {
            foreach (var item in seriesList)
            {
                item.AssembleSeries(context);
                // Flags from the context override the builder's visibility. A null flag set leaves
                // the builder's current value unchanged.
                item.IsVisible = context.VisibleAxesSeries?.IsOn(item.SeriesAxesType) ?? item.IsVisible;
            }
        }

        private static void CompleteAxes(DiveLogContextModel context, IDiveLogPlotSeriesBuilder[] seriesList)
        {
            foreach (var item in seriesList)
            {
                item.CompleteAxes(context);
            }
        }

        private static void ProcessSamples(DiveLogContextModel context, IDiveLogPlotSeriesBuilder[] seriesList)
        {
            // Cleared here along with the shared tag annotations, so values from an earlier dive
            // never leak into this one.
            _maxIntervalInSeconds = 0f;

            DiveLogCommonFactoryProcessRawByteTagEventInfo.Reset();

            var sampleInterval = context.DiveLog.DiveLogHeader.SampleRateMs / 1000.0f;
            var i = 0;

            var rawByteSeries = seriesList.OfType<IDiveLogRawByteSeriesBuilder>().ToArray();

            //process all diveLogEvents; actual samples as well as rawByte events
            for (var index = 0; index < context.DiveLogRecords.Count; index++)
            {
                var @record = context.DiveLogRecords[index];

                // Raw-byte records go first to the tag event handler, then to the builders that
                // accept raw bytes. Every other record is treated as a sample and goes to every
                // builder in the list.
                if (record.RawBytes != null)
                {
                    DiveLogCommonFactoryProcessRawByteTagEventInfo.RawByteProcess(context, record);
                }

                var interval = record.TimeSinceStartInSeconds;

                if (record.RawBytes != null)
                {
                    //process RawBytes
                    ProcessRawByteSeries(ref context, record, interval, rawByteSeries);
                }
                else
                {
                    //process a sample
                    ProcessSampleSeries(ref context, record, interval, seriesList);
                    i++;
                    // Raw-byte records never update this value, so the axis range follows the
                    // samples only.
                    _maxIntervalInSeconds = interval;
                }
            }
        }

        private static void ProcessSampleSeries (ref DiveLogContextModel context, DiveLogRecord record, float interval, IDiveLogPlotSeriesBuilder[] seriesList)
        {
            for (var i = 0; i < seriesList.Length; i++)
            {
                seriesList[i].AddSample(context, record, interval);
            }
        }

        private static void ProcessRawByteSeries(ref DiveLogContextModel context, DiveLogRecord record, float interval, IEnumerable<IDiveLogRawByteSeriesBuilder> seriesList)
        {
            foreach (var item in seriesList)
            {
                item.AddRawBytes(context, record, interval);
            }
        }

        public static PlotModel AssembleAxesFiltered(DiveLogContextModel context)
        {
            // Uses the same visibility rule as GetVisibleDiveLogSeriesBuilders, applied to the
            // axis assemblers.
            var axesAssemblers = AxesAssemblers
                .Where(item => item.IsRequired ||
                    (context.VisibleAxesSeries == null ? 
                        item.IsVisible : 
                        context.VisibleAxesSeries.IsOn(item.SeriesAxesType))).ToList();

            foreach (var item in axesAssemblers)
            {
                item.AssembleAxis(context, _maxIntervalInSeconds);
            }
            return context.PlotModel;
        }

        /// <summary>
        /// Builds every axis whatever its visibility, using the range stored by the last sample
        /// pass.
        /// </summary>
        public static void AssembleAxes(ref DiveLogContextModel context)
        {
            foreach (var item in AxesAssemblers)
            {
                item.AssembleAxis(context, _maxIntervalInSeconds);
            }
        }
    }
}
