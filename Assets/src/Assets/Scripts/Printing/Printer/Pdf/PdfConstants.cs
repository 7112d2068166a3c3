/*
 * Shared font defaults and size limits for PDF text, with sizes in points.
 */
namespace Assets.Scripts.Printing.Printer.Pdf
{
    public class PdfConstants
    {
        public const int DEFAULT_FONT_SIZE = 10;
        public const string DEFAULT_FONT_NAME = "Arial Unicode";
        public const int MIN_FONT_SIZE = 3;
        public const int MAX_FONT_SIZE = 30;
    }
}
