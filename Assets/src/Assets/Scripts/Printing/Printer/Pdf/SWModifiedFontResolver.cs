using System.Collections.Generic;
using System.Reflection;
using PdfSharpCore.Internal;
using PdfSharpCore.Utils;

namespace Assets.Scripts.Printing.Printer.Pdf
{
    /// <summary>
    /// PdfSharpCore's system font resolver with its table of installed font families made public.
    /// </summary>
    public class SWModifiedFontResolver : FontResolver
    {
        public static Dictionary<string, FontFamilyModel> InstalledFonts =>
            (Dictionary<string, FontFamilyModel>)typeof(FontResolver).GetField("InstalledFonts", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
    }
}
