/*
 * A custom OxyPlot line series that draws its data as separate runs of points and joins each run
 * to the next with a faint connector. It can also pick the message point nearest a hovered screen
 * position. Render draws every list in ValidDataPointSets, then the connectors between
 * neighbouring lists, then point labels, and finally the on-line legend. GetNearestStringToX
 * compares horizontal screen distances and returns a message only when no data point lies closer
 * than the nearest valid message point.
 */
using OxyPlot;
using OxyPlot.Series;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Assets.QuabeRix.Modules.Graphs.GraphCore.CustomSeries
{
    public class AiLineSeries : LineSeries
    {
        public string NumberFormatString = "0.0";
        /// <summary>
        /// Each inner list is drawn as its own polyline, and the order of the outer list decides
        /// which run ends get joined.
        /// </summary>
        public List<List<DataPoint>> ValidDataPointSets = new List<List<DataPoint>>();
        /// <summary>
        /// Messages that GetNearestStringToX searches, positioned on the X axis by TimePoint.
        /// </summary>
        public List<AiMessagePoint> AiMessagePoints = new List<AiMessagePoint>();

        public override void Render(IRenderContext rc)
        {
            VerifyAxes();
            var clippingRect = GetClippingRect();
            rc.SetClip(clippingRect);

            foreach (var pointSet in ValidDataPointSets)
            {
                var transformedPoints = pointSet.Select(Transform).ToList();
                RenderLine(rc, clippingRect, transformedPoints);
            }

            //Connects the separate line segments
            for (int i = 0; i < ValidDataPointSets.Count - 1; i++)
            {
                // Last() and First() throw on an empty list, so when there are two or more sets
                // every inner list must hold at least one point.
                DataPoint previousLine = ValidDataPointSets[i].Last();
                DataPoint nextLine = ValidDataPointSets[i + 1].First();

                // Alpha 119 out of 255 over the series colour makes the connectors fainter than
                // the runs they join.
                rc.DrawLine(new List<ScreenPoint>() { Transform(previousLine), Transform(nextLine) },
                    OxyColor.FromAColor(119, ActualColor),
                    StrokeThickness,
                    LineStyleHelper.GetDashArray(LineStyle.Automatic),
                    LineJoin,
                    false
                );
            }

            if (LabelFormatString != null)
            {
                RenderPointLabels(rc, clippingRect);
            }

            // The legend is drawn after the clip is reset, so it is not cut to the plot area.
            rc.ResetClip();

            if (this.LineLegendPosition != LineLegendPosition.None && !string.IsNullOrEmpty(this.Title))
            {
                this.RenderLegendOnLine(rc, clippingRect);
            }
        }

        /// <summary>
        /// The first startIdx message points are skipped. Only X distance counts, because the
        /// hovered Y is reused as each message point's Y.
        /// </summary>
        public string GetNearestStringToX(int startIdx, ScreenPoint point)
        {
            // If no message point is valid, this default struct stays in place with a null Message
            // and a MaxValue distance, so the method returns null.
            AiMessagePoint nearestMessagePoint = new AiMessagePoint();
            double nearestMessageDistance = double.MaxValue;
            foreach (var iaMessagePoint in AiMessagePoints.Skip(startIdx))
            {
                if (this.IsValidPoint(iaMessagePoint.TimePoint, point.Y))
                {
                    double distance = Math.Abs(this.XAxis.Transform(iaMessagePoint.TimePoint, point.Y, this.YAxis).X - point.X);
                    if (distance < nearestMessageDistance)
                    {
                        nearestMessagePoint = iaMessagePoint;
                        nearestMessageDistance = distance;
                    }
                }
            }

            double nearestDataPointDistance = double.MaxValue;
            foreach (var validDataPointSet in ValidDataPointSets)
            {
                foreach (var dataPoint in validDataPointSet)
                {
                    if (this.IsValidPoint(dataPoint))
                    {
                        double distance = Math.Abs(this.XAxis.Transform(dataPoint.X, dataPoint.Y, this.YAxis).X - point.X);
                        if (distance < nearestDataPointDistance)
                            nearestDataPointDistance = distance;
                    }
                }
            }
            // Ties go to the message. For example, a message 12 px away and a data point 5 px away
            // gives null, while 5 px against 5 px returns the message.
            if (nearestDataPointDistance < nearestMessageDistance)
                return null;
            return nearestMessagePoint.Message;
        }

        public struct AiMessagePoint
        {
            public float TimePoint;
            public string Message;
        }
    }
}
