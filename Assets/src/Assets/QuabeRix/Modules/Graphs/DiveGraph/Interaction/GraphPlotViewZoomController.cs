using OxyPlot;
using OxyPlot.Axes;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.Interaction
{
    internal static class GraphPlotViewZoomController
    {
        /// <summary>
        /// A 0.15 step gives a factor of 1.15 when zooming in and 0.85 when zooming out.
        /// </summary>
        private static readonly float _zoomMouseSensitivity = 0.15f;

        public static float GetMouseWheelZoomChange(bool zoomingIn)
        {
            if (!zoomingIn) return 1 - _zoomMouseSensitivity;
            return 1 + _zoomMouseSensitivity;
        }

        public static void ZoomAt(PlotModel plotModel, bool zoomIn, float graphXPosAsFraction, float zoomChange)
        {
            if (plotModel == null)
            {
                return;
            }

            foreach (var axis in plotModel.Axes)
            {
                // An axis with zoom turned off is reset, so it goes back to its full range
                // whenever any zoom happens.
                if (!axis.IsZoomEnabled)
                {
                    axis.Reset();
                    continue;
                }

                if (zoomIn)
                {
                    // The fraction of the way from the transformed minimum to the transformed
                    // maximum gives the screen position to zoom around. graphXPosAsFraction is
                    // expected to be between 0 and 1.
                    double currentPosition = axis.Transform(axis.ActualMinimum) + (axis.Transform(axis.ActualMaximum) - axis.Transform(axis.ActualMinimum)) * graphXPosAsFraction;
                    double zoomCenter = axis.InverseTransform(currentPosition);
                    axis.ZoomAt(zoomChange, zoomCenter);
                }
                else
                {
                    // Zooming out always works around the centre, whatever the pointer position.
                    axis.ZoomAtCenter(zoomChange);
                }
            }
        }

        public static void ZoomIntoSecion(PlotModel plotModel, double lowDataPointX, double highDataPointX)
        {
            if (plotModel == null) return;
            
            foreach (var axis in plotModel.Axes)
            {
                // Both bounds are x data values, so they are applied to the horizontal axes only.
                if (!axis.IsHorizontal()) continue;
                axis.Zoom(lowDataPointX, highDataPointX);
            }
        }

        public static void ResetZoom(PlotModel plotModel)
        {
            foreach (var axis in plotModel.Axes)
            {
                axis.Reset();
            }
        }
    }
}
