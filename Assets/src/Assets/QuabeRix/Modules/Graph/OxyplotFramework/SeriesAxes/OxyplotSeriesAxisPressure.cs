/*
 * Draws tank pressure as AiLineSeries, one per tank, on a zero-based axis labelled in the user's
 * tank unit. For the XCCR series type only the first two tanks are plotted, with XCCR titles and
 * colour keys; every other type plots four tanks. AssembleTankSeries copies each tank's sample
 * points, closes its open valid-point set and converts the sets to DataPoint lists for the series.
 * The axis maximum comes from the data's MaxPressure.
 */
using System.Collections.Generic;
using Assets.OxyPlot.Scripts.VectrocityOxyplot.Series;
using Assets.Scripts.Graph;
using Assets.QuabeRix.Modules.Graph.Controllers;
using Assets.QuabeRix.Modules.Graph.Models;
using GraphSeriesType = Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.GraphSeriesType;
using Assets.QuabeRix.Modules.Graph.Models.SeriesModels;
using OxyPlot;
using OxyPlot.Axes;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Graph.OxyplotFramework.SeriesAxes
{
	public class OxyplotSeriesAxisPressure : IPlotWithOxyPlot
	{
		/// <summary>
		/// These lookup tables are indexed by tank index. The four-entry tables serve tanks 0 to 3,
		/// and the two-entry XCCR tables serve only tanks 0 and 1, which matches the early return
		/// for XCCR below.
		/// </summary>
		private static readonly string[] tankTitles = { "tank_pressure_1", "tank_pressure_2", "tank_pressure_3", "tank_pressure_4" };
		private static readonly string[] tankColours = { "t0_pressure", "t1_pressure", "t0_xccr_pressure", "t1_xccr_pressure" };
		private static readonly string[] xccrTankTitles = { "HpDilPressure", "HpO2Pressure" };
		private static readonly string[] xccrTankColours = { "t0_xccr_pressure", "t1_xccr_pressure" };

		public void AddSeriesToPlotModel(GraphSeriesType seriesType, object sampleDataObject, PlotModel plotModel, GraphStyleContainer styleContainer)
		{
			GraphPressureData tankPressureData = (GraphPressureData)sampleDataObject;
			if (tankPressureData == null)
			{
				return;
			}

			AiLineSeries tankOneLs = AssembleTankSeries(tankPressureData.Tank0Info, seriesType, styleContainer, 0);
			plotModel.Series.Add(tankOneLs);

			AiLineSeries tankTwoLs = AssembleTankSeries(tankPressureData.Tank1Info, seriesType, styleContainer, 1);
			plotModel.Series.Add(tankTwoLs);

			// XCCR stops after two tanks, because indices 2 and 3 would fall outside the two-entry
			// XCCR tables in AssembleTankSeries.
			if (seriesType == GraphSeriesType.XCCR)
			{
				return;
			}

			AiLineSeries tankThreeLs = AssembleTankSeries(tankPressureData.Tank2Info, seriesType, styleContainer, 2);
			plotModel.Series.Add(tankThreeLs);

			AiLineSeries tankFourLs = AssembleTankSeries(tankPressureData.Tank3Info, seriesType, styleContainer, 3);
			plotModel.Series.Add(tankFourLs);
		}

		static private AiLineSeries AssembleTankSeries(GraphValidPointsData tankInfo, GraphSeriesType seriesType, GraphStyleContainer styleContainer, int tankIndex)
		{
			AiLineSeries result = new AiLineSeries();
			OxyPlotLineSeriesCreator.FormatLineSeries(result, seriesType, styleContainer);
			// Example: tankIndex 1 with XCCR gives the title HpO2Pressure and the colour key
			// t1_xccr_pressure. For any other type, tankIndex 1 gives tank_pressure_2 and
			// t1_pressure.
			if (seriesType == GraphSeriesType.XCCR)
			{
				result.Title = xccrTankTitles[tankIndex];
				result.Color = styleContainer.SeriesColourMap[xccrTankColours[tankIndex]];
			}
			else
			{
				result.Title = tankTitles[tankIndex];
				result.Color = styleContainer.SeriesColourMap[tankColours[tankIndex]];
			}
			foreach (Vector2 point in tankInfo.SamplePoints)
			{
				result.Points.Add(new DataPoint(point.x, point.y));
			}
			// A non-empty CurrentSet is appended to the tank data's own ValidDataPointSets. This
			// changes the passed object, so each call with the same object appends the set again.
			if (tankInfo.CurrentSet.Count > 0)
			{
				tankInfo.ValidDataPointSets.Add(tankInfo.CurrentSet);
			}

			List<List<DataPoint>> convertedValidPointSets = OxyplotVector2ToDataPointConverter.ConvertListOfVector2ListsToListOfDataPointLists(tankInfo.ValidDataPointSets);
			result.AiMessagePoints = tankInfo.AiMessagePoints;
			result.ValidDataPointSets = convertedValidPointSets;
			return result;
		}

		private static FormattedLineSeries AssembleGasTimeRemaining(GraphSeriesType seriesType, GraphStyleContainer styleContainer)
		{
			var result = OxyPlotLineSeriesCreator.CreateFormattedLineSeries(seriesType, styleContainer);
			result.Title = "Gas Time Remaining";
			result.Color = global::OxyPlot.OxyColors.Maroon;
			return result;
		}

		public void AddAxisToPlotModel(GraphSeriesType seriesType, object sampleDataObject, PlotModel plotModel, GraphStyleContainer styleContainer)
		{
			GraphPressureData tankPressureData = (GraphPressureData)sampleDataObject;
			if (tankPressureData == null)
			{
				return;
			}
			var axisState = styleContainer.GraphAxesSettings.GetAxisState(seriesType);
			LinearAxis linearAxis = OxyplotLinearAxisCreator.GetStandardLinearAxis(seriesType,axisState);
			linearAxis.Maximum = tankPressureData.MaxPressure;
			linearAxis.Minimum = 0;
			// The unit text comes from the tank unit setting, so the label reflects that setting
			// at the moment the axis is built.
			linearAxis.Unit = CalraTo.SettingDefinitions.FriendlyTankUnit(Settings.TankUnit);
			plotModel.Axes.Add(linearAxis);
		}
	}
}
