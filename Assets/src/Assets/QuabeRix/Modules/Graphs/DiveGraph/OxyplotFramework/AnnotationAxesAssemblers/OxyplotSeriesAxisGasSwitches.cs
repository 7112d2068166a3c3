/*
 * Turns each event in a GraphEventData object into a line annotation coloured with the series
 * type's style colour. It also adds an annotation axis keyed by that series type and labelled with
 * its localized name.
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
    public class OxyplotSeriesAxisGasSwitches : IPlotWithOxyPlot
    {
        public void AddSeriesToPlotModel(GraphSeriesType seriesType, object sampleDataObject, PlotModel plotModel, GraphStyleContainer styleContainer, string diveNumber)
        {
            // A null object passes the cast and returns below, while a non-null object of another
            // type throws InvalidCastException.
            GraphEventData graphEventData = (GraphEventData) sampleDataObject;
            if (graphEventData == null)
            {
                return;
            }

            foreach (var graphEvent in graphEventData.EventDataObjectList)
            {
                LineAnnotation annotation = OxyplotLineAnnotationCreator.CreateLineAnnotation(graphEvent.TimePoint, graphEventData.LargestTimePoint);
                DiveGraphOxyplotLineAnnotationCreator.SetAnnotationDetails(annotation, seriesType, graphEvent.Message, diveNumber);
                // A series type with no colour key, or a colour key absent from the style's map,
                // throws KeyNotFoundException here, after the annotation was built but before it
                // is added.
                annotation.Color = styleContainer.SeriesColourMap[GraphSeriesDictionaries.GraphColourKeys[seriesType]];
                plotModel.Annotations.Add(annotation);

            }
        }

        public void AddAxisToPlotModel(GraphSeriesType seriesType, object sampleDataObject, PlotModel plotModel)
        {
            LinearAxis axis = DiveGraphOxyplotLineAnnotationCreator.CreateLinearAnnotationAxis(seriesType, GraphSeriesLocalizations.GetTranslationForSeries(seriesType));
            plotModel.Axes.Add(axis);
        }
    }
}
