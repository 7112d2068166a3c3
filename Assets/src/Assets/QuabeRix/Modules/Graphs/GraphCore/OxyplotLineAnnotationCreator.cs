/*
 * Builds the vertical event lines and hidden axes used to mark events against time.
 * CreateLineAnnotation makes a light grey vertical line at a time offset on the shared time axis,
 * drawn above the series. SetAnnotationDetails then fills in the text, Y axis key, tag and
 * tooltip, either directly or, through the extension overload, from a series type's graph key.
 * CreateLinearAnnotationAxis makes an invisible right-side axis with zoom disabled.
 */
using OxyPlot;
using OxyPlot.Annotations;
using OxyPlot.Axes;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.SeriesDictionaries;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels;

namespace Assets.QuabeRix.Modules.Graphs.GraphCore
{
    internal static class OxyplotLineAnnotationCreator
    {
        public static LineAnnotation CreateLineAnnotation(double timeOffset, double largestSamplePoint)
        {
            return new LineAnnotation()
            {
                LineStyle = LineStyle.Automatic,
                Type = LineAnnotationType.Vertical,
                Layer = AnnotationLayer.AboveSeries,
                StrokeThickness = 2,
                X = timeOffset,
                XAxisKey = OxyplotGraphConstants.XAxisKeyTime,
                Color = OxyColors.LightGray,
                TextColor = OxyColors.LightGray,
                TextOrientation = AnnotationTextOrientation.Vertical
            };
        }

        /// <summary>
        /// The argument order is message, Y axis key, tag, tooltip, and the series-type overload
        /// passes its values in that order.
        /// </summary>
        public static void SetAnnotationDetails(LineAnnotation annotation, string message, string yAxisKey, object tag, string toolTip)
        {
            annotation.Text = message;
            annotation.YAxisKey = yAxisKey;
            annotation.Tag = tag;
            annotation.ToolTip = toolTip;
        }

        /// <summary>
        /// The series type's graph key is the Y axis key and the tag; the dive number is the
        /// tooltip.
        /// </summary>
        public static void SetAnnotationDetails(this LineAnnotation annotation, GraphSeriesType seriesType, string message, string diveNumber)
        {
            SetAnnotationDetails(annotation, message, GraphSeriesDictionaries.GraphKeys[seriesType], seriesType, diveNumber);
        }

        /// <summary>
        /// Setting both Minimum and Maximum to 0 fixes the range, and with the axis hidden it
        /// supplies a key without showing any scale.
        /// </summary>
        public static LinearAxis CreateLinearAnnotationAxis(string key, string label)
        {
            return new LinearAxis()
            {
                Position = AxisPosition.Right,
                Title = label,
                Key = key,
                Maximum = 0,
                Minimum = 0,
                StartPosition = 0,
                EndPosition = 1,
                IsAxisVisible = false,
                IsZoomEnabled = false,
            };
        }
    }
}
