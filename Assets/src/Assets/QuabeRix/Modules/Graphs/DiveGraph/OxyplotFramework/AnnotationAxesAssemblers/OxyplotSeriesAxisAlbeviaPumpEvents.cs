/*
 * Turns each event in a GraphEventData object into a line annotation on the plot, coloured with
 * the series type's colour from the style container. It also adds a matching annotation axis keyed
 * by that series type. AddSeriesToPlotModel and AddAxisToPlotModel are separate calls, and neither
 * adds the other's part.
 */
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.SeriesDictionaries;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.SeriesModels;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.OxyplotFramework.OxyplotUtils;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.OxyplotFramework.SeriesAxesAssemblers;
using Assets.QuabeRix.Modules.Graphs.GraphCore;
using Assets.QuabeRix.Modules.Graphs.GraphCore.CustomSeries;
using Castle.Core.Internal;
using OxyPlot;
using OxyPlot.Annotations;
using OxyPlot.Axes;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.OxyplotFramework.AnnotationAxesAssemblers
{
    public class OxyplotSeriesAxisAlbeviaPumpEvents : IPlotWithOxyPlot
    {
        public void AddSeriesToPlotModel(GraphSeriesType seriesType, object sampleDataObject, PlotModel plotModel,  GraphStyleContainer styleContainer, string diveNumber)
        {
            // The explicit cast lets a null object through to the check below, but a non-null
            // object of any other type throws InvalidCastException.
            GraphEventData graphEventData = (GraphEventData) sampleDataObject;
            if (graphEventData == null)
            {
                return;
            }

            foreach (var graphEvent in graphEventData.EventDataObjectList)
            {
                LineAnnotation annotation = OxyplotLineAnnotationCreator.CreateLineAnnotation(graphEvent.TimePoint,
                    graphEventData.LargestTimePoint);
                DiveGraphOxyplotLineAnnotationCreator.SetAnnotationDetails(annotation, seriesType, graphEvent.Message, diveNumber);
                // The colour is found in two steps: series type to colour key, then key to colour.
                // A type with no colour key, or a key missing from the style's map, throws
                // KeyNotFoundException after the annotation was built but before it is added.
                annotation.Color = styleContainer.SeriesColourMap[GraphSeriesDictionaries.GraphColourKeys[seriesType]];
                plotModel.Annotations.Add(annotation);


            }
        }

        /// <summary>
        /// The axis label is the fixed text "Albevia", not a localized string.
        /// </summary>
        public void AddAxisToPlotModel(GraphSeriesType seriesType, object sampleDataObject, PlotModel plotModel)
        {
            LinearAxis axis = DiveGraphOxyplotLineAnnotationCreator.CreateLinearAnnotationAxis(seriesType, "Albevia");
            plotModel.Axes.Add(axis);
        }
    }
}
