/*
 * Plots a data set holding several parallel point lists, one line per defined subtype of the
 * series type, and supplies their shared value axis. Each list index is paired with the subtype at
 * the same index, so the subtype list must be at least as long as the list of point lists. All
 * lines from one call share a dash pattern chosen from how many earlier sets of that type are
 * already plotted.
 */
using System.Collections.Generic;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.SeriesDictionaries;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.OxyplotFramework.OxyplotUtils;
using Assets.QuabeRix.Modules.Graphs.GraphCore;
using Assets.QuabeRix.Modules.Graphs.GraphCore.CustomSeries;
using Assets.QuabeRix.Modules.Graphs.GraphCore.DataModels;
using Castle.Core.Internal;
using OxyPlot;
using OxyPlot.Axes;
using FormattedLineSeries = Assets.OxyPlot.Scripts.VectrocityOxyplot.Series.FormattedLineSeries;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.OxyplotFramework.SeriesAxesAssemblers
{
    public class OxyplotMultiSeriesAxis :  IPlotWithOxyPlot
    {
        public void AddSeriesToPlotModel(GraphSeriesType seriesType, object sampleDataObject, PlotModel plotModel,
            GraphStyleContainer styleContainer, string diveNumber)
        {
            // An object of the wrong type makes the explicit cast throw, so this null check only
            // catches a null argument.
            var dataSource = (LineGraphMultiSeriesListData) sampleDataObject;
            if (dataSource == null)
            {
                return;
            }

            List<GraphSeriesSubtype> definedSubtypes =
                GraphSeriesCategoryResolver.GetSeriesSubtypeForSeries(seriesType);
            // Total existing series divided by the subtypes per set gives the number of earlier
            // sets: with 3 subtypes and 6 series already plotted this is 2, so every line added
            // here gets dash index 2. An empty subtype list would divide by zero, and this runs
            // before the empty-points check.
            int numberOfExistingSeriesWithType =
                OxyplotUtils.DiveGraphOxyPlotLineSeriesUtils.GetNumberOfExistingSeriesWithType(
                    seriesType, plotModel, styleContainer) / definedSubtypes.Count;

            if (dataSource.MultiSeriesPoints.IsNullOrEmpty())
            {
                return;
            }

            for (var seriesIndex = 0; seriesIndex < dataSource.MultiSeriesPoints.Count; seriesIndex++)
            {
                var formatString = "0.0";
                if (_formatStringtionary.ContainsKey(seriesType))
                {
                    formatString = _formatStringtionary[seriesType];
                }

                var series = OxyPlotLineSeriesUtils.CreateFormattedLineSeries(formatString);
                // The subtype is taken by position; more point lists than subtypes would index
                // past the end of definedSubtypes.
                OxyplotUtils.DiveGraphOxyPlotLineSeriesUtils.FormatLineSeries(series, styleContainer, seriesType,
                    definedSubtypes[seriesIndex]);

                // NumberFormatString is written here only for listed types; other types keep
                // whatever the create and format calls left.
                if (_formatStringtionary.ContainsKey(seriesType))
                {
                    series.NumberFormatString = _formatStringtionary[seriesType];
                }

                foreach (var samplePoint in dataSource.MultiSeriesPoints[seriesIndex])
                {
                    series.Points.Add(new DataPoint(samplePoint.x, samplePoint.y));
                }

                OxyplotUtils.OxyplotLineSeriesDashUtil.SetSeriesDashes(series, numberOfExistingSeriesWithType);

                series.ToolTip = diveNumber;

                plotModel.Series.Add(series);
            }
        }

        public void AddAxisToPlotModel(GraphSeriesType seriesType, object sampleDataObject, PlotModel plotModel)
        {
            var dataSource = (LineGraphMultiSeriesListData) sampleDataObject;
            if (dataSource == null)
            {
                return;
            }

            Axis existingAxis =
                DiveGraphOxyplotAxisUtils.GetExistingAxisForSeriesType(seriesType, plotModel);

            if (existingAxis != null)
            {
                // MaxValue is a plain float here, and no inversion or axis placement is applied to
                // multi-series axes.
                OxyplotLinearAxisUtil.UpdateAxisRange(existingAxis, dataSource.MaxValue, dataSource.MinValue);
                return;
            }

            var newAxis = DiveGraphOxyplotAxisUtils.CreateStandardLinearAxis(seriesType,
                plotModel.TextColor, dataSource.MaxValue, dataSource.MinValue);
            plotModel.Axes.Add(newAxis);
        }

        /// <summary>
        /// Declared after the methods but, as a field initializer, filled before any method runs;
        /// types not listed use 0.0.
        /// </summary>
        readonly Dictionary<GraphSeriesType, string> _formatStringtionary = new Dictionary<GraphSeriesType, string>()
        {
            { GraphSeriesType.GasSwitches, "0.00" },
            { GraphSeriesType.PressureRate, "0.00" },
        };
    }
}
