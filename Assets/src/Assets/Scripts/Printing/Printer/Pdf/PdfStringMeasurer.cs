/*
 * Measures how much space a string needs when drawn with PdfSharpCore, honouring explicit line
 * breaks and word wrapping within a maximum width. The string is split into lines, and each line
 * is measured with MeasureString plus the font's extra leading. A line wider than the limit is
 * re-measured through GetSplittedLineCount, which greedily packs space-separated words into lines
 * that fit. The result is the widest line by the sum of all line heights.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PdfSharpCore.Drawing;

namespace Assets.Scripts.Printing.Printer.Pdf
{
    /// <summary>
    /// Extended graphics to be capable of splitting '\n' and wrapping words with extended graphis context.
    /// </summary>
    public static class PdfStringMeasurer
    {
        /// <summary>
        /// Takes into account the additional line elements.
        /// (Don't see it in PdfSharp, only MigraDoc),
        /// Takes into account the newline character ('\n').
        /// </summary>
        public static XSize MeasurePdfStringWithNewLines(this XGraphics gfx, string content, XFont font,
            double maxWidth)
        {
            // A null or empty content yields a zero size.
            var unNullString = content ?? string.Empty;
            if (string.IsNullOrEmpty(unNullString))
            {
                return new XSize();
            }

            // Both Unix and Windows line endings start a new line; empty lines are kept and still
            // add height.
            var splits = content.Split(new List<string>() {"\n", "\r\n"}.ToArray(),
                StringSplitOptions.None);

            Func<string, XFont, XSize> measPdfSharp = (ct, ft) =>
            {
                var sizes = gfx.MeasureString(ct, ft);
                var cellSpace = font.FontFamily.GetLineSpacing(font.Style);
                var lineSpace = cellSpace - font.FontFamily.GetCellAscent(font.Style) -
                                font.FontFamily.GetCellDescent(font.Style);
                // This is the font's external leading, the part of the line spacing beyond ascent
                // plus descent, scaled to the font height.
                double lineSpacing = font.GetHeight() * lineSpace / cellSpace;
                sizes.Height += lineSpacing;
                if (sizes.Width > maxWidth)
                {
                    var lineCount = gfx.GetSplittedLineCount(ct, ft, maxWidth);
                    // For example, a line that wraps into 3 lines gets 3 font heights plus one
                    // leading, and its width is clamped to maxWidth.
                    sizes.Height = lineCount * font.GetHeight() + lineSpacing;
                    sizes.Width = maxWidth;
                }

                return sizes;
            };

            //adds the sizes and return the accumulated size.
            var itemSizes = splits.Select(c => measPdfSharp(c, font));
            // Lines stack vertically, so heights add up while the width is that of the widest
            // line.
            return new XSize(itemSizes.Max(w => w.Width), itemSizes.Sum(h => h.Height));
        }

        /// <summary>
        /// Takes into account words splitting
        /// </summary>
        static int GetSplittedLineCount(this XGraphics gfx, string content, XFont font,
            double maxWidth)
        {
            // The packer starts with one empty line, and each word is either joined to the last
            // line with a space or starts a new line. Empty words from consecutive spaces are
            // measured as a single space.
            Func<string, IList<string>> listFor = (val) => new List<string>() {val};
            Func<string, bool> isEmpty = (str) => string.IsNullOrEmpty(str);
            Func<string, string> wrapStr = (str) => isEmpty(str) ? " " : str;
            Func<string, string, bool> canFitText =
                (t1, t2) => gfx.MeasureString(
                    $"{(isEmpty(t1) ? string.Empty : t1 + " ")}{wrapStr(t2)}", font).Width <=
                            maxWidth;

            Func<IList<string>, string, IList<string>> appendtoLast = (list, val) =>
                list.Take(list.Count - 1).Concat(
                    listFor($"{(isEmpty(list.Last()) ? string.Empty : list.Last() + " ")}{wrapStr(val)}")).ToList();

            // For example, if "aa bb" fits but "aa bb cc" does not, "aa bb cc" packs to ["aa bb",
            // "cc"] and returns 2. A word wider than maxWidth still gets a line of its own; if it
            // is the first word, the initial empty line stays and is counted as well.
            return content.Split(' ').Aggregate(listFor(string.Empty), (lfeed, next) =>
                canFitText(lfeed.Last(), next)
                    ? appendtoLast(lfeed, next)
                    : lfeed.Concat(listFor(next)).ToList(), (list) => list.Count());
        }
    }
}
