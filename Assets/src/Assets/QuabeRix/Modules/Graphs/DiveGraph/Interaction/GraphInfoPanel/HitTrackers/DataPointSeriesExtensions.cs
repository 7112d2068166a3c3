/*
 * Extension methods that find the point of a DataPointSeries nearest to a screen position,
 * measuring only horizontal distance, and return it as a TrackerHitResult. One search snaps to an
 * existing data point; the other interpolates along the segment between two neighbouring points
 * and reports a fractional index. Both skip points that IsValidPoint rejects, and both return null
 * when no candidate qualifies. The Index in each result counts from the start of the full list,
 * not from startIdx.
 */
using System.Collections.Generic;
using System.Linq;
using Castle.Core.Internal;
using OxyPlot;
using OxyPlot.Series;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.Interaction.GraphInfoPanel.HitTrackers
{
    public static class DataPointSeriesExtensions
    {
        /// <summary>
        /// Scans forward from startIdx and keeps a point only when its horizontal screen distance
        /// is strictly smaller than the best so far, so on a tie the earlier point wins. For
        /// example, with a hit at X=100 and points at screen X 90 and 110, the point at 90 is kept.
        /// </summary>
        public static TrackerHitResult GetNearestPointToX(this DataPointSeries series, int startIdx, ScreenPoint hitScreenPoint)
        {
            var result = new ScreenPoint();
            var datapoint = new DataPoint();
            var point = -1.0;
            var d = double.MaxValue;
            
            var numSkipped = startIdx;

            // A null or empty list returns null before any axis transform is attempted.
            if (series.Points.IsNullOrEmpty())
            {
                return null;
            }

            // numSkipped starts at startIdx, so Index stays relative to the full list.
            foreach (var p in series.Points.Skip(startIdx))
            {
                // A rejected point still advances numSkipped, so later indices stay aligned with
                // series.Points.
                if (!IsValidPoint(series, p))
                {
                    numSkipped++;
                    continue;
                }

                var currentScreenPoint = series.XAxis.Transform(p.X, p.Y, series.YAxis);
                var distance = System.Math.Abs(currentScreenPoint.X - hitScreenPoint.X);

                if (distance < d)
                {
                    datapoint = p;
                    result = currentScreenPoint;
                    d = distance;
                    point = numSkipped;
                }

                numSkipped++;
            }

            // d stays at MaxValue when every remaining point was invalid or startIdx was past the
            // end of the list.
            if(d >= double.MaxValue) { return null; }

            // The item will be interpreted from the OxyPlot.Series.DataPointSeries collection of points
            var item = series.Points[(int)System.Math.Round(point)];

            return new TrackerHitResult
            {
                Series = series,
                DataPoint = datapoint,
                Position = result,
                Item = item,
                Index = point
            };
        }

        /// <summary>
        /// Walks consecutive pairs from startIdx. Both ends are moved to screen Y 0, so only their
        /// X positions matter when the hit is placed on the segment. The result Index is i plus the
        /// fraction f of the way along the segment; Item is read from series.Points, not from the
        /// points argument.
        /// </summary>
        public static TrackerHitResult GetNearestInterpolatedPointToX(this DataPointSeries series, List<DataPoint> points,
                                                                      int startIdx, ScreenPoint point)
        {
            if (series.XAxis == null || series.YAxis == null || points == null)
            {
                return null;
            }

            var result = new ScreenPoint();
            DataPoint dpi = new DataPoint();
            var p = -1.0;
            var d = double.MaxValue;

            // Stops one short of the end so that p2 always exists; fewer than two points from
            // startIdx leaves d at MaxValue and the method returns null.
            for (var i = startIdx; i + 1 < points.Count; i++)
            {
                var p1 = points[i];
                var p2 = points[i + 1];

                if (!IsValidPoint(series, p1) || !IsValidPoint(series, p2))
                {
                    continue;
                }

                var p3 = series.Transform(p1);
                var p4 = series.Transform(p2);
                p3 = new ScreenPoint(p3.X, 0);
                p4 = new ScreenPoint(p4.X, 0);
                var spt = ScreenPointHelper.FindPointOnLine(point, p3, p4);

                if (ScreenPoint.IsUndefined(spt))
                {
                    continue;
                }

                var d2 = System.Math.Abs(point.X - spt.X);
                // Strictly smaller only, so on a tie the earlier segment is kept.
                if (!(d2 < d))
                {
                    continue;
                }

                var l = (p4 - p3).Length;
                // For a segment from screen X 100 to 120 with spt at X 105, f is 5/20 = 0.25. A
                // zero-length segment gives 0, which avoids dividing by zero.
                var f = l > 0 ? (spt - p3).Length / l : 0;
                dpi = series.InverseTransform(spt);
                result = spt;
                d = d2;
                p = i + f;
            }

            if (!(d < double.MaxValue))
            {
                return null;
            }

            // The fractional index is rounded to pick the stored item, so p = 3.6 reads Points[4].
            var item = series.Points[(int)System.Math.Round(p)];

            return new TrackerHitResult
            {
                Series = series,
                DataPoint = dpi,
                Position = result,
                Item = item,
                Index = p
            };
        }

        /// <summary>
        /// Both axes must be assigned and must accept the coordinate; a missing axis makes every
        /// point invalid.
        /// </summary>
        public static bool IsValidPoint(this DataPointSeries series, DataPoint pt)
        {
            return (series.XAxis != null && series.XAxis.IsValidValue(pt.X))
                   && (series.YAxis != null && series.YAxis.IsValidValue(pt.Y));
        }
    }
}
