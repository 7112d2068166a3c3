/*
 * Displays dive graph data. Awake prepares shared style data and a style container.
 * DisplayGraphWithData builds a fresh OxyPlot plot model from the samples and hands it to the plot
 * view. ToggleGraphSeriesType shows or hides series on the current model by tracker key.
 * ToggleGraphVisible keeps the no-graph object in the opposite state to the graph and enables plot
 * input only while the graph is visible.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Graph.Style;
using Assets.Scripts.VectrocityOxyplot.PlotView;
using Assets.QuabeRix.Modules.Graph.Models;
using GraphSeriesType = Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.GraphSeriesType;
using Assets.QuabeRix.Modules.Graph.OxyplotFramework;
using Assets.QuabeRix.Modules.GraphRender;
using Assets.QuabeRix.Modules.GraphRender.GraphScriptSO;
using OxyPlot.Series;
using GraphStyleModel = Assets.QuabeRix.Modules.Graphs.GraphCore.Style.GraphStyleModel;

namespace Assets.QuabeRix.Modules.Graph.Views
{
	public class GraphView : MonoBehaviour, IWantToGraphThisData
	{
		[SerializeField] private VectrocityPlotView _vectrocityPlotView;
		[SerializeField] private GameObject _noGraphAvailableObject;
		[SerializeField] private GraphStyleModelSO _graphStyleModelSO;
		[SerializeField] private GraphAxesSettingsSO _graphAxesSettingsSO;
		
		private GraphStyleContainer _styleContainer;
		private global::OxyPlot.PlotModel _plotModel;
		
		private void Awake()
		{
			GraphGridLineStyleData.Initialize();
			GraphSeriesColours.Initialize("SeriesKeyColours");
			// Passing false activates the no-graph object, so it shows until data is displayed.
			ToggleNoGraphAvailableObject(false);
			CreateScriptableObjectContainer();
		}

		private void CreateScriptableObjectContainer()
		{
			_styleContainer = new GraphStyleContainer();
			_styleContainer.GraphAxesSettings = _graphAxesSettingsSO;
			// The scriptable object is converted to a style model here, and only its series colour
			// map is kept.
			GraphStyleModel styleModel = _graphStyleModelSO;
			_styleContainer.SeriesColourMap = styleModel.SeriesColourMap;
		}

		public void DisplayGraphWithData(Dictionary<GraphSeriesType, object> graphSamples)
		{
			// The graph is hidden while a new model is built and assigned, then shown again with
			// input enabled.
			ToggleGraphVisible(false);
			_plotModel = OxyPlotPlotModelFactory.InitializeNewPlotModel(_graphStyleModelSO.GraphStyleModel);
			OxyPlotPlotModelFactory.SetPlotModelData(graphSamples, _plotModel, _styleContainer);
			_vectrocityPlotView.SetModel(_plotModel);
			ToggleGraphVisible(true);
		}

		public void ToggleGraphVisible(bool isVisible)
		{
			gameObject.SetActive(isVisible);
			ToggleNoGraphAvailableObject(isVisible);
			_vectrocityPlotView.EnableInput(isVisible);
		}

		private void ToggleNoGraphAvailableObject(bool isVisible)
		{
			if (_noGraphAvailableObject != null)
			{
				_noGraphAvailableObject?.SetActive(!isVisible);
			}
		}

		public void ToggleGraphSeriesType(GraphSeriesType type, bool toggleIsActive)
		{
			// Does nothing until a model with series exists, and types with no tracker key are
			// ignored. Every series sharing the key is changed, and the plot is invalidated once
			// per match.
			if (_plotModel == null || _plotModel.Series.Count == 0)
			{
				return;
			}
			if (!GeneralGraphSeriesDictionaries.GraphKeys.TryGetValue(type, out var trackerKey))
			{
				return;
			}
			foreach (var series in _plotModel.Series)
			{
				if (series.TrackerKey == trackerKey)
				{
					series.IsVisible = toggleIsActive;
					_vectrocityPlotView.InvalidatePlot();
				}
			}
		}
	}
}
