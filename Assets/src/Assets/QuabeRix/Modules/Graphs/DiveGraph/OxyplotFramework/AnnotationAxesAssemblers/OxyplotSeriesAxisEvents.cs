/*
 * Turns each event in a GraphEventData object into a line annotation on the plot, and adds an
 * annotation axis keyed by the series type and labelled with its localized name. Events that carry
 * tag information are coloured by their tag type. All other events keep whatever colour the
 * annotation had after creation and detail setup.
 */
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.OxyplotFramework.AnnotationAxesAssemblers;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.SeriesModels;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.OxyplotFramework.OxyplotUtils;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.OxyplotFramework.SeriesAxesAssemblers;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.SeriesDictionaries;
using Assets.QuabeRix.Modules.Graphs.GraphCore;
using OxyPlot;
using OxyPlot.Annotations;
using OxyPlot.Axes;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.OxyplotFramework.AnnotationAxesAssemblers
{
    public class OxyplotSeriesAxisEvents : IPlotWithOxyPlot
    {
        public void AddSeriesToPlotModel(GraphSeriesType seriesType, object sampleDataObject, PlotModel plotModel,  GraphStyleContainer styleContainer, string diveNumber)
        {
            // A null object passes the cast and returns below, while a non-null object of another
            // type throws InvalidCastException.
            GraphEventData graphEventData =  (GraphEventData) sampleDataObject;
            if (graphEventData == null)
            {
                return;
            }

            foreach (var graphEvent in graphEventData.EventDataObjectList)
            {
                LineAnnotation annotation = OxyplotLineAnnotationCreator.CreateLineAnnotation(graphEvent.TimePoint, graphEventData.LargestTimePoint);
                DiveGraphOxyplotLineAnnotationCreator.SetAnnotationDetails(annotation, seriesType, graphEvent.Message, diveNumber);
                // Only tagged events get a colour here, so untagged events do not use the style
                // container's series colours at all.
                if (graphEvent.TagInfoEvent != null)
                {
                    annotation.Color = OxyplotTagEventColours.TagTypeToColour(graphEvent.TagInfoEvent.TagType);
                }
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
