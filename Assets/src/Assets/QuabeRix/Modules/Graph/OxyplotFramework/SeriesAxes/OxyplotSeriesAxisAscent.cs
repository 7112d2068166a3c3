/*
 * Adds the ascent-rate series and its y axis to a plot model. The series is a
 * LinearColourBarSeries on the shared time x axis, with separate fill colours for positive and
 * negative values. The axis is symmetric around zero, and its unit is built from the length
 * setting and the kind of dive.
 */
using Assets.OxyPlot.Scripts.VectrocityOxyplot.Series;
using Assets.QuabeRix.Modules.Graph.Models;
using GraphSeriesType = Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.GraphSeriesType;
using Assets.QuabeRix.Modules.Graph.Models.SeriesModels;
using OxyPlot;
using OxyPlot.Axes;


namespace Assets.QuabeRix.Modules.Graph.OxyplotFramework.SeriesAxes
{
    public class OxyplotSeriesAxisAscent : IPlotWithOxyPlot
    {
        public void AddSeriesToPlotModel(GraphSeriesType seriesType, object sampleDataObject, PlotModel plotModel, GraphStyleContainer styleContainer)
        {
            // A sample object of any other type throws on this cast; only null reaches the early
            // return.
            var ascentData = (GraphAscentData)sampleDataObject;
            if (ascentData == null)
            {
                return;
            }

            var lineSeries = new Graphs.GraphCore.CustomSeries.LinearColourBarSeries();
            lineSeries.Title = styleContainer.GraphAxesSettings.GetAxisState(seriesType).Title;
            lineSeries.XAxisKey = OxyplotGraphConstants.XAxisKeyTime;
            lineSeries.YAxisKey = GeneralGraphSeriesDictionaries.GraphKeys[seriesType];
            lineSeries.TrackerKey = GeneralGraphSeriesDictionaries.GraphKeys[seriesType];
            // All four fill colour keys are read from SeriesColourMap directly, with no fallback
            // colour like the one the deco series uses.
            lineSeries.FillColor = styleContainer.SeriesColourMap["ascent_fill_pos"];
            lineSeries.FillColorDeep = styleContainer.SeriesColourMap["ascent_fill_pos_deep"];
            lineSeries.NegativeFillColor = styleContainer.SeriesColourMap["ascent_fill_neg"];
            lineSeries.NegativeFillColorDeep = styleContainer.SeriesColourMap["ascent_fill_neg_deep"];
            lineSeries.BarWidth = 100;
            lineSeries.MaximumY = ascentData.MaxAscent;
            lineSeries.IsVisible = GraphPreferences.GetGraphTogglePreference(seriesType);
            lineSeries.Points.AddRange(OxyplotVector2ToDataPointConverter.ConvertVector2ListToDataPointList(ascentData.DepthSamples));

            lineSeries.SetOriginalColoursToCurrent();

            plotModel.Series.Add(lineSeries);
        }

        public void AddAxisToPlotModel(GraphSeriesType seriesType, object sampleDataObject, PlotModel plotModel, GraphStyleContainer styleContainer)
        {
            var ascentData = (GraphAscentData)sampleDataObject;
            if (ascentData == null)
            {
                return;
            }

            var axisSettings = styleContainer.GraphAxesSettings.GetAxisState(seriesType);
            // The axis spans 1.5 times the largest ascent in both directions. A MaxAscent of 10
            // gives a range of -15 to 15, leaving headroom above the series' MaximumY of 10.
            var margin = 1.5f;
            var yAxis = OxyplotLinearAxisCreator.GetStandardLinearAxis(seriesType, axisSettings);
            yAxis.Maximum = ascentData.MaxAscent * margin;
            yAxis.Minimum = ascentData.MaxAscent * -margin;

            // Freedive ascent is shown per second and other dives per minute, appended to the
            // friendly name of the current length unit.
            string timeBase = ascentData.isFreedive ? "/s" : "/min";
            yAxis.Unit = CalraTo.SettingDefinitions.FriendlyLengthUnit(Settings.LengthUnit) + timeBase;
            plotModel.Axes.Add(yAxis);
        }
    }
}
