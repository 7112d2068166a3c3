/*
 * Collects each record's CNS percentage as a point against time and tracks the highest value seen,
 * which AssembleAxis then uses to size the CNS axis. Init resets the running values, and
 * AssembleSeries creates the series that AddSample writes into. AssembleAxis has to come after the
 * last sample so that the maximum is final. IsVisible and IsUsed read the series, so they need
 * AssembleSeries to have run first.
 */
using Assets.OxyPlot.Scripts.VectrocityOxyplot.Series;
using DiveLogSeriesAxesEnum = Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.GraphSeriesType;
using OxyPlot.Axes;
using UnityEngine;

namespace Assets.Scripts.Graph.AxesSeries
{
    /// <summary>
    /// Plots the CNS percentage for each sample. The series starts hidden.
    /// </summary>
    public class DiveLogPlotSeriesCns : IDiveLogPlotSeriesBuilder, IAxesSeriesType, IDiveLogPlotAxesAssembler
    {
        public struct CNSData
        {
            public float CNS;
            /// <summary>
            /// Init starts this at 0 and only AddSample raises it, so readings below 0 never change
            /// it.
            /// </summary>
            public float MaxCNS;
            public FormattedLineSeries CnsSeries;
        }

        private CNSData _data;
        
        public void Init(DiveLogContextModel context)
        {
            _data.CNS = 0;
            _data.MaxCNS = 0;
        }

        public void AssembleSeries(DiveLogContextModel context)
        {
            // "CNS" is used both as YAxisKey here and as Key in AssembleAxis; the two must match
            // for the line to use this axis. The "0" format shows whole percentages.
            _data.CnsSeries = new FormattedLineSeries()
            {
                Title = context.GraphAxesSettings.GetAxisState(DiveLogSeriesAxesEnum.Cns).Title,
                Color = context.SeriesColourMap["cns"],
                XAxisKey = Constants.XAxisKeyTime,
                YAxisKey = "CNS",
                StrokeThickness = context.DefaultLineThickness,
                LineJoin = context.LineJoin,
                NumberFormatString = "0",
                IsVisible = false
            };
            context.PlotModel.Series.Add(_data.CnsSeries);
        }

        public void AddSample(DiveLogContextModel context, DiveLogRecord record, float interval)
        {
            _data.CnsSeries.Points.Add(new global::OxyPlot.DataPoint(interval, record.CentralNervousSystemPercentage)); 
            // Example: samples of 12, 40 and 35 leave MaxCNS at 40, and a later equal value of 40
            // changes nothing.
            if (record.CentralNervousSystemPercentage > _data.MaxCNS)
            {
                _data.MaxCNS = record.CentralNervousSystemPercentage;
            }
        }

        public void CompleteAxes(DiveLogContextModel context)
        {
        }

        /// <summary>
        /// The top is at least 100. Example: a max of 40 gives 0..100, and a max of 130 gives
        /// 0..130.
        /// </summary>
        public void AssembleAxis(DiveLogContextModel context, float maxIntervalInSeconds)
        {
            // SeriesAxesType is Cns, so this reads the same entry that AssembleSeries used for the
            // title.
            var axis = context.GraphAxesSettings.GetAxisState(SeriesAxesType);

            var cnsAxis = new LinearAxis
            {
                Position = axis.AxisPosition,
                Title = axis.IsTitleVisible ? axis.Title : "",
                Key = "CNS",
                Maximum = Mathf.Max(_data.MaxCNS, 100),
                Minimum = 0,
                StartPosition = 0,
                EndPosition = 1,
                Unit = "%",
                TitleColor = axis.TitleColour,
                TextColor = axis.TextColour,
                AxislineColor = axis.AxislineColour,
                TicklineColor = axis.TicklineColour,
                IsAxisVisible = axis.IsAxisVisible
            };
            // The series reaches this axis through the matching "CNS" key.
            context.PlotModel.Axes.Add(cnsAxis);
        }

        /// <summary>
        /// Both accessors go through CnsSeries, so using this before AssembleSeries meets a null
        /// series.
        /// </summary>
        public bool IsVisible
        {
            get => _data.CnsSeries.IsVisible;
            set => _data.CnsSeries.IsVisible = value;
        }

        /// <summary>
        /// True once any sample has been added.
        /// </summary>
        public bool IsUsed => _data.CnsSeries.Points.Count > 0;
        public DiveLogSeriesAxesEnum SeriesAxesType => DiveLogSeriesAxesEnum.Cns;
        public bool IsRequired => false;
    }
}
