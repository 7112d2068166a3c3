/*
 * Static helpers that paint values into the rectangles of PDF form fields on an XGraphics surface:
 * text, PNG images from a folder, and a dive graph. Text drawing reads the font name and size from
 * the field's appearance string, shrinks the font until the string fits the field, and anchors it
 * by the field's /Q alignment value. Images are scaled to fit while keeping their aspect ratio,
 * and are aligned the same way. When the application is playing, graphs are rendered through a
 * Unity render texture and finish through a callback. Otherwise they are rendered synchronously
 * into a 150 DPI bitmap. Both paths end as an image stretched over the field rectangle.
 */
using System;
using System.IO;
using System.Linq;
using PdfSharpCore.Drawing;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using UnityEngine;
using Assets.Scripts.Printing.Printer.PrintableOxyplot;
using Assets.OxyPlot.Scripts.PrintableOxyplot;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphRender;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphRender.GraphOffscreenCameraRender;
using PdfSharpCore.Fonts;
using VectrosityGraphInstructionRendererMonobehaviour = Assets.QuabeRix.Modules.GraphRender.GraphOffscreenCameraRender.VectrosityGraphInstructionRendererMonobehaviour;


namespace Assets.Scripts.Printing.Printer.Pdf
{
    public static class AnnotationDrawFunctions
    {
        /// <summary>
        /// Used by FitFontToFieldHeight, which shrinks in quarter-point steps; the width fit
        /// shrinks a whole point at a time.
        /// </summary>
        private const float FONT_SIZE_REDUCTION_STEP = 0.25f;
        private const int BITMAP_DPI = 150; // Taken from MS Word
        /// <summary>
        /// A PDF point is 1/72 inch; together with BITMAP_DPI this turns field sizes into bitmap
        /// pixels.
        /// </summary>
        private const int PDF_POINTS_PER_INCH = 72;

        /// <summary>
        /// When non-empty, GetFontFromField uses this name instead of the one parsed from the
        /// field, while keeping the parsed size.
        /// </summary>
        public static string FontNameOverride = string.Empty;

        /// <summary>
        /// Remeasures after each 1-point reduction until the text is narrower than 95% of the field
        /// width or the size is no longer above 3. For example, in a 100-wide field the loop keeps
        /// shrinking while the measured width is 95 or more. At the lower bound the text can still
        /// be wider than the field.
        /// </summary>
        private static XFont FitFontToFieldWidth(XGraphics xGraphics, XFont font, FormField field, string value)
        {
            var fieldSize = GetFieldPixelSize(field);
            var textSize = xGraphics.MeasureString(value, font);
            const float SIZE_MULTIPLIER = 0.95f; // A little bit of buffer to avoid touching the edges.
            while (textSize.Width >= fieldSize.Width * SIZE_MULTIPLIER && font.Size > 3)
            {
                font = new XFont(font.Name, font.Size - 1);
                textSize = xGraphics.MeasureString(value, font);
            }
            return font;
        }

        /// <summary>
        /// Drops the size by 0.25 per step until the measured height is below the field height or
        /// the size is no longer above 3. The string is measured as one line, not as the wrapped
        /// layout.
        /// </summary>
        private static XFont FitFontToFieldHeight(XGraphics xGraphics, XFont font, FormField field, string value)
        {
            var fieldSize = GetFieldPixelSize(field);
            var textSize = xGraphics.MeasureString(value, font);
            while (textSize.Height >= fieldSize.Height && font.Size > 3)
            {
                font = new XFont(font.Name, font.Size - AnnotationDrawFunctions.FONT_SIZE_REDUCTION_STEP);
                textSize = xGraphics.MeasureString(value, font);
            }
            return font;
        }


        /// <summary>
        /// Entry point for text values; both paths log drawing exceptions instead of throwing them.
        /// </summary>
        public static void DrawTextForField(XGraphics xGraphics, FormField field, string value)
        {
            // The multiline bit (0x1000) takes the wrapped path, whatever other flags are set.
            if (((int)field.Field.Flags & 0x1000) != 0) /* Multiline*/
            {
                DrawMultilineTextForField(xGraphics, field, value);
            }
            else
            {
                DrawSingleLineTextForField(xGraphics, field, value);
            }

        }

