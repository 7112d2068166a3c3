/*
 * Wraps another render context and converts OxyPlot screen coordinates, whose Y grows downward,
 * into Unity's upward-growing Y before passing each call on. Line points and polygons are flipped
 * against the canvas height and rectangles against the mask height. Text is flipped too, and has
 * its vertical alignment swapped so it still sits on the intended side of its anchor. Text
 * measuring, tooltips, images, clipping and clean-up are forwarded unchanged. Initialize must run
 * before any drawing, either through the three-argument constructor or directly after the
 * parameterless one.
 */
using OxyPlot;
using System.Collections.Generic;
using Vectrosity;
using System.Numerics;
using UnityEngine;
using System.Linq;
using Assets.Scripts.Source.OxyPlot.Rendering.RenderContext;
using Assets.Scripts.UI;

namespace Assets.Scripts.Graph.OxyPlotVectorcityRenderContext
{
    /// <summary>
    /// This is a combination of the Decorator and Adapter pattern.
    /// It sits between the existing VectrocityRenderContext and the batching renderer using its RenderContextBase,
    /// processing draw calls as needed, before finally delegating further rendering operations to the VectrocityRenderContext.
    /// In addition to decorating rendering operations, the class also adapts to some code differences between OxyPlot and Unity's coordinate systems.
    /// </summary>
    public class UnityRenderingDecorator : RenderContextBase
    {
        /// <summary>
        /// Receives every converted call; it stays null until Initialize runs.
        /// </summary>
        private IRenderContext _renderContext;
        /// <summary>
        /// Height used to flip points and text anchors: y becomes _canvasHeight - y.
        /// </summary>
        private float _canvasHeight;
        /// <summary>
        /// Used only when flipping rectangle corners, so rectangles can be mirrored within a
        /// different height than lines and text.
        /// </summary>
        private float _maskHeight;

        /// <summary>
        /// Scratch corners for ConvertRectToUnitySpaceRect, overwritten on each call; nothing
        /// carries over between calls.
        /// </summary>
        private ScreenPoint _point1;
        private ScreenPoint _point2;

        public UnityRenderingDecorator()
        {

        }

        public UnityRenderingDecorator(IRenderContext renderContext, float canvasHeight, float maskHeight)
        {
            Initialize(renderContext, canvasHeight, maskHeight);
        }

        public void Initialize(IRenderContext renderContext, float canvasHeight, float maskHeight)
        {
            _renderContext = renderContext;
            _canvasHeight = canvasHeight;
            _maskHeight = maskHeight;
            // Copies the wrapped context's flag, so callers that check RendersToScreen on this
            // decorator get the same answer as from the wrapped context.
            RendersToScreen = _renderContext.RendersToScreen;
        }

        /// <summary>
        /// Flips every point and then forwards the call. The aliased argument is always replaced
        /// with false, as it is in DrawLineSegments and DrawPolygon.
        /// </summary>
        public override void DrawLine(IList<ScreenPoint> points, OxyColor stroke, double thickness, double[] dashArray, LineJoin lineJoin, bool aliased)
        {
            IList<ScreenPoint> unityPoints = ConvertToUnityPoints(points);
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

        public override void DrawText(ScreenPoint p, string text, OxyColor fill, string fontFamily, double fontSize, double fontWeight, double rotate, HorizontalAlignment halign, 
            VerticalAlignment valign, OxySize? maxSize)
        {
            VerticalAlignment verticalAlignmentToUse = valign;
            //Trying to keep other renderer testing functional, so only flipping this when using our vectrocity renderer
            if (valign == VerticalAlignment.Bottom)
            {
                verticalAlignmentToUse = VerticalAlignment.Top;
            }

            // Tests the original valign rather than verticalAlignmentToUse, so a Bottom that was
            // just turned into Top is not swapped back; Middle passes through unchanged.
            if (valign == VerticalAlignment.Top)
            {
                verticalAlignmentToUse = VerticalAlignment.Bottom;
            }

            // The anchor point is flipped with the canvas height; for example, y = 120 on a
            // 400-high canvas becomes 280.
            _renderContext.DrawText(FlipPointVertical(p), text, fill, fontFamily, fontSize, fontWeight, rotate, halign, verticalAlignmentToUse, maxSize);
        }

        /// <summary>
        /// Sizes do not depend on axis direction, so no conversion is applied.
        /// </summary>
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
            //Rectangles are not top left based, they are center based - copy the rect
            OxyRect unityRect = ConvertRectToUnitySpaceRect(rect);
            _renderContext.DrawRectangle(unityRect, fill, stroke, thickness);
        }

        /// <summary>
        /// Rebuilds both corners from the center and half-sizes, then flips each against
        /// _maskHeight. Example: with _maskHeight 300, a rect with center Y 60 and height 20 has
        /// corners at Y 50 and 70, which become 250 and 230, so the two corners swap vertical
        /// order.
        /// </summary>
        private OxyRect ConvertRectToUnitySpaceRect(OxyRect rect)
        {
            _point1 = new ScreenPoint(rect.Center.X - (rect.Width / 2), rect.Center.Y - (rect.Height / 2));

            _point2 = new ScreenPoint(rect.Center.X + (rect.Width / 2), rect.Center.Y + (rect.Height / 2));

            return new OxyRect(FlipPointVerticalMask(_point1), FlipPointVerticalMask(_point2));
        }

        public override void CleanUp()
        {
            _renderContext.CleanUp();
        }

        public override void DrawImage(OxyImage source, double srcX, double srcY, double srcWidth, double srcHeight, double destX, double destY, double destWidth, double destHeight, double opacity, bool interpolate)
        {
            // Destination coordinates are forwarded without any vertical flip.
            _renderContext.DrawImage(source, srcX, srcY, srcWidth, srcHeight, destX, destY, destWidth, destHeight, opacity, interpolate);
        }

        public override bool SetClip(OxyRect clippingRect)
        {
            // The clipping rectangle is forwarded in OxyPlot coordinates, without flipping.
            return _renderContext.SetClip(clippingRect);
        }

        public override void ResetClip()
        {
            _renderContext.ResetClip();
        }

        /// <summary>
        /// ToArray works on a new array, so the caller's list is left unchanged. ScreenPoint is a
        /// value type, so each flipped point must be written back into the array.
        /// </summary>
        private IList<ScreenPoint> ConvertToUnityPoints(IList<ScreenPoint> points)
        {
            ScreenPoint[] unityPoints = points.ToArray();
            for (int i = 0; i < unityPoints.Length; i++)
            {
                ScreenPoint unityPoint = unityPoints[i]; 
                unityPoint = FlipPointVertical(unityPoint);
                unityPoints[i] = unityPoint;
            }

            return unityPoints;
        }

        private ScreenPoint FlipPointVertical(ScreenPoint point)
        {
            return new ScreenPoint(point.X, _canvasHeight - point.Y);
        }

        private ScreenPoint FlipPointVerticalMask(ScreenPoint point)
        {
            return new ScreenPoint(point.X, _maskHeight - point.Y);
        }
    }
}
