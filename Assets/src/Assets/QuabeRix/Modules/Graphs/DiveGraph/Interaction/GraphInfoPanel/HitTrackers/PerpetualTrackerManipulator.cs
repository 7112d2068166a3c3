using System;
using OxyPlot;
using OxyPlot.Series;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.SeriesDictionaries;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels;
using DataPointSeries = OxyPlot.Series.DataPointSeries;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.Interaction.GraphInfoPanel.HitTrackers
{
    /// <summary>
    /// PerpetualTrackerManipulator Event Handler. Subclassed from MouseManipulator.Manage mouse events.
    /// </summary>
    public class PerpetualTrackerManipulator : MouseManipulator
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PerpetualTrackerManipulator" /> class.
        /// </summary>
        /// <param name="plotView">The plot view.</param>
        public PerpetualTrackerManipulator(IPlotView plotView) : base(plotView)
        {
            // Defaults are set on construction; this class does not read them itself.
            this.Snap = true;
            this.PointsOnly = false;
            this.LockToInitialSeries = true;
        }

        /// <summary>
        /// Gets or sets the current series.
        /// </summary>
        private Series currentSeries;

        /// <summary>
        /// Gets or sets a value indicating whether only points should be tracked.
        /// </summary>
        public bool PointsOnly { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether trackers should snap to the nearest point.
        /// </summary>
        public bool Snap { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether tracking should only occur on the initial series.
        /// </summary>
        public bool LockToInitialSeries { get; set; }

        /// <summary>
        /// The mouse up event.
        /// </summary>
        /// <param name="e">
        /// The e.
        /// </param>
        public override void Completed(OxyMouseEventArgs e)
        {
            base.Completed(e);
            currentSeries = null;
            PlotView.HideTracker();
            e.Handled = true;
            // Sends a null result so listeners can clear whatever they showed for the last hit.
            PlotView.ActualModel?.RaiseTrackerChanged(null);
        }

        /// <summary>
        /// The mouse move event.
        /// </summary>
        /// <param name="e">
        /// The e.
        /// </param>
        public override void Delta(OxyMouseEventArgs e)
        {
            // Marks every move as handled, even when no tracker is shown, so other manipulators do
            // not also react to it.
            base.Delta(e);
            e.Handled = true;

            var pos = e.Position;
            var actualModel = PlotView.ActualModel;

            if (actualModel == null)
            {
                return;
            }

            var plotArea = actualModel.PlotArea;

            if (!plotArea.Contains(pos.X, pos.Y))
            {
                return;
            }

            // Only the depth series drives this tracker, whichever series lies under the cursor.
            var result = this.GetResultFromDepthSeriesInRange(PlotView, pos);

            if (result != null)
            {
                result.PlotModel = PlotView.ActualModel;
                PlotView.ShowTracker(result);
                PlotView.ActualModel.RaiseTrackerChanged(result);
            }
            else
            {
                PlotView.HideTracker();
            }
        }


        /// <summary>
        /// Returns the interpolated depth point under the cursor. It returns null when there is no
        /// depth series, or when the interpolated point lands more than 0.01 screen units from the
        /// cursor in X, for example past either end of the data.
        /// </summary>
        private TrackerHitResult GetResultFromDepthSeriesInRange(IPlotView plotView, ScreenPoint point)
        {
            // The null-conditional makes the bound null when there is no model, and a comparison
            // with null is false, so the loop does not run.
            for (int i = 0; i < plotView.ActualModel?.Series.Count; i++)
            {
                var series = plotView.ActualModel?.Series[i];

                if (series.TrackerKey == GraphSeriesDictionaries.GraphKeys[GraphSeriesType.Depth])
                {
                    var dataPointSeries = (DataPointSeries)series;
                    var hitTrackResult = dataPointSeries.GetNearestInterpolatedPointToX(dataPointSeries.Points, 0, point);
                    if (hitTrackResult != null)
                    {
                        if (Math.Abs(hitTrackResult.Position.X - point.X) < 0.01f)
                        {
                            return hitTrackResult;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// The mouse down event.
        /// </summary>
        /// <param name="e">
        /// The e.
        /// </param>
        public override void Started(OxyMouseEventArgs e)
        {
            base.Started(e);

            if (PlotView.ActualModel != null)
            {
                // The series is looked up within 100 screen units and stored, but the lookup above
                // always uses the depth series.
                this.currentSeries = PlotView.ActualModel.GetSeriesFromPoint(e.Position, 100);
            }
            else
            {
                this.currentSeries = null;
            }

            // Runs Delta on press so the tracker shows without waiting for movement.
            Delta(e);
        }
    }
}
