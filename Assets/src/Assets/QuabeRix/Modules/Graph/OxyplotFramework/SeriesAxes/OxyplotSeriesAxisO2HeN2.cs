/*
 * Builds oxygen, helium and nitrogen partial pressure lines from one multi-gas sample object, plus
 * the axis they all plot against. Both methods cast the same object and return without touching
 * the plot model when it is null, so a null sample gives neither lines nor axis. Each line is
 * built the same way: a formatted series from the shared creator, then a fixed title, a colour
 * looked up by that title, two-decimal labels and the sample points in their given order.
 */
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
	/// <summary>
	/// Plots three partial pressure lines on one shared axis in ATA.
	/// </summary>
	public class OxyplotSeriesAxisO2HeN2 : IPlotWithOxyPlot
	{
		/// <summary>
		/// Each key is both a series title and a colour map key, so the style container must hold a
		/// colour under all three.
		/// </summary>
		const string O2Key = "ppO2";
		const string HeKey = "ppHe";
		const string N2Key = "ppN2";

		public void AddSeriesToPlotModel(GraphSeriesType seriesType, object sampleDataObject, PlotModel plotModel, GraphStyleContainer styleContainer)
		{
			GraphMultiGasData multiGasData = (GraphMultiGasData)sampleDataObject;
			// Only a null argument returns here; an object of another type throws at the cast
			// above.
			if (multiGasData == null)
			{
				return;
			}

			//o2
			FormattedLineSeries o2Series = OxyPlotLineSeriesCreator.CreateFormattedLineSeries(seriesType, styleContainer);
			o2Series.Title = O2Key;
			o2Series.Color = styleContainer.SeriesColourMap[O2Key];
			// Two decimals, so a value of 1.234 is shown as 1.23.
			o2Series.NumberFormatString = "0.00";
			foreach (Vector2 point in multiGasData.O2SeriesPoints)
			{
				o2Series.Points.Add(new DataPoint(point.x, point.y));
			}
			// Series are added oxygen, helium, nitrogen, which is their order in the plot model.
			plotModel.Series.Add(o2Series);
			
			//ppHe
			FormattedLineSeries heSeries = OxyPlotLineSeriesCreator.CreateFormattedLineSeries(seriesType, styleContainer);
			heSeries.Title = HeKey;
			heSeries.Color = styleContainer.SeriesColourMap[HeKey];
			heSeries.NumberFormatString = "0.00";
			foreach (Vector2 point in multiGasData.HeSeriesPoints)
			{
				heSeries.Points.Add(new DataPoint(point.x, point.y));
			}
			plotModel.Series.Add(heSeries);

			//ppN2
			FormattedLineSeries n2Series = OxyPlotLineSeriesCreator.CreateFormattedLineSeries(seriesType, styleContainer);
			n2Series.Title = N2Key;
			n2Series.Color = styleContainer.SeriesColourMap[N2Key];
			n2Series.NumberFormatString = "0.00";
			foreach (Vector2 point in multiGasData.N2SeriesPoints)
			{
				n2Series.Points.Add(new DataPoint(point.x, point.y));
			}
			plotModel.Series.Add(n2Series);
		}

		public void AddAxisToPlotModel(GraphSeriesType seriesType, object sampleDataObject, PlotModel plotModel, GraphStyleContainer styleContainer)
		{
			GraphMultiGasData multiGasData = (GraphMultiGasData)sampleDataObject;
			if (multiGasData == null)
			{
				return;
			}
			var axisState = styleContainer.GraphAxesSettings.GetAxisState(seriesType);
			LinearAxis linearAxis = OxyplotLinearAxisCreator.GetStandardLinearAxis(seriesType, axisState);
			// MaxGas sets the top of the shared axis, so it must cover the largest of the three
			// gases or that line is cut off.
			linearAxis.Maximum = multiGasData.MaxGas;
			// The floor is fixed at zero whatever the lowest pressure is.
			linearAxis.Minimum = 0;
			linearAxis.Unit = "ATA";
			plotModel.Axes.Add(linearAxis);
		}
	}
}
