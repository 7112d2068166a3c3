/*
 * Marks gas switches on a plot as labelled line annotations rather than as a data series.
 * AddSeriesToPlotModel adds one annotation per switch, labelled with its gas mix and bound to a
 * hidden axis keyed GasSwitchAnnotationAxis. AddAxisToPlotModel adds that axis without looking at
 * the sample data. Both calls must reach the same plot model, because the annotations find their
 * axis by that key.
 */
using Assets.Scripts.Graph;
using Assets.QuabeRix.Modules.Graph.Controllers;
using Assets.QuabeRix.Modules.Graph.Models;
using GraphSeriesType = Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.GraphSeriesType;
using Assets.QuabeRix.Modules.Graph.Models.SeriesModels;
using OxyPlot;
using OxyPlot.Annotations;
using OxyPlot.Axes;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Graph.OxyplotFramework.SeriesAxes
{
	public class OxyplotSeriesAxisGasMixes : IPlotWithOxyPlot
	{
		public const string GasSwitchAnnotationAxis = "GasSwitchAnnotationAxis";

		public void AddSeriesToPlotModel(GraphSeriesType seriesType, object sampleDataObject, PlotModel plotModel, GraphStyleContainer styleContainer)
		{
			GraphGasMixData gasMixData = (GraphGasMixData)sampleDataObject;
			if (gasMixData == null)
			{
				return;
			}

			// The second argument for each annotation drops by 10 and wraps back when it would
			// fall below 40, giving the repeating cycle 90, 80, 70, 60, 50, 40, 90.
			double startPos = 90;
			foreach (var gasAnnotation in gasMixData.GasSwitchTooltipGraphNodeDo)
			{
				LineAnnotation la = OxyplotLineAnnotationCreator.CreateLineAnnotation(gasAnnotation.targetIndex, startPos);
				la.YAxisKey = GasSwitchAnnotationAxis;
				la.Text = gasAnnotation.gasMix;
				la.Color = styleContainer.SeriesColourMap[GeneralGraphSeriesDictionaries.GraphColourKeys[seriesType]];
				plotModel.Annotations.Add(la);
				startPos -= 10;
				if (startPos < 40)
				{
					startPos = 90;
				}
			}
		}

		public void AddAxisToPlotModel(GraphSeriesType seriesType, object sampleDataObject, PlotModel plotModel, GraphStyleContainer styleContainer)
		{
			plotModel.Axes.Add(new LinearAxis
			{
				Position = AxisPosition.Right,
				Title = "gas_switch",
				Key = OxyplotSeriesAxisGasMixes.GasSwitchAnnotationAxis,
				Maximum = 0,
				Minimum = 0,
				StartPosition = 0,
				EndPosition = 1,
				IsAxisVisible = false
			});
		}
	}
}
