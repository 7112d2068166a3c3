/*
 * Plots three O2 millivolt sensor traces as separate line series on a fixed 0 to 100 mV axis.
 * AddSeriesToPlotModel fills the three series from the O2mv1, O2mv2 and O2mv3 point lists, but
 * adds them to the plot only when the data reports O2 sensor readings. AddAxisToPlotModel adds the
 * axis without looking at the sample data.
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
	class OxyplotSeriesAxisO2mv : IPlotWithOxyPlot
	{
		public void AddSeriesToPlotModel(GraphSeriesType seriesType, object sampleDataObject, PlotModel plotModel, GraphStyleContainer styleContainer)
		{
			GraphO2MvData o2MvData = (GraphO2MvData)sampleDataObject;
			if (o2MvData == null)
			{
				return;
			}

			LineSeries o2mv1LS = GetLineSeries(seriesType, styleContainer);
			o2mv1LS.Title = "O2 mv 1";
			foreach (Vector2 point in o2MvData.O2mv1Series)
			{
				o2mv1LS.Points.Add(new DataPoint(point.x, point.y));
			}

			LineSeries o2mv2LS = GetLineSeries(seriesType, styleContainer);
			o2mv2LS.Title = "O2 mv 2";
			foreach (Vector2 point in o2MvData.O2mv2Series)
			{
				o2mv2LS.Points.Add(new DataPoint(point.x, point.y));
			}

			LineSeries o2mv3LS = GetLineSeries(seriesType, styleContainer);
			o2mv3LS.Title = "O2 mv 3";
			foreach (Vector2 point in o2MvData.O2mv3Series)
			{
				o2mv3LS.Points.Add(new DataPoint(point.x, point.y));
			}

			// The series are filled before this check, so for a dive without sensor readings all
			// three lists are still walked, but none of the series reaches the plot.
			if (!o2MvData.DiveContainsO2SensorReadings)
			{
				return;
			}

			plotModel.Series.Add(o2mv1LS);
			plotModel.Series.Add(o2mv2LS);
			plotModel.Series.Add(o2mv3LS);
		}

		/// <summary>
		/// Each series takes the standard format for the given type and then a colour 10% of the
		/// way from the O2Mv_low colour toward O2Mv_high, so all three traces share that one
		/// colour.
		/// </summary>
		private LineSeries GetLineSeries(GraphSeriesType seriesType, GraphStyleContainer styeContainer)
		{
			LineSeries result = OxyPlotLineSeriesCreator.CreateLineSeries(seriesType, styeContainer);
			result.Color = global::OxyPlot.OxyColor.Interpolate(styeContainer.SeriesColourMap["O2Mv_low"], styeContainer.SeriesColourMap["O2Mv_high"], 0.1);
			return result;
		}

		public void AddAxisToPlotModel(GraphSeriesType seriesType, object sampleDataObject, PlotModel plotModel, GraphStyleContainer styleContainer)
		{
			var axisState = styleContainer.GraphAxesSettings.GetAxisState(seriesType);
			LinearAxis linearAxis = OxyplotLinearAxisCreator.GetStandardLinearAxis(seriesType, axisState);
			linearAxis.Maximum = 100;
			linearAxis.Minimum = 0;
			linearAxis.Unit = "mV";
			plotModel.Axes.Add(linearAxis);
		}
	}
}
