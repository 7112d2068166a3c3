/*
 * Draws each event as a vertical line annotation at its time point, labelled with its message and
 * coloured by its tag type. The labels are positioned on a hidden y axis registered under
 * EventAnnotationAxis, which AddAxisToPlotModel adds. Both methods depend on that shared key
 * matching.
 */
using Assets.QuabeRix.Modules.Graph.Models;
using GraphSeriesType = Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.GraphSeriesType;
using Assets.QuabeRix.Modules.Graph.Models.SeriesModels;
using OxyPlot;
using OxyPlot.Annotations;
using OxyPlot.Axes;


namespace Assets.QuabeRix.Modules.Graph.OxyplotFramework.SeriesAxes
{
    public class OxyplotSeriesAxisEvents : IPlotWithOxyPlot
    {
        public const string EventAnnotationAxis = "EventAnnotationAxis";

        public void AddSeriesToPlotModel(GraphSeriesType seriesType, object sampleDataObject, PlotModel plotModel, GraphStyleContainer styleContainer)
        {
            var eventData = (GraphEventData)sampleDataObject;
            if (eventData == null)
            {
                return;
            }

            // Label heights step down by 10 per event and wrap once they fall below 40. This gives
            // six levels, 90, 80, 70, 60, 50 and 40, then 90 again, so neighbouring labels are
            // staggered vertically.
            double yOffset = 90;
            foreach (var eventDataObject in eventData.EventDataObjectList)
            {
                var newAnnotation = OxyplotLineAnnotationCreator.CreateLineAnnotation(eventDataObject.TimePoint, yOffset);
                newAnnotation.YAxisKey = EventAnnotationAxis;
                newAnnotation.Text = eventDataObject.Message;
                newAnnotation.Color = Graphs.DiveGraph.GraphAssembly.OxyplotFramework.AnnotationAxesAssemblers.OxyplotTagEventColours.TagTypeToColour(eventDataObject.TagInfoEvent.TagType);
                plotModel.Annotations.Add(newAnnotation);
                yOffset -= 10;
                if (yOffset < 40)
                {
                    yOffset = 90;
                }
            }
        }

        public void AddAxisToPlotModel(GraphSeriesType seriesType, object sampleDataObject, PlotModel plotModel, GraphStyleContainer styleContainer)
        {
            // The axis is hidden, carries no series and has both Minimum and Maximum set to 0. The
            // annotations refer to it only through its key.
            var messageAxis = new LinearAxis
            {
                Position = AxisPosition.Right,
                Title = "event",
                Key = EventAnnotationAxis,
                Maximum = 0,
                Minimum = 0,
                StartPosition = 0,
                EndPosition = 1,
                IsAxisVisible = false,
            };

            plotModel.Axes.Add(messageAxis);
        }
    }
}
