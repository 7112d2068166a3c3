/*
 * Turns a generic sample object into one temperature line and a linear axis sized from that
 * object's minimum and maximum. Both methods cast the same object and return early on null, so a
 * null sample adds neither line nor axis. An object of another type throws at the cast.
 */
using Assets.OxyPlot.Scripts.VectrocityOxyplot.Series;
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
	/// <summary>
	/// Plots temperature with an axis that may go below zero.
	/// </summary>
	class OxyplotSeriesAxisTemp : IPlotWithOxyPlot
	{

		public void AddSeriesToPlotModel(GraphSeriesType seriesType, object sampleDataObject, PlotModel plotModel, GraphStyleContainer styleContainer)
		{

			GraphGenericSampleData temperatureData = (GraphGenericSampleData)sampleDataObject;
			if (temperatureData == null)
			{
				return;
			}
			LineSeries ls = OxyPlotLineSeriesCreator.CreateLineSeries(seriesType, styleContainer);
			foreach (Vector2 point in temperatureData.SamplePoints)
			{
				ls.Points.Add(new DataPoint(point.x, point.y));
			}
			plotModel.Series.Add(ls);
		}

		public void AddAxisToPlotModel(GraphSeriesType seriesType, object sampleDataObject, PlotModel plotModel, GraphStyleContainer styleContainer)
		{

			GraphGenericSampleData tempData = (GraphGenericSampleData)sampleDataObject;
			if (tempData == null)
			{
				return;
			}
			var axisState = styleContainer.GraphAxesSettings.GetAxisState(seriesType);
			LinearAxis tempAxis = OxyplotLinearAxisCreator.GetStandardLinearAxis(seriesType, axisState);
			// The top is the data maximum with no headroom, so the highest reading sits on the
			// axis edge.
			tempAxis.Maximum = tempData.MaxValue;
			// A negative minimum gets 20% headroom: -5 becomes -6. A minimum of zero or above is
			// kept as it is.
			tempAxis.Minimum = tempData.MinValue >= 0 ? tempData.MinValue : tempData.MinValue*1.2f;
			// The unit text is read from the temperature setting once, when the axis is built, so
			// a later change of that setting shows only after the axis is built again.
			tempAxis.Unit = CalraTo.SettingDefinitions.FriendlyTemperatureUnit(Settings.TemperatureUnit);
			plotModel.Axes.Add(tempAxis);
		}
	}
}
