/*
 * Plots one generic line series and its value axis on an OxyPlot model from sampled points.
 * AddSeriesToPlotModel styles a formatted line, picks a number format by type, dashes the line
 * according to how many series of that type are already plotted and tags it with the dive number.
 * AddAxisToPlotModel reuses an existing axis for the type by updating its range, or creates a new
 * one, with the depth axis inverted and placed on the left.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.OxyplotFramework.OxyplotUtils;
using Assets.QuabeRix.Modules.Graphs.GraphCore;
using Assets.QuabeRix.Modules.Graphs.GraphCore.CustomSeries;
using Assets.QuabeRix.Modules.Graphs.GraphCore.DataModels;
using OxyPlot;
using OxyPlot.Axes;
using FormattedLineSeries = Assets.OxyPlot.Scripts.VectrocityOxyplot.Series.FormattedLineSeries;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.OxyplotFramework.SeriesAxesAssemblers
{
    public class OxyplotGenericSeriesAxis : IPlotWithOxyPlot
    {
        /// <summary>
        /// Number formats for displayed values; any type not listed uses 0.0, so 1.234 shows as
        /// 1.23 for CO2, 1 for Cns and 1.2 otherwise.
        /// </summary>
        readonly Dictionary<GraphSeriesType, string> _formatStringtionary = new Dictionary<GraphSeriesType, string>()
        {
            { GraphSeriesType.CO2, "0.00" },
            { GraphSeriesType.Cns, "0" },
        };

        readonly GraphSeriesType[] _invertedSeries =
        {
            GraphSeriesType.Depth,
        };

        public void AddSeriesToPlotModel(GraphSeriesType seriesType, object sampleDataObject, PlotModel plotModel, GraphStyleContainer styleContainer, string diveNumber)
        {
            // The explicit cast throws for an object of the wrong type, so the null check only
            // catches a null argument.
            var dataSource = (LineGraphGenericSeriesData )sampleDataObject;
            if (dataSource == null)
            {
                return;
            }

            var formatString = "0.0";
            if (_formatStringtionary.ContainsKey(seriesType))
            {
                formatString = _formatStringtionary[seriesType];
            }

            var series = OxyPlotLineSeriesUtils.CreateFormattedLineSeries(formatString);
            OxyplotUtils.DiveGraphOxyPlotLineSeriesUtils.FormatLineSeries(
                series, styleContainer, seriesType, GraphSeriesSubtype.None);

            // Assigned after FormatLineSeries so that this format is the last value written.
            series.NumberFormatString = formatString;

            foreach (var samplePoint in dataSource.SamplePoints)
            {
                series.Points.Add(new DataPoint(samplePoint.x, samplePoint.y));
            }

            // Counted before this series is added to plotModel, so the new series is not included.
            int numberOfExistingSeriesWithType = OxyplotUtils.DiveGraphOxyPlotLineSeriesUtils.GetNumberOfExistingSeriesWithType
            (seriesType, plotModel, styleContainer);
            OxyplotUtils.OxyplotLineSeriesDashUtil.SetSeriesDashes(series, numberOfExistingSeriesWithType);

            series.ToolTip = diveNumber;

            plotModel.Series.Add(series);
        }

        public void AddAxisToPlotModel(GraphSeriesType seriesType, object sampleDataObject, PlotModel plotModel)
        {
            var dataSource = (LineGraphGenericSeriesData )sampleDataObject;
            if (dataSource == null)
            {
                return;
            }

            Axis existingAxis =
                DiveGraphOxyplotAxisUtils.GetExistingAxisForSeriesType(seriesType, plotModel);

            if (existingAxis != null)
            {
                // Only the y component of the MaxValue vector is used as the upper bound;
                // inversion and depth placement are applied only when an axis is first created.
                OxyplotLinearAxisUtil.UpdateAxisRange(existingAxis, dataSource.MaxValue.y, dataSource.MinValue);
                return;
            }

            var newAxis = DiveGraphOxyplotAxisUtils.CreateStandardLinearAxis(seriesType,
                plotModel.TextColor, dataSource.MaxValue.y, dataSource.MinValue);

            // Swapping StartPosition and EndPosition reverses the axis so the smallest value sits
            // at the top and depth grows downward.
            if (_invertedSeries.Contains(seriesType))
            {
                newAxis.StartPosition = 1;
                newAxis.EndPosition = 0;
            }

            if (seriesType == GraphSeriesType.Depth)
            {
                SetAxisAsDepthSeries(newAxis);
            }

            plotModel.Axes.Add(newAxis);
        }

        void SetAxisAsDepthSeries(LinearAxis axis)
        {
            axis.Position = AxisPosition.Left;
            axis.IsAxisVisible = true;
        }
    }
}
