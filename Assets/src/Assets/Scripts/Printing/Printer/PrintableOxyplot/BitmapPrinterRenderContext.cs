/*
 * Carries out OxyPlot's drawing calls on a SkiaSharp canvas over a white bitmap. Coordinates are
 * used as given, in pixels, while stroke widths, dash lengths and font sizes are multiplied by
 * dpi/72. Clipping uses the canvas save stack, so each SetClip must be paired with a ResetClip.
 * The context owns the canvas and bitmap and frees them on Dispose, and getBytes must be called
 * before that.
 */
using System;
using System.Collections.Generic;
using OxyPlot;
using SkiaSharp;

namespace Assets.Scripts.Printing.Printer.PrintableOxyplot
{
    /// <summary>
    /// Draws an OxyPlot model into an offscreen bitmap of the given pixel size, so a printed page
    /// can place the graph as an image; getBytes gives it as PNG. The dpi scales points (font sizes
    /// and line widths) to pixels.
    /// </summary>
    public class BitmapPrinterRenderContext : RenderContextBase, IDisposable
    {
        private const double PointsPerInch = 72;

        private readonly SKBitmap _bitmap;
        private readonly SKCanvas _canvas;
        private readonly float _scale;

        public BitmapPrinterRenderContext(int width, int height, int dpi)
        {
            // A zero or negative size is raised to 1 pixel, so SKBitmap always gets a usable size.
            _bitmap = new SKBitmap(Math.Max(width, 1), Math.Max(height, 1));
            _canvas = new SKCanvas(_bitmap);
            // A white background makes unpainted areas print as paper rather than as transparency.
            _canvas.Clear(SKColors.White);
            // For example, dpi 300 gives a scale of about 4.17, so a line of width 1 is about 4.17
            // pixels wide.
            _scale = (float)(dpi / PointsPerInch);
            RendersToScreen = false;
        }

        public byte[] getBytes()
        {
            // Flush pushes any pending drawing into the bitmap before it is encoded.
            _canvas.Flush();
            using (var image = SKImage.FromBitmap(_bitmap))
            using (var data = image.Encode(SKEncodedImageFormat.Png, 100))
            {
                return data.ToArray();
            }
        }

        public override void DrawLine(IList<ScreenPoint> points, OxyColor stroke, double thickness, double[] dashArray,
            LineJoin lineJoin, bool aliased)
        {
            // Fewer than two points, an invisible colour or a non-positive width draw nothing.
            if (points.Count < 2 || stroke.IsInvisible() || thickness <= 0)
            {
                return;
            }

            using (var paint = StrokePaint(stroke, thickness, dashArray, aliased))
            using (var path = ToPath(points, false))
            {
                _canvas.DrawPath(path, paint);
            }
        }

        public override void DrawPolygon(IList<ScreenPoint> points, OxyColor fill, OxyColor stroke, double thickness,
            double[] dashArray, LineJoin lineJoin, bool aliased)
        {
            // Fewer than two points draw nothing. The fill is painted before the stroke, so the
            // outline stays on top.
            if (points.Count < 2)
            {
                return;
            }

            using (var path = ToPath(points, true))
            {
                if (fill.IsVisible())
                {
                    using (var paint = new SKPaint { Color = ToColor(fill), Style = SKPaintStyle.Fill, IsAntialias = !aliased })
                    {
                        _canvas.DrawPath(path, paint);
                    }
                }

                if (stroke.IsVisible() && thickness > 0)
                {
                    using (var paint = StrokePaint(stroke, thickness, dashArray, aliased))
                    {
                        _canvas.DrawPath(path, paint);
                    }
                }
            }
        }

