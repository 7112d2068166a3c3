/*
 * Plots a single SAC curve as an AiLineSeries carrying its valid-point sets and AI message points,
 * plus a zero-based axis that runs up to the data's MaxValue. Both methods cast the sample object
 * to GraphValidPointsData and return early when it is null.
 */
using System.Collections.Generic;
using Assets.OxyPlot.Scripts.VectrocityOxyplot.Series;
using Assets.QuabeRix.Modules.Graph.Controllers;
using Assets.QuabeRix.Modules.Graph.Models;
using GraphSeriesType = Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.GraphSeriesType;
using Assets.QuabeRix.Modules.Graph.Models.SeriesModels;
using OxyPlot;
using OxyPlot.Axes;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Graph.OxyplotFramework.SeriesAxes
{
	public class OxyplotSeriesAxisSac : IPlotWithOxyPlot
	{
		public void AddSeriesToPlotModel(GraphSeriesType seriesType, object sampleDataObject, PlotModel plotModel, GraphStyleContainer styleContainer)
		{
			GraphValidPointsData sacData = (GraphValidPointsData)sampleDataObject;
			if (sacData == null)
			{
				return;
			}
			AiLineSeries lineSeries = new AiLineSeries();
			OxyPlotLineSeriesCreator.FormatLineSeries(lineSeries, seriesType, styleContainer);
			foreach (Vector2 point in sacData.SamplePoints)
			{
				lineSeries.Points.Add(new DataPoint(point.x, point.y));
			}
			// The open CurrentSet is closed by appending it to the data object's
			// ValidDataPointSets before conversion. This changes the passed data, so a repeat call
			// on the same object appends the set again.
			if (sacData.CurrentSet.Count > 0)
			{
				sacData.ValidDataPointSets.Add(sacData.CurrentSet);
			}
			List<List<DataPoint>> convertedValidPointSets = OxyplotVector2ToDataPointConverter.ConvertListOfVector2ListsToListOfDataPointLists(sacData.ValidDataPointSets);
			lineSeries.AiMessagePoints = sacData.AiMessagePoints;
			lineSeries.ValidDataPointSets = convertedValidPointSets;
			plotModel.Series.Add(lineSeries);
		}

		public void AddAxisToPlotModel(GraphSeriesType seriesType, object sampleDataObject, PlotModel plotModel, GraphStyleContainer styleContainer)
		{
			GraphValidPointsData sacData = (GraphValidPointsData)sampleDataObject;
			if (sacData == null)
			{
				return;
			}

			var axisState = styleContainer.GraphAxesSettings.GetAxisState(seriesType);
			LinearAxis sacAxis = OxyplotLinearAxisCreator.GetStandardLinearAxis(seriesType, axisState);
			sacAxis.Maximum = sacData.MaxValue;
			sacAxis.Minimum = 0;
			// The unit reads as the friendly tank-unit text followed by /min, so it follows the
			// tank unit setting.
			sacAxis.Unit = $"{CalraTo.SettingDefinitions.FriendlyTankUnit(Settings.TankUnit)}/min";
			plotModel.Axes.Add(sacAxis);
		}
	}
}
