/*
 * Holds one form field's drawing rectangle, name, appearance string and alignment, built from a
 * widget annotation and optionally linked to its AcroForm field. Coordinates are converted from
 * PDF's bottom-up page space to top-down drawing space. Font and alignment come from the
 * annotation first, and the linked field fills in only what the annotation lacks.
 */
using Assets.Scripts.Printing.Model;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphRender.GraphOffscreenCameraRender;
using OxyPlot;
using PdfSharpCore.Drawing;
using PdfSharpCore.Fonts;
using PdfSharpCore.Pdf;
using PdfSharpCore.Pdf.AcroForms;
using PdfSharpCore.Pdf.Annotations;
using PdfSharpCore.Pdf.IO;
using UnityEngine;

namespace Assets.Scripts.Printing.Printer.Pdf
{
    public class FormField
    {
        public XRect Rect;
        public string Title;
        public PdfString Font;
        public PdfInteger Alignment;
        private PdfAcroField _field;
        /// <summary>
        /// Setting a non-null field copies its /DA and /Q only into Font and Alignment values that
        /// are still null.
        /// </summary>
        public PdfAcroField Field
        {
            get => _field; set
            {
                _field = value;
                if (_field != null)
                {
                    this.SetFontAndAlignment(_field);
                }
            }
        }

        public FormField(string title, PdfAnnotation annotation, PdfPage page)
        {
            Title = title;

            var rect = annotation.Rectangle;
            this.Rect = new XRect(rect.X1, rect.Y1, Mathf.Abs((float)rect.Width), Mathf.Abs((float)rect.Height));
            // For example, on an 842-high page, a rectangle with Y1 100 and height 20 gets Y 722.
            this.Rect.Y = page.Height - this.Rect.Y - rect.Height; // Compansete for difference in coordinate system. this "Wont be correct!" if the rectangle height is negative
            this.SetFontAndAlignment(annotation);

        }

        /// <summary>
        /// /DA is the default appearance string and /Q the alignment (0 left, 1 centre, 2 right);
        /// values already set are kept, so the first source that supplies one wins.
        /// </summary>
        private void SetFontAndAlignment(PdfDictionary item)
        {
            if (Font == null)
            {
                Font = item.Elements["/DA"] as PdfString;
            }
            if (Alignment == null)
            {
                Alignment = item.Elements["/Q"] as PdfInteger;
            }
        }
    }
}
