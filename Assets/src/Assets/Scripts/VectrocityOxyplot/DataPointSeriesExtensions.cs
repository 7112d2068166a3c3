/*
 * Finds the point of a data series nearest to a screen position by horizontal distance alone,
 * either among the series' own points or by interpolating between consecutive points of a given
 * list. Both searches return an OxyPlot TrackerHitResult with a possibly fractional index, or null
 * when nothing qualifies. Both skip points that fail IsValidPoint, which requires both axes to
 * exist and to accept the point's coordinates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Castle.Core.Internal;
using OxyPlot;
using OxyPlot.Series;

namespace Assets.Scripts.VectrocityOxyplot
{
    public static class DataPointSeriesExtensions
    {
        /// <summary>
        /// Only the horizontal distance counts. The returned index is absolute, counted from the
        /// start of the series.
        /// </summary>
        public static TrackerHitResult GetNearestPointToX(this DataPointSeries series, int startIdx, ScreenPoint point)
        {
            var nearestP = new ScreenPoint();
            var nearestDp = new DataPoint();
            
            var resultIdx = -1.0;
            
            var distance = double.MaxValue;
            // idx holds the absolute index and starts at startIdx, because Skip drops the earlier
            // points.
            var idx = startIdx;
            if (series.Points.IsNullOrEmpty())
            {
                return null;
            }
            foreach (var p in series.Points.Skip(startIdx))
            {
                if (!series.IsValidPoint(p))
                {
                    // Invalid points are still counted, so later indices stay absolute.
                    idx++;
                    continue;
                }

                var sp = series.XAxis.Transform(p.X, p.Y, series.YAxis);
                var dist = Math.Abs(sp.X - point.X);
                // Strict < keeps the first of equally distant points. Example: with startIdx 2 and
                // points at screen X 10, 20 and 30, a cursor at X 24 gives distances 14, 4 and 6,
                // so the result is index 3.
                if (dist < distance)
                {
                    nearestDp = p;
                    nearestP = sp;
                    
                    distance = dist;
                    resultIdx = idx;
                }
              
                idx++;
            }

            // Still at MaxValue when no valid point lies at or after startIdx, including when
            // startIdx is past the end.
            if (!(distance < double.MaxValue))
            {
                return null;
            }
            
            // resultIdx is always a whole number here, so rounding only converts it back to an
            // int, and Item is the same point as DataPoint.
            var item = series.Points[(int)Math.Round(resultIdx)];
            
            return new TrackerHitResult
            {
                Series = series,
                DataPoint = nearestDp,
                Position = nearestP,
                Item = item,
                Index = resultIdx
            };
        }
        
        public static TrackerHitResult GetNearestInterpolatedPointToX(this DataPointSeries series,
            List<DataPoint> points, int startIdx, ScreenPoint point)
        {
            if (series.XAxis == null || series.YAxis == null || points == null)
            {
                return null;
            }

            var nearestP = new ScreenPoint();
            var nearestDp = new DataPoint();
            
            var resultIdx = -1.0;
            var distance = double.MaxValue;

            // Walks each segment from points[i] to points[i+1]; fewer than two points from
            // startIdx onward means no segments and a null result.
            for (var i = startIdx; i + 1 < points.Count; i++)
            {
                var dp1 = points[i];
                var dp2 = points[i + 1];
                if (!(series.IsValidPoint(dp1) && series.IsValidPoint(dp2)))
                {
                    continue;
                }

                var sp1 = series.Transform(dp1);
                var sp2 = series.Transform(dp2);

                // Both ends are flattened to y = 0, so only horizontal position matters when
                // locating the point on the segment.
                sp1 = new ScreenPoint(sp1.X, 0);
                sp2 = new ScreenPoint(sp2.X, 0);

                var sp = ScreenPointHelper.FindPointOnLine(point, sp1, sp2);
                if (ScreenPoint.IsUndefined(sp))
                {
                    continue;
                }

                var dist = Math.Abs(point.X - sp.X);
                if (dist < distance)
                {
                    var a = (sp2 - sp1).Length;
                    // b is the fraction of the way along the segment, or 0 for a zero-length
                    // segment. Example: for segment 3 spanning X 100 to 140 with the cursor at
                    // 110, b = 10 / 40 = 0.25 and resultIdx is 3.25.
                    var b = a > 0 ? (sp - sp1).Length / a : 0;
                    
                    // DataPoint and Position both come from the flattened point, so only their X
                    // carries the interpolated position.
                    nearestDp = series.InverseTransform(sp);
                    
                    nearestP = sp;

                    distance = dist;
                    resultIdx = i + b;
                }
            }

            // Still at MaxValue when every segment had an invalid end or an undefined point on the
            // line.
            if (distance >= double.MaxValue)
            {
                return null;
            }
            
            // The item comes from the points list that was passed in, the same list resultIdx
            // was computed over.
            var item = points[(int)Math.Round(resultIdx)];
            
            // Item takes the nearer segment end by Math.Round, which rounds halves to even: 3.25
            // picks points[3] and 2.5 picks points[2].
            return new TrackerHitResult
            {
                Series = series,
                DataPoint = nearestDp,
                
                Position = nearestP,
                
                Item = item,
                Index = resultIdx
            };
        }
        
        public static bool IsValidPoint(this DataPointSeries series, DataPoint pt)
        {
            // Checks for a missing axis before checking values; each axis decides validity with
            // its own IsValidValue.
            return series.XAxis != null && series.XAxis.IsValidValue(pt.X) && series.YAxis != null &&
                   series.YAxis.IsValidValue(pt.Y);
        }
    }
}
