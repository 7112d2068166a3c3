/*
 * Turns generic sample data into one OxyPlot line series and a matching value axis for gas
 * density. Both methods cast the untyped sample object to GraphGenericSampleData and do nothing
 * when it is null. The series holds the sample points as (x, y) data points, and the axis runs
 * from zero to the data's MaxValue in g/l.
 */
using Assets.Scripts.Graph;
using Assets.QuabeRix.Modules.Graph.Controllers;
using Assets.QuabeRix.Modules.Graph.Models;
using GraphSeriesType = Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.GraphSeriesType;
using Assets.QuabeRix.Modules.Graph.Models.SeriesModels;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Graph.OxyplotFramework.SeriesAxes
{
	public class OxyplotSeriesAxisGasDensity : IPlotWithOxyPlot
	{
		public void AddSeriesToPlotModel(GraphSeriesType seriesType, object sampleDataObject, PlotModel plotModel, GraphStyleContainer styleContainer)
		{
			// An explicit cast passes null through, so the check below catches missing data; an
			// object of any other type throws InvalidCastException here instead.
			GraphGenericSampleData gasDensityData = (GraphGenericSampleData)sampleDataObject;
			if (gasDensityData == null)
			{
				return;
			}
			LineSeries lineSeries = OxyPlotLineSeriesCreator.CreateLineSeries(seriesType, styleContainer);
			foreach (Vector2 point in gasDensityData.SamplePoints)
			{
				lineSeries.Points.Add(new DataPoint(point.x, point.y));
			}
			plotModel.Series.Add(lineSeries);
		}

		public void AddAxisToPlotModel(GraphSeriesType seriesType, object sampleDataObject, PlotModel plotModel, GraphStyleContainer styleContainer)
		{
			GraphGenericSampleData gasDensityData = (GraphGenericSampleData)sampleDataObject;
			if (gasDensityData == null)
			{
				return;
			}
			var axisState = styleContainer.GraphAxesSettings.GetAxisState(seriesType);
			LinearAxis linearAxis = OxyplotLinearAxisCreator.GetStandardLinearAxis(seriesType, axisState);
			linearAxis.Maximum = gasDensityData.MaxValue;
			linearAxis.Minimum = 0;
			linearAxis.Unit = "g/l";
			plotModel.Axes.Add(linearAxis);
		}
	}
}
