/*
 * Turns lists of graphable dive data into an OxyPlot plot model, hands it to the render interface,
 * and tracks which series types the overlay menus should offer. Initialize must run first, because
 * it wires the overlay menu callbacks, builds the style container and subscribes to the static
 * preference and settings events. DisplayGraphableData stores the data and validity map, builds a
 * fresh plot model, adds milestone annotations and sends the model for rendering. Both events
 * replay that path with the stored data. A display-type change updates the style container and
 * calls back to the owner, which supplies new data through DisplayGraphableData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.QuabeRix.Modules.Graphs.GraphCore;
using Assets.QuabeRix.Modules.Graphs.GraphCore.Style;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels;
using Assets.QuabeRix.Modules.Graph.DiveGraph;
using Assets.QuabeRix.Modules.Graph.DiveGraph.GraphModels;
using Assets.QuabeRix.Modules.Graph.DiveGraph.OxyplotFramework;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.Interaction.GraphInfoPanel.Models;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.Menus;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphRender;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.OxyplotFramework;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.OxyplotFramework.AnnotationAxesAssemblers;
using Castle.Core.Internal;
using OxyPlot;
using OxyPlot.Annotations;
using OxyPlot.Axes;
using TMPro;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph
{
    internal class DiveGraphDisplayController : MonoBehaviour
    {
        [Header("Panels")]
        [SerializeField] private DiveGraphOverlayMenus _menuOverlayMenus;
        [SerializeField] private OxyplotRenderInterface _oxyplotRenderInterface;
        [SerializeField] private GameObject _noGraphAvailableObject;

        [Header("Style Related")]
        [SerializeField] private GraphStyleModelSO _graphStyleModelSO;

        private GraphStyleContainer _styleContainer;
        private PlotModel _plotModel;
        /// <summary>
        /// Last list passed to DisplayGraphableData, kept so a preference or settings change can
        /// rebuild the plot from the same data; null until the first call.
        /// </summary>
        private List<GraphableDataContainer> _currentlyGraphedData;
        private Dictionary<GraphSeriesType, bool> _validSeriesMap;
        private GraphDisplayType _displayType;
        /// <summary>
        /// Supplied by Initialize and invoked after a display-type change, so the owner can
        /// re-slice its data and call DisplayGraphableData again.
        /// </summary>
        private Action<GraphDisplayType> _refreshGraphAction;
        private GraphAnnotationToggleController _annotationToggleController = new GraphAnnotationToggleController();

        public void Initialize(Action<GraphDisplayType> refreshGraphAction)
        {
            _menuOverlayMenus.Init(ToggleGraphSeriesTypeVisible, UpdateGraphDisplayType);
            ToggleGraphVisible(false);
            InitStyle();
            _oxyplotRenderInterface.Init(_graphStyleModelSO.GraphStyleModel);

            // Both static events lead to the same redraw. OnDestroy removes these handlers so the
            // static events stop calling into a destroyed component.
            GraphPreferences.GraphPreferencesChanged += GraphPreferencesChanged;
            Settings.SettingsChanged += GraphPreferencesChanged;
            _refreshGraphAction = refreshGraphAction;
        }

        private void OnDestroy()
        {
            GraphPreferences.GraphPreferencesChanged -= GraphPreferencesChanged;
            Settings.SettingsChanged -= GraphPreferencesChanged;
        }

        private void InitStyle()
        {
            var styleDataInitializer = new GraphStyleDataInitializer();
            styleDataInitializer.InitStyleData();
            _styleContainer = styleDataInitializer.CreateGraphyStyleContainerFromSOs(_graphStyleModelSO);
        }

        public void UpdateGraphDisplayType(GraphDisplayType displayType)
        {
            _displayType = displayType;
            _menuOverlayMenus.UpdateOverlayTogglesWithValidityData(_displayType, _validSeriesMap);

            // Until InitStyle has run there is no style container, so only the stored type and the
            // overlay toggles change and no refresh is requested.
            if (_styleContainer == null)
            {
                return;
            }

            _styleContainer.GraphDisplayType = _displayType;

            // Every display type except Sequential asks the style to draw the lines of several
            // dives so they can be told apart.
            _styleContainer.DistinguishMultigraphLines = _displayType != GraphDisplayType.Sequential;

            _refreshGraphAction?.Invoke(_displayType);
        }
        
        private void GraphPreferencesChanged()
        {
            DisplayGraphableData(_currentlyGraphedData, _validSeriesMap);
        }

        public void DisplayGraphableData(List<GraphableDataContainer> graphableDataList,
            Dictionary<GraphSeriesType, bool> validSeriesMap)
        {
            // The no-graph object is shown first, so a null or empty list leaves it showing. It is
            // hidden again only once a plot with axes or annotations reaches the renderer.
            ToggleGraphVisible(false);

            _currentlyGraphedData = graphableDataList;
            _validSeriesMap = validSeriesMap;
            _menuOverlayMenus.UpdateOverlayTogglesWithValidityData(_displayType, _validSeriesMap);

            if (_currentlyGraphedData.IsNullOrEmpty())
            {
                return;
            }

            SetPlotModelWithData();
            SendPlotModelForRendering();
        }

        private void SetPlotModelWithData()
        {
            // A new plot model is built on every display, so handlers and annotations from the
            // previous model are not carried over.
            _plotModel = OxyPlotPlotModelFabricator.InitializeNewPlotModel(_graphStyleModelSO.GraphStyleModel);
            // The lambda reads the _plotModel field when the event fires, which is this model
            // until the next rebuild replaces it.
            _plotModel.MouseMove +=
                (sender, args) => OxyplotSeriesHoverHighlightController.OnMouseMove(sender, args, _plotModel);

            OxypPlotPlotModelDataHandler.SetPlotModelWithGraphableData(_currentlyGraphedData, _plotModel, _styleContainer,
                _graphStyleModelSO.GraphStyleModel);

            // If the data handler produced neither axes nor annotations, there is nothing to plot.
            // Milestones are skipped, and SendPlotModelForRendering makes the same check and
            // leaves the no-graph object showing.
            if (_plotModel.Axes.Count == 0 && _plotModel.Annotations.Count == 0)
            {
                return;
            }

            var assembledAnnotationData = Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.GraphDataAssembly.AnnotationSampleAssemblers.GraphMilestoneAssembler.AssembleMilestoneData(_currentlyGraphedData, _styleContainer);
            OxyplotMilestoneAxisUtil.AddMilestoneDataToPlotModel(_plotModel, assembledAnnotationData);
            // Default annotation visibility is applied after the milestone annotations are added,
            // so those are included.
            _annotationToggleController.SetDefaultAnnotations(_plotModel);
        }

        private void SendPlotModelForRendering()
        {
            if (_plotModel.Axes.Count == 0 && _plotModel.Annotations.Count == 0)
            {
                return;
            }

            _oxyplotRenderInterface.SetPlotModel(_plotModel);
            ToggleGraphVisible(true);
        }
        
        /// <summary>
        /// Only the no-graph object is switched, and inversely: true hides it and false shows it.
        /// The plot view itself is not touched here.
        /// </summary>
        public void ToggleGraphVisible(bool isVisible)
        {
            if (_noGraphAvailableObject != null)
            {
                _noGraphAvailableObject?.SetActive(!isVisible);
            }
        }

        private void ToggleGraphSeriesTypeVisible(GraphSeriesType seriesType, bool toggleIsVisible)
        {
            // The preference is stored before the plot check, so a toggle made while nothing is
            // plotted still applies to the next rebuild.
            GraphPreferences.UpdateGraphTogglePreference(seriesType, toggleIsVisible);

            if (_plotModel == null || _plotModel.Series.Count == 0)
            {
                return;
            }

            // The plot model is passed by reference, so the annotation controller may replace the
            // field itself.
            _annotationToggleController.ToggleAnnotationType(ref _plotModel, seriesType, toggleIsVisible);

            OxypPlotPlotModelDataHandler.SetSeriesVisible(_plotModel, seriesType, toggleIsVisible);
            _oxyplotRenderInterface.InvalidatePlot(true);
        }

        /// <summary>
        /// Returns the stored list and map themselves, not copies. Either may be null before the
        /// first display.
        /// </summary>
        public (List<GraphableDataContainer> CurrentlyGraphedData, Dictionary<GraphSeriesType, bool>
            SeriesMap) GetCurrentlyGraphedData()
        {
            return (_currentlyGraphedData, _validSeriesMap);
        }
    }
}
