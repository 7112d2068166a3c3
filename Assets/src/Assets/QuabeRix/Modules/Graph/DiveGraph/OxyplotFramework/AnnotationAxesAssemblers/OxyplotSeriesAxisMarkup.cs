/*
 * Draws a log's events onto an OxyPlot model as vertical line annotations, one per entry in the
 * event list, and adds a linear axis for the same series type. AddSeriesToPlotModel builds each
 * line at the event's time point, hands it to the dive-graph helper with the series type, message
 * and dive number, and then colours it from the style container using the series type's colour
 * key. AddAxisToPlotModel adds one axis titled with a localized label.
 */
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.SeriesModels;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.OxyplotFramework.OxyplotUtils;
using I2.Loc;
using OxyPlot;
using OxyPlot.Annotations;
using OxyPlot.Axes;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.OxyplotFramework.SeriesAxesAssemblers;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.SeriesDictionaries;
using Assets.QuabeRix.Modules.Graphs.GraphCore;

namespace Assets.QuabeRix.Modules.Graph.DiveGraph.OxyplotFramework.AnnotationAxesAssemblers
{
    public class OxyplotSeriesAxisMarkup : IPlotWithOxyPlot
    {
        public void AddSeriesToPlotModel(GraphSeriesType seriesType, object sampleDataObject, PlotModel plotModel, GraphStyleContainer styleContainer, string diveNumber)
        {
            // A direct cast throws on any object that is not a GraphEventData, while a null sample
            // casts to null and is caught on the next line.
            GraphEventData logData = (GraphEventData)sampleDataObject;

            if (logData == null) { return; }

            foreach (var eventNode in logData.EventDataObjectList)
            {
                LineAnnotation annotation = OxyplotLineAnnotationCreator.CreateLineAnnotation(eventNode.TimePoint, logData.LargestTimePoint);
                DiveGraphOxyplotLineAnnotationCreator.SetAnnotationDetails(
                    annotation,
                    seriesType,
                    eventNode.Message,
                    diveNumber           );
                // The colour is set after the detail helper runs, so it replaces the light grey
                // that CreateLineAnnotation gives every new line.
                annotation.Color = styleContainer.SeriesColourMap[
                        GraphSeriesDictionaries.GraphColourKeys[seriesType]
                    ];
                plotModel.Annotations.Add(annotation);
            }
        }

        public void AddAxisToPlotModel(GraphSeriesType seriesType, object sampleDataObject, PlotModel plotModel)
        {
            LinearAxis annotationAxis = DiveGraphOxyplotLineAnnotationCreator.CreateLinearAnnotationAxis(seriesType, ScriptLocalization.dive_details.barge);
            plotModel.Axes.Add(annotationAxis);
        }
    }
}
