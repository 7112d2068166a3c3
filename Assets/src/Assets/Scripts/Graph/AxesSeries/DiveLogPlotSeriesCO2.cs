/*
 * Plots CO2 in mbar as a line on its own axis, hidden by default, and fed by two interleaved
 * record streams. AddRawBytes picks CO2 readings out of raw event bytes and converts each one
 * using the depth from the latest depth sample. AddSample stores that depth and plots the most
 * recent reading at the sample's time, so the line holds each reading flat until a newer one
 * arrives. AssembleSeries must run before AddSample. AssembleAxis reads the peak reading, so the
 * axis fits the data only after every record has been fed.
 */
using Assets.OxyPlot.Scripts.VectrocityOxyplot.Series;
using static Assets.Scripts.Utility.GasUtil;
using DiveLogSeriesAxesEnum = Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.GraphSeriesType;
using Assets.Scripts.Utility;
using OxyPlot.Axes;

namespace Assets.Scripts.Graph.AxesSeries
{
    public class DiveLogPlotSeriesCO2 : IDiveLogPlotSeriesBuilder, IAxesSeriesType,
        IDiveLogPlotAxesAssembler, IDiveLogRawByteSeriesBuilder
    {
        public struct CO2Data
        {
            public float CO2;
            public float LastCO2;
            public float MaxCO2;
            public float LastKnownDepth;
            public FormattedLineSeries Series;
        }

        /// <summary>
        /// A struct held in a field, so the members below update it in place.
        /// </summary>
        private CO2Data _data;

        public void Init(DiveLogContextModel context)
        {
            // Until the first reading arrives, plotted points sit at 0.
            _data.LastCO2 = 0; //Default to CO2 of 0 until we receive a sample
            _data.MaxCO2 = 0;
        }

        public void AssembleSeries(DiveLogContextModel context)
        {
            _data.Series = new FormattedLineSeries
            {
                Title = "CO2",
                Color = context.SeriesColourMap["co2"],
                XAxisKey = Constants.XAxisKeyTime,
                YAxisKey = "CO2",
                StrokeThickness = context.DefaultLineThickness,
                LineJoin = context.LineJoin,
                NumberFormatString = "0.00",
                IsVisible = false
            };
            context.PlotModel.Series.Add(_data.Series);
        }

        public void AddRawBytes(DiveLogContextModel context, DiveLogRecord record, float interval)
        {
            // Records that are not CO2 readings leave every stored value unchanged.
            if (!Co2Event29.IsCo2Reading(record.RawBytes)) return;
            // Uses the depth from the previous AddSample; before any sample, that depth is 0.
            _data.CO2 = GetCo2Mbar(context, record, _data.LastKnownDepth);
            _data.MaxCO2 = (_data.CO2 > _data.MaxCO2) ? _data.CO2 : _data.MaxCO2;
            _data.LastCO2 = _data.CO2;
        }

        public void AddSample(DiveLogContextModel context, DiveLogRecord record, float interval)
        {
            _data.LastKnownDepth = record.Depth;
            // Holds the last reading, so several samples in a row can repeat the same value.
            _data.Series.Points.Add(new global::OxyPlot.DataPoint(interval, _data.LastCO2)); 
        }

        private float GetCo2Mbar(
            DiveLogContextModel context,
            DiveLogRecord record,
            float sampleDepthMeters)
        {
            var co2PartsPerMillion = Co2Event29.ParseCo2ReadingPpMx10(record.RawBytes);

            // The parsed reading, the dive log and the depth are handed together to GasUtil for
            // the mbar conversion.
            return GasUtil.GetCo2Mbar(context.DiveLog, co2PartsPerMillion, sampleDepthMeters);
        }

        /// <summary>
        /// Intentionally empty, because AddSample writes points straight into the series.
        /// </summary>
        public void CompleteAxes(DiveLogContextModel context)
        {
        }

        public void AssembleAxis(DiveLogContextModel context, float maxSecondInterval)
        {
            var axis = context.GraphAxesSettings.GetAxisState(DiveLogSeriesAxesEnum.CO2);

            var axisPo2 = new LinearAxis
            {
                Position = axis.AxisPosition,
                Title = axis.IsTitleVisible ? axis.Title : "",
                Key = "CO2",
                Maximum = _data.MaxCO2,
                Minimum = 0,
                StartPosition = 0,
                EndPosition = 1,
                Unit = "mbar",
                AxislineColor = axis.AxislineColour,
                TicklineColor = axis.TicklineColour,
                TitleColor = axis.TitleColour,
                TextColor = axis.TextColour,
                IsAxisVisible = axis.IsAxisVisible
            };

            context.PlotModel.Axes.Add(axisPo2);
        }

        public bool IsVisible
        {
            get => _data.Series.IsVisible;
            set => _data.Series.IsVisible = value;
        }

        public bool IsUsed => true;
        public DiveLogSeriesAxesEnum SeriesAxesType => DiveLogSeriesAxesEnum.CO2;
        public bool IsRequired => true;
    }
}
