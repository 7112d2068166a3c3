/*
 * Draws vertical-speed samples as a coloured bar series and adds a y axis that can hold both
 * positive and negative values. The series takes its four fill colours from fixed keys in the
 * style container and its visibility from the user's toggle preference. Its dash style is chosen
 * by counting series of this type already on the model, so each later dive gets the next style.
 * The axis is built from the sample's maximum and minimum ascent when it is first created; a later
 * dive only updates the existing axis with its own maximum and 0.
 */
using OxyPlot;
using OxyPlot.Axes;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.SeriesDictionaries;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.SeriesModels;
using Assets.QuabeRix.Modules.Graphs.GraphCore.CustomSeries;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.OxyplotFramework.OxyplotUtils;
using Assets.QuabeRix.Modules.Graphs.GraphCore;
using SettingDefinitions = CalraTo.SettingDefinitions;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.OxyplotFramework.SeriesAxesAssemblers
{
    public class OxyplotSeriesAxisAscent : IPlotWithOxyPlot
    {
        public void AddSeriesToPlotModel(GraphSeriesType seriesType, object sampleDataObject, PlotModel plotModel, GraphStyleContainer styleContainer, string diveNumber)
        {
            // A hard cast throws for any type other than GraphAscentData, so the null check only
            // catches a null sample.
            var valuesData = (GraphAscentData)sampleDataObject;
            if (valuesData == null) return;

            var linearColourbarSeries = new LinearColourBarSeries();

            linearColourbarSeries.Title = DiveGraphOxyPlotLineSeriesUtils.GetTitleForSeries(seriesType, GraphSeriesSubtype.None);
            linearColourbarSeries.XAxisKey = OxyplotGraphConstants.XAxisKeyTime;
            linearColourbarSeries.YAxisKey = GraphSeriesDictionaries.GraphKeys[seriesType];
            linearColourbarSeries.TrackerKey = GraphSeriesDictionaries.GraphKeys[seriesType];
            // Positive and negative values each get a normal and a deep fill colour, so four
            // colour keys must be in SeriesColourMap.
            linearColourbarSeries.FillColor = styleContainer.SeriesColourMap["ascent_fill_pos"];
            linearColourbarSeries.FillColorDeep = styleContainer.SeriesColourMap["ascent_fill_pos_deep"];
            linearColourbarSeries.NegativeFillColor = styleContainer.SeriesColourMap["ascent_fill_neg"];
            linearColourbarSeries.NegativeFillColorDeep = styleContainer.SeriesColourMap["ascent_fill_neg_deep"];
            linearColourbarSeries.BarWidth = 100;
            linearColourbarSeries.MaximumY = valuesData.MaxAscent;
            linearColourbarSeries.IsVisible = GraphPreferences.GetGraphTogglePreference(seriesType);
            // The count is read before the new series is added, so the first dive gets style index
            // 0, the second 1, and so on.
            var numberOfExistingSeriesWithType = DiveGraphOxyPlotLineSeriesUtils.GetNumberOfExistingSeriesWithType(seriesType,plotModel,styleContainer);
            OxyplotLineSeriesDashUtil.SetSeriesDashes(linearColourbarSeries, numberOfExistingSeriesWithType);

            linearColourbarSeries.Points.AddRange(OxyplotVector2ToDataPointConverter.ConvertVector2ListToDataPointList(valuesData.AscentSamples));
            // Called only after every fill colour has been assigned, so the stored originals match
            // the configured colours.
            linearColourbarSeries.SetOriginalColoursToCurrent();
            linearColourbarSeries.ToolTip = diveNumber;
            // The series type is stored in Tag, and the dive number in ToolTip.
            linearColourbarSeries.Tag = seriesType;
            plotModel.Series.Add(linearColourbarSeries);
        }

        public void AddAxisToPlotModel(GraphSeriesType seriesType, object sampleDataObject, PlotModel plotModel)
        {
            var valuesData = (GraphAscentData)sampleDataObject;
            if (valuesData == null) return;

            var existingAxis = DiveGraphOxyplotAxisUtils.GetExistingAxisForSeriesType(seriesType, plotModel);
            // For a second dive only the maximum side and 0 are passed, so its minimum ascent does
            // not change the range.
            if (existingAxis != null)
            {
                // A second dive widens the shared scale with its own maximum ascent.
                OxyplotLinearAxisUtil.UpdateAxisRange(existingAxis, (float)valuesData.MaxAscent,0);
                return;
            }

            int multiplier = 1;
            // MinAscent is negated for the lower bound: with MaxAscent 10 and MinAscent 18 the
            // axis runs from -18 to 10.
            float maxValue = (float)valuesData.MaxAscent*multiplier;
            float minValue = -(float)valuesData.MinAscent * multiplier;
            var newAxis = DiveGraphOxyplotAxisUtils.CreateStandardLinearAxis(seriesType, plotModel.TextColor, maxValue, minValue);
            // The full span, 28 in that example, is passed together with 5 to set the step between
            // axis ticks.
            OxyplotLinearAxisUtil.SetAxisStep(newAxis, maxValue - minValue,5);
            
            // The unit is the user's length unit per second for freedives and per minute
            // otherwise.
            var minuteOrSecond = valuesData.isFreedive ? "/s" : "/min";
            newAxis.Unit = SettingDefinitions.FriendlyLengthUnit(Settings.LengthUnit)+ minuteOrSecond;
            plotModel.Axes.Add(newAxis);
        }
    }
}
