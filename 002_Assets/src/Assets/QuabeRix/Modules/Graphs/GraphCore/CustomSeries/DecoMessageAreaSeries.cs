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

        public struct MessagePoint
        {
            public float TimePoint;
            public string Message;
        }
    }
}
