using System;
using System.Linq;
using OxyPlot;
using OxyPlot.Series;

namespace Assets.QuabeRix.Modules.Graphs.GraphCore.CustomSeries
{
    /// <summary>
    /// Bars whose colour shades from FillColor (or NegativeFillColor below zero) towards the deep
    /// colour as the value nears MaximumY. The width is in screen units, at most the gap to the next bar. Hovering adds intensity, which lightens every fill until
    /// ResetColour puts back the colours saved by SetOriginalColoursToCurrent.
    /// </summary>
    public class LinearColourBarSeries : LinearBarSeries
    {
        public OxyColor FillColorDeep { get; set; }
        public OxyColor NegativeFillColorDeep { get; set; }
        public double MaximumY { get; set; }
        public double[] Dashes { get; set; }

        private OxyColor _originalFill, _originalFillDeep, _originalNegative, _originalNegativeDeep;
        private int _intensity;

        public int GetIntensity => _intensity;

        public void SetOriginalColoursToCurrent()
        {
            _originalFill = FillColor;
            _originalFillDeep = FillColorDeep;
            _originalNegative = NegativeFillColor;
            _originalNegativeDeep = NegativeFillColorDeep;
        }

        public void AddIntensity(int intensity)
        {
            _intensity += intensity;
            var factor = Math.Min(0.2 * _intensity, 1);
            FillColor = OxyColor.Interpolate(_originalFill, OxyColors.White, factor);
            FillColorDeep = OxyColor.Interpolate(_originalFillDeep, OxyColors.White, factor);
            NegativeFillColor = OxyColor.Interpolate(_originalNegative, OxyColors.White, factor);
            NegativeFillColorDeep = OxyColor.Interpolate(_originalNegativeDeep, OxyColors.White, factor);
        }

        public void ResetColour()
        {
            _intensity = 0;
            FillColor = _originalFill;
            FillColorDeep = _originalFillDeep;
            NegativeFillColor = _originalNegative;
            NegativeFillColorDeep = _originalNegativeDeep;
        }

        public override void Render(IRenderContext rc)
        {
            var points = Points.Where(IsValidPoint).ToList();
            if (points.Count == 0)
            {
                return;
            }

            VerifyAxes();
            var clippingRect = GetClippingRect();
            rc.SetClip(clippingRect);
            for (var i = 0; i < points.Count; i++)
            {
                var point = points[i];
                // A bar is never wider than the gap to its neighbour, so dense samples don't overlap.
                var gap = i + 1 < points.Count ? Math.Abs(Transform(points[i + 1]).X - Transform(point).X) : BarWidth;
                var halfWidth = Math.Max(Math.Min(BarWidth, gap), 1) / 2;
                var depthFactor = MaximumY > 0 ? Math.Min(Math.Abs(point.Y) / MaximumY, 1) : 0;
                var colour = point.Y >= 0
                    ? OxyColor.Interpolate(FillColor, FillColorDeep, depthFactor)
                    : OxyColor.Interpolate(NegativeFillColor, NegativeFillColorDeep, depthFactor);
                var top = Transform(point);
                var bottom = Transform(new DataPoint(point.X, 0));
                var rect = new OxyRect(new ScreenPoint(top.X - halfWidth, Math.Min(top.Y, bottom.Y)),
                    new ScreenPoint(top.X + halfWidth, Math.Max(top.Y, bottom.Y)));
                rc.DrawRectangle(rect, colour, OxyColors.Undefined, 0);
            }

            rc.ResetClip();
        }
    }
}
