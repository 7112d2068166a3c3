/*
 * While a mouse button is held, snaps to the point in the first visible series at or after the
 * mouse's x. It then reads the y value at that same index from every series and shows the values
 * as a MultiLineHitResult. Started locks in the series, Delta recomputes on each move, and
 * Completed clears the series and hides the tracker.
 */
using System.Collections.ObjectModel;
using System.Linq;
using OxyPlot;
using OxyPlot.Series;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.Interaction.GraphInfoPanel.HitTrackers
{
    public class MultiLineTracker : MouseManipulator
    {
        private DataPointSeries currentSeries;

        public MultiLineTracker(IPlotView plotView) : base(plotView) {}

        public override void Completed(OxyMouseEventArgs e)
        {
            base.Completed(e);
            e.Handled = true;
            this.currentSeries = null;
            this.PlotView.HideTracker();
        }

        public override void Delta(OxyMouseEventArgs e)
        {
            base.Delta(e);
            e.Handled = true;

            // Null when Started found no visible series, or when the series found is not a
            // DataPointSeries.
            if (this.currentSeries == null)
            {
                this.PlotView.HideTracker();
                return;
            }

            var model = this.PlotView.ActualModel;
            if (model == null)
            {
                return;
            }

            var plotArea = model.PlotArea;
            if (!plotArea.Contains(e.Position.X, e.Position.Y))
            {
                return;
            }

            var time = this.currentSeries.InverseTransform(e.Position).X;
            var coll = this.currentSeries.ItemsSource as Collection<DataPoint>;
            // Takes the first point whose x is at or past the mouse's time. The cast gives null
            // unless ItemsSource is a Collection<DataPoint>.
            var point = coll.FirstOrDefault<DataPoint>(d => d.X >= time);

            // A default (0,0) result means no point was found, so nothing is shown; a real data
            // point at (0,0) is skipped too.
            if (!point.Equals(new DataPoint(0, 0)))
            {
                int dataIndex = coll.IndexOf(point);

                // Indexes every series with the same dataIndex, so each series needs at least that
                // many points. The array also holds no more than six series.
                var seriesCollection = PlotView.ActualModel.Series.Cast<DataPointSeries>();

                var yValues = new double[6];
                var count = 0;
                foreach (var series in seriesCollection)
                {
                    var seriesColl = series.ItemsSource as Collection<DataPoint>;
                    yValues[count++] = seriesColl[dataIndex].Y;
                }

                var screenPoint = XAxis.Transform(point.X, point.Y, this.currentSeries.YAxis);

                // Keeps the snapped point's screen x but uses the mouse's own y.
                screenPoint = new ScreenPoint(screenPoint.X, e.Position.Y);

                var result = new MultiLineHitResult(yValues)
                {
                    Series = this.currentSeries,
                    DataPoint = point,
                    Index = dataIndex,
                    Item = point,
                    Position = screenPoint,
                    PlotModel = this.PlotView.ActualModel
                };

                this.PlotView.ShowTracker(result);
            }

        }

        public override void Started(OxyMouseEventArgs e)
        {
            base.Started(e);
            this.currentSeries = this.PlotView?.ActualModel?.Series.FirstOrDefault<Series>(s => s.IsVisible) as DataPointSeries;

            this.Delta(e);
        }
    }
}
