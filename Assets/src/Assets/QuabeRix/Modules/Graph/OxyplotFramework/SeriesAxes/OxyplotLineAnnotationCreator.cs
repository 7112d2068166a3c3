/*
 * Creates a vertical line annotation on the time axis at the given x. Its left- and top-aligned
 * label sits two x units to the right of the line, at the given y.
 */
using OxyPlot;
using OxyPlot.Annotations;

namespace Assets.QuabeRix.Modules.Graph.OxyplotFramework.SeriesAxes
{
    public static class OxyplotLineAnnotationCreator
    {
        public static LineAnnotation CreateLineAnnotation(double xOffset, double invertedYOffset)
        {
            // No YAxisKey is set here. OxyplotSeriesAxisEvents sets it afterwards so that the
            // label's y refers to its hidden axis.
            var newAnnotation = new LineAnnotation()
            {
                Type = LineAnnotationType.Vertical,
                TextOrientation = AnnotationTextOrientation.Horizontal,
                TextHorizontalAlignment = HorizontalAlignment.Left,
                TextVerticalAlignment = VerticalAlignment.Top,
                TextPadding = 10,
                StrokeThickness = 2d,
                
                XAxisKey = OxyplotGraphConstants.XAxisKeyTime,

                X = xOffset,
                TextPosition = new DataPoint(xOffset + 2, invertedYOffset),
            };

            return newAnnotation;
        }
    }
}