        /// <summary>
        /// Draws into the field rectangle with XTextFormatter, which wraps the text; only the
        /// single-line height is fitted to the rectangle, and the number of wrapped lines plays no
        /// part in the size.
        /// </summary>
        private static void DrawMultilineTextForField(XGraphics xGraphics, FormField field, string value)
        {

            var font = GetFontFromField(field);
            try
            {
                XRect rect = field.Rect;
                var tf = new PdfSharpCore.Drawing.Layout.XTextFormatter(xGraphics);
                font = FitFontToFieldHeight(xGraphics, font, field, value);
                tf.DrawString(value, font, XBrushes.Black, rect);
            }
            catch (Exception ex)
            {
                Debug.LogError($"PdfSharpDiveLogPdfPrint.DrawMultilineTextForField: Failed with graphics Draw [{ex}]");
            }
        }

        private static void DrawSingleLineTextForField(XGraphics xGraphics, FormField field, string value)
        {
            // The font is read before the try, so an exception while parsing the font string
            // reaches the caller instead of being logged.
            XFont font = GetFontFromField(field);
            try
            {
                // A missing /Q value counts as left alignment (0).
                var alignment = 0;
                if (field != null && field.Alignment != null)
                {
                    alignment = field.Alignment.Value;
                }
                XPoint point = ConvertAlignmentToPoint(alignment, field);
                XStringFormat format = ConvertAlignmentFormat(alignment);

                font = FitFontToFieldWidth(xGraphics, font, field, value);

                xGraphics.DrawString(value, font, XBrushes.Black, point, format);
            }
            catch (Exception ex)
            {
                Debug.LogError($"PdfSharpDiveLogPdfPrint.DrawSingleLineTextForField: Failed with graphics Draw [{ex}]");
            }
        }

        /// <summary>
        /// Parses an appearance string such as "/Helv 12 Tf 0 g" by splitting on spaces. The first
        /// token, minus its leading character, is the name ("Helv"), and the next token is the size
        /// (12). If the first token starts with ".", both positions shift right by one. The method
        /// throws if the string has too few tokens.
        /// </summary>
        private static XFont GetFontFromField(FormField field)
        {
            var split = field.Font.Value.Split(' ');
            int nameOffset = split[0].StartsWith(".") ? 1 : 0;
            int fontSizeOffset = 1 + nameOffset;


            var name = split[nameOffset].Substring(1); // Remove the first / character from the font name.
            if (!String.IsNullOrEmpty(FontNameOverride))
            {
                name = FontNameOverride;
            }

            // A size of 0 in the appearance string (PDF's auto size) parses as 0, which is at most
            // 1, so it becomes 10.
            if (float.TryParse(split[fontSizeOffset], out var fontSize) && fontSize <= 1)
            {
                // This is a problem encountered in the field 'Total_Deco_Stop 1'
                // The rest of the filed does not have a valid font size attached. Defaulting to something reasonable.
                fontSize = 10;
            }
            return new XFont(name, fontSize);
        }
        /// <summary>
        /// Returns the text anchor inside Rect: 0 is the left edge, 1 the centre and 2 the right
        /// edge, all at mid-height; any other value uses the top-left corner.
        /// </summary>
        private static XPoint ConvertAlignmentToPoint(int value, FormField field)
        {
            switch (value)
            {
                case 0:
                    return new XPoint(field.Rect.X, field.Rect.Y + (field.Rect.Height / 2));
                case 1:
                    return new XPoint(field.Rect.X + (field.Rect.Width / 2), field.Rect.Y + (field.Rect.Height / 2));
                case 2:
                    return new XPoint(field.Rect.X + (field.Rect.Width), field.Rect.Y + (field.Rect.Height / 2));
                default:
                    return new XPoint(field.Rect.X, field.Rect.Y);
            }
        }

