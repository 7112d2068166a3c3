/*
 * Builds the shared time X axis from the largest time interval in the sample data. The time axis
 * contributes no series, so AddSeriesToPlotModel is empty. Position, title and colours come from
 * the Time axis state in the style container, grid lines come from the grid style setting, and the
 * axis is registered under the key XAxisKeyTime.
 */
using Assets.Scripts.Graph;
using Assets.Scripts.Graph.Style;
using Assets.QuabeRix.Modules.Graph.Controllers;
using Assets.QuabeRix.Modules.Graph.Models;
using GraphSeriesType = Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.GraphSeriesType;
using Assets.QuabeRix.Modules.Graph.Models.SeriesModels;
using OxyPlot;
using OxyPlot.Axes;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Graph.OxyplotFramework.SeriesAxes
{
	public class OxyplotSeriesAxisTime : IPlotWithOxyPlot
	{
		public void AddSeriesToPlotModel(GraphSeriesType seriesType, object sampleDataObject, PlotModel plotModel, GraphStyleContainer styleContainer)
		{
		}

		public void AddAxisToPlotModel(GraphSeriesType seriesType, object sampleDataObject, PlotModel plotModel, GraphStyleContainer styleContainer)
		{
			if (sampleDataObject == null)
			{
				return;
			}

			GraphGenericSampleData tempData = (GraphGenericSampleData)sampleDataObject;
			if (tempData == null)
			{
				return;
			}

			var timeAxisState = styleContainer.GraphAxesSettings.GetAxisState(GraphSeriesType.Time);
			var gridStyle = GraphGridLineStyleData.Get(Settings.GraphGridStyleState);

			float timeMax = tempData.LargestTimeInterval;

			// MinimumRange is set to 1 below, so a span of 1 or less cannot satisfy it. In that
			// case nothing is added, and the plot gets no time axis from this call.
			if (timeMax <= 1)
			{
				Debug.Log(
					"maxIntervalInSeconds is too low in OxyplotSeriesAxisTime and will throw an oxyplot range error. See comments for instructions.");
				return;
			}

			var standardTimeAxis = new SWTimeAxis();

			standardTimeAxis.Position = timeAxisState.AxisPosition;
			// An empty title hides only the title text; whether the axis itself shows is governed
			// by IsAxisVisible.
			standardTimeAxis.Title = timeAxisState.IsTitleVisible ? timeAxisState.Title : "";
			standardTimeAxis.Key = OxyplotGraphConstants.XAxisKeyTime;

			// Example: a LargestTimeInterval of 600 gives a view of 0 to 600. Zoom is limited to
			// widths between 1 and 600, and the absolute bounds keep panning within 0 to 600.
			standardTimeAxis.Minimum = 0;
			standardTimeAxis.Maximum = timeMax;
			standardTimeAxis.MinimumRange = 1;
			standardTimeAxis.MaximumRange = timeMax;

			standardTimeAxis.AbsoluteMinimum = 0;
			standardTimeAxis.AbsoluteMaximum = timeMax;

			standardTimeAxis.StartPosition = 0;
			standardTimeAxis.EndPosition = 1;

			standardTimeAxis.AxislineStyle = LineStyle.Automatic;
			standardTimeAxis.AxislineColor = timeAxisState.AxislineColour;
			standardTimeAxis.TicklineColor = timeAxisState.TicklineColour;
			standardTimeAxis.TitleColor = timeAxisState.TitleColour;
			standardTimeAxis.TextColor = timeAxisState.TextColour;

			standardTimeAxis.MajorGridlineStyle = gridStyle.MajorGridLineStyle;
			standardTimeAxis.MinorGridlineStyle = gridStyle.MinorGridLineStyle;
			standardTimeAxis.MajorGridlineThickness = gridStyle.MajorGridLineThickness;
			standardTimeAxis.MinorGridlineThickness = gridStyle.MinorGridLineThickness;
			standardTimeAxis.MajorGridlineColor = gridStyle.Colour.MajorGridLineColour;
			standardTimeAxis.MinorGridlineColor = gridStyle.Colour.MinorGridLineColour;

			standardTimeAxis.AxislineThickness = OxyplotGraphConstants.DEFAULT_AXIS_THICKNESS;
			standardTimeAxis.IsAxisVisible = timeAxisState.IsAxisVisible;
			plotModel.Axes.Add(standardTimeAxis);
		}
	}
}
