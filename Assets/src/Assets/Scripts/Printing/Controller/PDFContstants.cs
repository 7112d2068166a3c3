namespace Assets.Scripts.Printing.Controller
{
    /// <summary>
    /// File extensions of PDF files, without the leading dot.
    /// </summary>
    public static class PDFContstants
    {
        public static readonly string[] PdfExtensionsArray = { "pdf" };
    }
}