        /// <summary>
        /// Pairs with ConvertAlignmentToPoint so the anchor point and the string alignment agree;
        /// unknown values fall back to centre-left.
        /// </summary>
        private static XStringFormat ConvertAlignmentFormat(int alignment)
        {
            switch (alignment)
            {
                case 0:
                    return XStringFormats.CenterLeft;
                case 1:
                    return XStringFormats.Center;
                case 2:
                    return XStringFormats.CenterRight;
                default:
                    return XStringFormats.CenterLeft;
            }
        }
        /// <summary>
        /// Width and height of Rect in page units, with no DPI conversion, unlike
        /// GetFieldPixelSizeBMPDPI.
        /// </summary>
        private static XSize GetFieldPixelSize(FormField field)
        {
            return new XSize(field.Rect.Width, field.Rect.Height);
        }

        /// <summary>
        /// An image smaller than the field in both directions is drawn at its own point size.
        /// Otherwise it is scaled so that one side fills the field and the other fits inside it.
        /// </summary>
        private static void DrawImageToFieldKeepingAspectRatio(XGraphics xGraphics, FormField field, XImage image)
        {
            var position = new XPoint(field.Rect.X, field.Rect.Y);
            var imageHeight = image.PointHeight;
            var imageWidth = image.PointWidth;
            var fieldHeight = field.Rect.Height;
            var fieldWidth = field.Rect.Width;

            if (imageWidth < fieldWidth && imageHeight < fieldHeight)
            {
                // Image is smaller than field size box, keep max loaded image dimentions;
                position = GetAlignedPosition(field.Alignment, position, imageWidth, fieldWidth, imageHeight, fieldHeight, field.Field.Flags);
                xGraphics.DrawImage(image, position.X, position.Y, imageWidth, imageHeight);
                return;
            }

            // Example: a 200x100 image (aspect 2) in a 50x50 field gives widthConstrainedWidth 100
            // and heightConstrainedHeight 25; 100 is wider than the field, so the width limits it and it is drawn 50x25.
            double imageAspect = imageWidth / imageHeight;
            double widthConstrainedWidth = fieldHeight * imageAspect;
            double heightConstrainedHeight = fieldWidth / imageAspect;
            // Example for this branch: a 100x200 image (aspect 0.5) in a 50x50 field gives
            // widthConstrainedWidth 25. That is narrower than 50, so the image is drawn 25x50 and
            // shifted horizontally by the alignment.
            if (widthConstrainedWidth < fieldWidth)
            {
                // The image size is constraint by the height of the cell.
                position = GetAlignedPosition(field.Alignment, position, widthConstrainedWidth, fieldWidth, fieldHeight, fieldHeight, field.Field.Flags);
                xGraphics.DrawImage(image, position.X, position.Y, widthConstrainedWidth, fieldHeight);
            }
            else
            {
                // The image size is constrained by the width of the cell.
                position = GetAlignedPosition(field.Alignment, position, fieldWidth, fieldWidth, heightConstrainedHeight, fieldHeight, field.Field.Flags);
                xGraphics.DrawImage(image, position.X, position.Y, fieldWidth, heightConstrainedHeight);
            }
        }

        /// <summary>
        /// Shifts the field's top-left position by the alignment; XPoint is a struct, so callers
        /// must use the returned value.
        /// </summary>
        private static XPoint GetAlignedPosition(PdfSharpCore.Pdf.PdfInteger fieldAlignment, XPoint position, double imageWidth, double fieldWidth, double imageHeight, double fieldHeight, PdfSharpCore.Pdf.AcroForms.PdfAcroFieldFlags fieldFlags)
        {
            // Vertical centring is skipped only when the flags equal exactly 0x1000; a multiline
            // field with any other flag also set is still centred. For example, a 20-high image in
            // a 50-high field moves down by 15.
            if ((int)fieldFlags != 0x1000)
            {
                position.Y += (fieldHeight / 2) - (imageHeight / 2); // Vertically align the images by default
            }
            // Without a /Q value, only the vertical offset applies.
            if (fieldAlignment == null)
            {
                return position;
            }
            if (fieldAlignment.Value == 2)
            {
                // Align right
                position.X += fieldWidth - imageWidth;
                return position;
            }

            if (fieldAlignment.Value == 1)
            {
                // Align center
                position.X += (fieldWidth / 2) - (imageWidth / 2);
                return position;
            }

            // Align left (0) is default, no need to do anything more.
            return position;

        }

