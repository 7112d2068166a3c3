using System;
using System.Collections.Generic;
using System.Linq;
using OxyPlot;
using OxyPlot.Series;

namespace Assets.QuabeRix.Modules.Graphs.GraphCore.CustomSeries
{
    /// <summary>
    /// The deco ceiling: a line over the stop depths whose area up to the surface is filled, with
    /// the deco, TTS and TTS @+5 readouts kept beside it by time for the info panel. Hover readings
    /// use TrackerDataPoints, which are not thinned like the drawn points.
    /// </summary>
    public class DecoMessageAreaSeries : LineSeries
    {
        public List<DataPoint> TrackerDataPoints = new List<DataPoint>();
        public List<MessagePoint> DecoMessagePoints = new List<MessagePoint>();
        public List<MessagePoint> TtsMessagePoints = new List<MessagePoint>();
        public List<MessagePoint> TtsAtPlusFiveMessagePoints = new List<MessagePoint>();

        public override void Render(IRenderContext rc)
        {
            var points = Points.Where(IsValidPoint).ToList();
            if (points.Count > 1)
            {
                VerifyAxes();
                var area = points.Select(Transform).ToList();
                area.Add(Transform(new DataPoint(points[points.Count - 1].X, 0)));
                area.Add(Transform(new DataPoint(points[0].X, 0)));
                var clippingRect = GetClippingRect();
                rc.SetClip(clippingRect);
                rc.DrawPolygon(area, OxyColor.FromAColor(64, ActualColor), OxyColors.Undefined, 0);
                rc.ResetClip();
            }

            base.Render(rc);
        }

        /// <summary>
        /// The tracker point whose screen X is nearest the pointer, or null when there is none.
        /// </summary>
        public TrackerHitResult GetNearestTrackerDataPointToX(int startIdx, ScreenPoint point)
        {
            var candidates = TrackerDataPoints.Skip(startIdx).Where(p => XAxis.IsValidValue(p.X) && YAxis.IsValidValue(p.Y)).ToList();
            if (candidates.Count == 0)
            {
                return null;
            }

            var nearest = candidates.OrderBy(p => Math.Abs(Transform(p).X - point.X)).First();
            return new TrackerHitResult { Series = this, DataPoint = nearest, Position = Transform(nearest), Item = nearest };
        }

        /// <summary>
        /// The deco message (NDL or stop time) nearest the pointer by screen X, with the units
        /// appended; empty when there are no messages.
        /// </summary>
        public string GetNearestStringToX(int startIdx, ScreenPoint point, string numberFormat, string unitsString)
        {
            return GetNearestMessageToX(DecoMessagePoints, startIdx, point, unitsString);
        }

        public string GetNearestTtsStringToX(int startIdx, ScreenPoint point, string numberFormat, string unitsString)
        {
            return GetNearestMessageToX(TtsMessagePoints, startIdx, point, unitsString);
        }

        public string GetNearestTtsAtPlusFiveStringToX(int startIdx, ScreenPoint point, string numberFormat, string unitsString)
        {
            return GetNearestMessageToX(TtsAtPlusFiveMessagePoints, startIdx, point, unitsString);
        }

        private string GetNearestMessageToX(List<MessagePoint> messagePoints, int startIdx, ScreenPoint point, string unitsString)
        {
            var candidates = messagePoints.Skip(startIdx).ToList();
            if (candidates.Count == 0)
            {
                return "";
            }

            return candidates.OrderBy(p => Math.Abs(XAxis.Transform(p.TimePoint) - point.X)).First().Message + unitsString;
        }

        public struct MessagePoint
        {
            public float TimePoint;
            public string Message;
        }
    }
}
