/*
 * Wraps another OxyPlot render context and forwards each drawing call, converting y coordinates
 * from OxyPlot's top-down space into Unity's bottom-up canvas space. Points of lines, segments,
 * polygons and text are mirrored against the canvas height, while rectangles are mirrored against
 * the mask height. For text, Top and Bottom alignment are swapped so the label stays on the same
 * side of its flipped anchor. Text measurement, tooltips, images, clipping and cleanup pass
 * through unchanged. PlotModelRenderer.SetModel installs it through RenderingDecorator, passing
 * the graph display rect height and the mask rect height.
 */
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphRender.InstructionModels;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphRender.Renderers;
using OxyPlot;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphRender
{
    public class UnityRenderingDecorator : RenderContextBase
    {
        private IRenderContext _renderContext;
        /// <summary>
        /// Heights are captured once at construction, so a later resize needs a new decorator to
        /// flip correctly.
        /// </summary>
        private float _canvasHeight;
        private float _maskHeight;
        /// <summary>
        /// Scratch points reused by ConvertRectToUnitySpaceRect; each call overwrites both
        /// coordinates of both points before reading them, so no value carries over between
        /// rectangles.
        /// </summary>
        private ScreenPoint _point1;
        private ScreenPoint _point2;

        public UnityRenderingDecorator(IRenderContext renderContext, float canvasHeight, float maskHeight)
        {
            Initialize(renderContext, canvasHeight, maskHeight);
        }

        private void Initialize(IRenderContext renderContext, float canvasHeight, float maskHeight)
        {
            _renderContext = renderContext;
            _canvasHeight = canvasHeight;
            _maskHeight = maskHeight;
            // Copied from the wrapped context at construction.
            RendersToScreen = _renderContext.RendersToScreen;
        }

        public override void DrawLine(IList<ScreenPoint> points, OxyColor stroke, double thickness, double[] dashArray, LineJoin lineJoin, bool aliased)
        {
            IList<ScreenPoint> unityPoints = ConvertToUnityPoints(points);
            // The aliased argument is dropped and false is always forwarded, here and in the two
            // methods below.
            _renderContext.DrawLine(unityPoints, stroke, thickness, dashArray, lineJoin, false);
        }

        public override void DrawLineSegments(IList<ScreenPoint> points, OxyColor stroke, double thickness, double[] dashArray, LineJoin lineJoin, bool aliased)
        {
            IList<ScreenPoint> unityPoints = ConvertToUnityPoints(points);
            _renderContext.DrawLineSegments(unityPoints, stroke, thickness, dashArray, lineJoin, false);
        }

        public override void DrawPolygon(IList<ScreenPoint> points, OxyColor fill, OxyColor stroke, double thickness, double[] dashArray, LineJoin lineJoin, bool aliased)
        {
            IList<ScreenPoint> unityPoints = ConvertToUnityPoints(points);
            _renderContext.DrawPolygon(unityPoints, fill, stroke, thickness, dashArray, lineJoin, false);
        }

        public override void DrawText(ScreenPoint p, string text, OxyColor fill, string fontFamily, double fontSize, double fontWeight, double rotate, HorizontalAlignment halign, VerticalAlignment valign, OxySize? maxSize)
        {
            VerticalAlignment adjustedVerticalAlignment = valign;
            // Example: Bottom becomes Top and Top becomes Bottom, while Middle passes through
            // unchanged.
            if (valign == VerticalAlignment.Bottom)
            {
                adjustedVerticalAlignment = VerticalAlignment.Top;
            }
            if (valign == VerticalAlignment.Top)
            {
                adjustedVerticalAlignment = VerticalAlignment.Bottom;
            }
            // Example: with canvas height 400, an anchor at y 100 is drawn at y 300.
            _renderContext.DrawText(FlipPointVertical(p), text, fill, fontFamily, fontSize, fontWeight, rotate, halign, adjustedVerticalAlignment, maxSize);
        }

        public override OxySize MeasureText(string text, string fontFamily, double fontSize, double fontWeight)
        {
            return _renderContext.MeasureText(text, fontFamily, fontSize, fontWeight);
        }

        public override void SetToolTip(string text)
        {
            _renderContext.SetToolTip(text);
        }

        public override void DrawRectangle(OxyRect rect, OxyColor fill, OxyColor stroke, double thickness)
        {
            // Rectangles use the mask height rather than the canvas height, unlike points and
            // text.
            OxyRect vertFlippedRect = ConvertRectToUnitySpaceRect(rect);
            _renderContext.DrawRectangle(vertFlippedRect, fill, stroke, thickness);
        }

        private OxyRect ConvertRectToUnitySpaceRect(OxyRect rect)
        {
            // Example: left 10, top 20, width 50, height 40 gives center (35, 40), so point1 is
            // (10, 20) and point2 is (60, 60); with mask height 300 they flip to (10, 280) and
            // (60, 240), a rect from y 240 to 280 that keeps height 40.
            _point1 = new ScreenPoint(rect.Center.X - rect.Width / 2, _point1.Y);
            _point1 = new ScreenPoint(_point1.X, rect.Center.Y - rect.Height / 2);
            _point2 = new ScreenPoint(rect.Center.X + rect.Width / 2, _point2.Y);
            _point2 = new ScreenPoint(_point2.X, rect.Center.Y + rect.Height / 2);
            return new OxyRect(
                FlipPointVerticalMask(_point1),
                FlipPointVerticalMask(_point2)
            );
        }

        public override void CleanUp()
        {
            _renderContext.CleanUp();
        }

        public override void DrawImage(OxyImage source, double srcX, double srcY, double srcWidth, double srcHeight, double destX, double destY, double destWidth, double destHeight, double opacity, bool interpolate)
        {
            // Destination coordinates are not flipped.
            _renderContext.DrawImage(source, srcX, srcY, srcWidth, srcHeight, destX, destY, destWidth, destHeight, opacity, interpolate);
        }

        public override bool SetClip(OxyRect clippingRect)
        {
            // The clipping rect is forwarded in OxyPlot's coordinates, without flipping.
            return _renderContext.SetClip(clippingRect);
        }

        public override void ResetClip()
        {
            _renderContext.ResetClip();
        }

        private IList<ScreenPoint> ConvertToUnityPoints(IList<ScreenPoint> points)
        {
            // ToArray makes a new array of ScreenPoint structs, so the caller's list is never
            // modified.
            ScreenPoint[] unityPoints = points.ToArray();
            for (int i = 0; i < unityPoints.Length; i++)
            {
                ScreenPoint p = unityPoints[i];
                p = FlipPointVertical(p);
                unityPoints[i] = p;
            }
            return unityPoints;
        }

        private ScreenPoint FlipPointVertical(ScreenPoint point)
        {
            // Mirrors about the canvas height: y becomes canvasHeight - y, and x is unchanged.
            return new ScreenPoint(point.X, _canvasHeight - point.Y);
        }

        private ScreenPoint FlipPointVerticalMask(ScreenPoint point)
        {
            return new ScreenPoint(point.X, _maskHeight - point.Y);
        }
    }
}