        /// <summary>
        /// Returns an empty string on success or when value is empty; otherwise it returns an error
        /// message that is also logged.
        /// </summary>
        public static string DrawImageForField(XGraphics xGraphics, FormField field, string value, string imageFolder)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }
            // value names a PNG without its extension; for example, folder "img" and value "logo"
            // give "img/logo.png" where the separator is '/'.
            var fullPath = $"{imageFolder}{Path.DirectorySeparatorChar}{value}.png";
            if (!File.Exists(fullPath))
            {
                var message = $"DrawImageForField[{field.Title}]: Image {value} does not exist";
                Debug.LogError(message);
                return message;
            }
            try
            {
                var image = XImage.FromFile(fullPath);
                DrawImageToFieldKeepingAspectRatio(xGraphics, field, image);
            }
            catch (Exception)
            {
                var message = $"DrawImageForField[{field.Title}]: Image {value} failed to load";
                Debug.LogError(message);
                return message;
            }
            return string.Empty;
        }



        /// <summary>
        /// Maps /Q values 0, 1 and 2 onto near, centre and far alignment, changing the given format
        /// instance in place. Non-integer items and other values leave the format as it is.
        /// </summary>
        private static XStringFormat AdjustFormat(XStringFormat format, PdfSharpCore.Pdf.PdfItem alignment)
        {
            if (alignment is PdfSharpCore.Pdf.PdfInteger value)
            {
                switch (value.Value)
                {
                    case 0:
                        format.Alignment = XStringAlignment.Near;
                        break;
                    case 1:
                        format.Alignment = XStringAlignment.Center;
                        break;
                    case 2:
                        format.Alignment = XStringAlignment.Far;
                        break;
                }
            }
            return format;
        }

        /// <summary>
        /// Turns an appearance string into an XFont. It returns null for a null string and Arial 10
        /// when the size token is not a number, and it uses size 30 when the size is 0.
        /// </summary>
        private static XFont FontFromPdfFont(PdfSharpCore.Pdf.PdfString font)
        {
            var options = new XPdfFontOptions(PdfSharpCore.Pdf.PdfFontEncoding.WinAnsi);
            if (font == null)
            {
                return null;
            }
            var split = font.Value.Split(' ');
            var fontName = split[0].Replace("/", string.Empty);
            if (!double.TryParse(split[1], out var fontSize))
            {
                return new XFont("Arial", 10);
            }
            if (fontSize == 0)
            {
                fontSize = 30;
            }
            // For example, "/Arial,Bold,Italic 9 Tf" gives name "Arial" and extra "Bold,Italic",
            // which are recombined below into "Arial,Bold,Italic".
            var ops = fontName.Split(',');
            var name = ops[0];
            // HACK: This is since "Italic" or "Bold" or "Bold,Italic" could be added to the end of the font expression and they can be used together in sequence or alone.
            var extra = string.Join(",", ops.Reverse().Take(ops.Count() - 1).Reverse());
            // Matches the whole token, including any comma suffix, so the short names are mapped
            // only when they stand alone; for example, "HeBo" becomes "Helvetica,Bold".
            switch (fontName)
            {
                case "Helv":
                    name = "Helvetica";
                    break;
                case "HeBO":
                    name = "Helvetica";
                    extra = "Bold,Italic";
                    break;
                case "HeBo":
                    name = "Helvetica";
                    extra = "Bold";
                    break;
                case "HeOb":
                    name = "Helvetica";
                    extra = "Italic";
                    break;
                case "TiRo":
                    name = "Times";
                    break;
                case "TiBI":
                    name = "Times";
                    extra = "Bold,Italic";
                    break;
                case "TiIt":
                    name = "Times";
                    extra = "Italic";
                    break;
                case "TiBo":
                    name = "Times";
                    extra = "Bold";
                    break;
                case "Cour":
                    name = "Courier New";
                    break;
                case "CoBo":
                    name = "Courier New";
                    extra = "Bold";
                    break;
                case "CoOb":
                    name = "Courier New";
                    extra = "Italic";
                    break;
                case "CoBO":
                    name = "Courier New";
                    extra = "Bold,Italic";
                    break;
                case "Symb":
                    name = "Symbol";
                    break;
                case "CourierNew":
                    name = "Courier New";
                    break;
            }

            if (!string.IsNullOrEmpty(extra))
            {
                name = string.Join(",", new string[] { name, extra });
            }


            // The style is always Regular here; bold and italic travel only inside the name
            // string. If the font cannot be created, Helvetica at the same size is used.
            try
            {
                return new XFont(name, fontSize, XFontStyle.Regular, options);
            }
            catch
            {
                return new XFont("Helvetica", fontSize, XFontStyle.Regular, options);
            }
        }

        /// <summary>
        /// Reads the colour operator at the end of the appearance string: "0.5 g" gives a 50% grey
        /// brush and "1 0 0 rg" gives RGB (255, 0, 0). A null string, any other operator or
        /// unparsable numbers give black.
        /// </summary>
        private static XBrush BrushFromPdfFont(PdfSharpCore.Pdf.PdfString font)
        {
            if (font != null)
            {
                var split = font.Value.Split(' ');

                switch (split.Last())
                {
                    case "g":
                        if (double.TryParse(split[split.Count() - 2], out var gray))
                        {
                            return new XSolidBrush(XColor.FromGrayScale(gray));
                        }
                        break;
                    case "rg":
                        double r;
                        double g;
                        double b;
                        bool[] parsed = new bool[3];
                        if (split.Count() >= 4)
                        {
                            parsed[0] = double.TryParse(split[split.Count() - 4], out r);
                            parsed[1] = double.TryParse(split[split.Count() - 3], out g);
                            parsed[2] = double.TryParse(split[split.Count() - 2], out b);
                            if (parsed.All(v => v))
                            {
                                // Components are multiplied by 255 and truncated, so 0.5 becomes
                                // 127.
                                return new XSolidBrush(XColor.FromArgb((int)(255 * r), (int)(255 * g), (int)(255 * b)));
                            }
                        }
                        break;
                }
            }

            return XBrushes.Black;
        }


        /// <summary>
        /// In play mode the graph is drawn asynchronously and onGraphComplete runs from the render
        /// callback. Outside play mode it is drawn synchronously, and onGraphComplete runs whether
        /// or not drawing succeeded. Exceptions are caught only on the synchronous path.
        /// </summary>
        public static void DrawGraphForField(XGraphics xGraphics, FormField field, Assets.Scripts.Printing.Model.DiveLogPrintingModel diveLogPrintingModel, Action onGraphComplete)
        {
            if (Application.isPlaying)
            {
                AnnotationDrawFunctions.RuntimeDrawGraphForField(xGraphics, field, diveLogPrintingModel, () =>
                {
                    onGraphComplete?.Invoke();
                });
            }
            else
            {
                try
                {
                    DrawBitmapGraph(xGraphics, field, diveLogPrintingModel.PrintableDiveLogPlotModel);
                    onGraphComplete?.Invoke();
                }
                catch (Exception ex)
                {
                    Debug.Log("Failed to draw graph with error " + ex.Message);
                    onGraphComplete?.Invoke();
                }
            }
        }

        /// <summary>
        /// Null image bytes are replaced by an empty array before decoding.
        /// </summary>
        private static void RuntimeDrawGraphForField(XGraphics xGraphics, FormField field, Assets.Scripts.Printing.Model.DiveLogPrintingModel diveLogPrintingModel, Action completeCallback)
        {
            AnnotationDrawFunctions.RenderGraph(diveLogPrintingModel, field, (byte[] bytes) =>
            {
                XImage imageField = AnnotationDrawFunctions.ConvertPNGBytestoXImage(bytes ?? new byte[0]);
                xGraphics.DrawImage(imageField, field.Rect);
                completeCallback?.Invoke();
            });
        }

        private static XImage ConvertPNGBytestoXImage(byte[] pngBytes)
        {
            var memStream = new MemoryStream(pngBytes);
            var data = XImage.FromStream(() => memStream);
            memStream.Close();
            return data;
        }


        /// <summary>
        /// Renders the plot into a render texture whose size is the field size times GraphScale;
        /// for example, a 200x100 field with GraphScale 2 gives 400x200 pixels. The PNG bytes are
        /// passed to onRenderComplete once the renderer signals completion. A
        /// VectrosityGraphInstructionRendererMonobehaviour must exist in the scene, because
        /// FindObjectOfType returns null when there is none.
        /// </summary>
        private static void RenderGraph(Assets.Scripts.Printing.Model.DiveLogPrintingModel diveLogPrintingModel, FormField field, Action<byte[]> onRenderComplete)
        {
            var fieldPixelSize = AnnotationDrawFunctions.GetFieldPixelSize(field);
            var width = (int)(fieldPixelSize.Width * diveLogPrintingModel.PrintableDiveLogPlotModel.GraphScale);
            var height = (int)(fieldPixelSize.Height * diveLogPrintingModel.PrintableDiveLogPlotModel.GraphScale);
            var plotModel = diveLogPrintingModel.PrintableDiveLogPlotModel.PlotModel;
            var vectrosityInstance = UnityEngine.Object.FindObjectOfType<VectrosityGraphInstructionRendererMonobehaviour>();
            vectrosityInstance.Init();
            var PDfRenderTexture = new RenderTexture(width, height, 24, RenderTextureFormat.ARGB32);
            PDfRenderTexture.Create();
            // These assignments change the shared PlotModel object, so they remain after this
            // render.
            plotModel.RenderingDecorator = rc2 => new UnityRenderingDecorator(rc2, height, height);
            plotModel.Background = OxyColors.White;
            vectrosityInstance.Render(diveLogPrintingModel.diveId, plotModel, PDfRenderTexture, () =>
            {
                // The texture is read back at the same width and height and encoded as PNG before
                // the callback runs.
                var encodedImage = RenderTextureCapture.ToTexture2D(PDfRenderTexture, width, height).EncodeToPNG();
                onRenderComplete(encodedImage);
            });
        }

        /// <summary>
        /// Converts point sizes to pixels at 150 DPI and truncates the result: a 72-point-wide
        /// field becomes 150 pixels, and a 100-point one becomes 208.
        /// </summary>
        private static XSize GetFieldPixelSizeBMPDPI(FormField field)
        {
            var size = new XSize();
            size.Width = (int)(field.Rect.Width * BITMAP_DPI / PDF_POINTS_PER_INCH);
            size.Height = (int)(field.Rect.Height * BITMAP_DPI / PDF_POINTS_PER_INCH);
            return size;
        }

        private static System.Drawing.Font XFontToSystemDrawingFont(XFont font)
        {
            return new System.Drawing.Font(font.Name, (float)font.Size);
        }

        /// <summary>
        /// Renders the OxyPlot model off-screen at 150 DPI and draws the bitmap scaled into Rect,
        /// so the image has about twice as many pixels per side as the field has points.
        /// </summary>
        private static void DrawBitmapGraph(XGraphics xGraphics, FormField field, PrintableDiveLogPlotModel printableDiveLogPlotModel)
        {
            var size = GetFieldPixelSizeBMPDPI(field);
            var font = FontFromPdfFont(field.Font);
            var bufferedGraphicContext = new BitmapPrinterRenderContext((int)size.Width, (int)size.Height, BITMAP_DPI);
            // The size of the field's appearance font becomes the plot's default text size, so the
            // field needs an appearance string here.
            printableDiveLogPlotModel.PlotModel.DefaultFontSize = font.Size;
            ((IPlotModel)printableDiveLogPlotModel.PlotModel).Update(true);
            ((IPlotModel)printableDiveLogPlotModel.PlotModel).Render(bufferedGraphicContext, size.Width, size.Height);
            var bytes = bufferedGraphicContext.getBytes();
            var stream = new MemoryStream(bytes);

            // The bitmap bytes are decoded from memory and stretched to Rect.
            var image = XImage.FromStream(() => stream);
            stream.Close();
            xGraphics.DrawImage(image, field.Rect);
        }

    }
}