        public override void DrawText(ScreenPoint p, string text, OxyColor fill, string fontFamily, double fontSize,
            double fontWeight, double rotate, HorizontalAlignment halign, VerticalAlignment valign, OxySize? maxSize)
        {
            if (string.IsNullOrEmpty(text) || fill.IsInvisible())
            {
                return;
            }

            using (var paint = TextPaint(fontFamily, fontSize, fontWeight))
            {
                paint.Color = ToColor(fill);
                // For multi-line text, the width is that of the widest line and the height is the
                // font spacing times the line count.
                var lines = text.Split('\n');
                var lineHeight = paint.FontSpacing;
                var width = 0f;
                foreach (var line in lines)
                {
                    width = Math.Max(width, paint.MeasureText(line));
                }

                var height = lineHeight * lines.Length;
                // These offsets align the text block to p: Center shifts it left by half its width
                // and Right by the full width, and Middle and Bottom do the same upwards. For
                // example, a width of 40 centred gives dx -20.
                var dx = halign == HorizontalAlignment.Center ? -width / 2 : halign == HorizontalAlignment.Right ? -width : 0;
                var dy = valign == VerticalAlignment.Middle ? -height / 2 : valign == VerticalAlignment.Bottom ? -height : 0;

                // Translating before rotating makes the text turn about p. Save and Restore undo
                // both steps after drawing.
                _canvas.Save();
                _canvas.Translate((float)p.X, (float)p.Y);
                _canvas.RotateDegrees((float)rotate);
                for (var i = 0; i < lines.Length; i++)
                {
                    // Skia places text on its baseline, so subtracting the negative ascent puts
                    // the top of the first line at dy.
                    _canvas.DrawText(lines[i], dx, dy + lineHeight * i - paint.FontMetrics.Ascent, paint);
                }

                _canvas.Restore();
            }
        }

        public override OxySize MeasureText(string text, string fontFamily, double fontSize, double fontWeight)
        {
            if (string.IsNullOrEmpty(text))
            {
                return OxySize.Empty;
            }

            using (var paint = TextPaint(fontFamily, fontSize, fontWeight))
            {
                var lines = text.Split('\n');
                var width = 0f;
                foreach (var line in lines)
                {
                    width = Math.Max(width, paint.MeasureText(line));
                }

                // Measurement uses the same paint and line rules as DrawText, so layout and
                // drawing agree.
                return new OxySize(width, paint.FontSpacing * lines.Length);
            }
        }

        public override bool SetClip(OxyRect rect)
        {
            // Each call pushes a canvas state that ResetClip pops, and nested clips intersect.
            _canvas.Save();
            _canvas.ClipRect(new SKRect((float)rect.Left, (float)rect.Top, (float)rect.Right, (float)rect.Bottom));
            return true;
        }

        public override void ResetClip()
        {
            _canvas.Restore();
        }

        public void Dispose()
        {
            // The canvas is released before the bitmap it draws into.
            _canvas.Dispose();
            _bitmap.Dispose();
        }

        private SKPaint StrokePaint(OxyColor stroke, double thickness, double[] dashArray, bool aliased)
        {
            var paint = new SKPaint
            {
                Color = ToColor(stroke),
                Style = SKPaintStyle.Stroke,
                StrokeWidth = (float)thickness * _scale,
                IsAntialias = !aliased
            };
            // A dash pattern needs at least two entries, and an odd count drops its last entry to
            // keep on/off pairs whole, so [4,2,1] becomes [4,2]. Each entry is scaled by the
            // thickness and the dpi scale, so dashes grow with line width.
            if (dashArray != null && dashArray.Length > 1)
            {
                var intervals = new float[dashArray.Length - dashArray.Length % 2];
                for (var i = 0; i < intervals.Length; i++)
                {
                    intervals[i] = (float)(dashArray[i] * thickness * _scale);
                }

                paint.PathEffect = SKPathEffect.CreateDash(intervals, 0);
            }

            return paint;
        }

        private SKPaint TextPaint(string fontFamily, double fontSize, double fontWeight)
        {
            // Only two weights are used: anything at or above bold is drawn bold, and everything
            // else is normal.
            var weight = fontWeight >= FontWeights.Bold ? SKFontStyleWeight.Bold : SKFontStyleWeight.Normal;
            return new SKPaint
            {
                Typeface = SKTypeface.FromFamilyName(fontFamily, weight, SKFontStyleWidth.Normal, SKFontStyleSlant.Upright),
                TextSize = (float)fontSize * _scale,
                IsAntialias = true
            };
        }

        private static SKPath ToPath(IList<ScreenPoint> points, bool close)
        {
            var path = new SKPath();
            // Both callers ensure at least two points before this runs. The first point starts the
            // path.
            path.MoveTo((float)points[0].X, (float)points[0].Y);
            for (var i = 1; i < points.Count; i++)
            {
                path.LineTo((float)points[i].X, (float)points[i].Y);
            }

            if (close)
            {
                path.Close();
            }

            return path;
        }

        private static SKColor ToColor(OxyColor colour)
        {
            // OxyColor and SKColor both use 0..255 channels, so the values copy across directly;
            // SKColor takes alpha last.
            return new SKColor(colour.R, colour.G, colour.B, colour.A);
        }
    }
}
