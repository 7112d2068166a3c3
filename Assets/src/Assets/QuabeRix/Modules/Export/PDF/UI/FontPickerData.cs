using Assets.Scripts.Printing.Printer.Pdf;
using I2.Loc;
using PdfSharpCore.Drawing;
using PdfSharpCore.Fonts;
using PdfSharpCore.Internal;
using UnityEngine;

using System.Linq;

namespace Assets.QuabeRix.Modules.Export.PDF.UI
{
    /// <summary>
    /// Holds the installed font list for PDF export and the user's chosen font, stored in
    /// PlayerPrefs.
    /// </summary>
    public static class FontPickerData
    {
        private const string PREF_PDF_FONT = "pdf_font";

        public static SWModifiedFontResolver FontResolver { get; set; } = new SWModifiedFontResolver();

        public static string[] FontNames { get; private set; }

        public static void InitFontResolver()
        {
            // PdfSharpCore resolves fonts through this global resolver, so this must run before
            // any XFont is created, including the checks in IsFontCompatbile.
            GlobalFontSettings.FontResolver = FontResolver;
        }

        //Check this when you need the font list -- It could be changed due to external
        //font installations
        public static void UpdateFonts()
        {
            // Rebuilds FontNames, so callers must run this before reading FontNames, FilterFonts
            // or the default candidate.
            InitalizeFonts();
        }

        private static string[] InitalizeFonts()
        {
            try
            {
                FontNames = SWModifiedFontResolver.InstalledFonts
                    .Where(style => IsFontCompatbile(style.Value.Name))
                    .Where(style => style.Value.IsStyleAvailable(XFontStyle.Regular))
                    .Select(font => font.Value.Name)
                    .ToArray();
            }
            catch
            {
                // On any failure the list holds one localized placeholder, so callers never get an
                // empty array from this path.
                FontNames = new string[] { ScriptLocalization.dive_details.not_available };
            }
            return FontNames;
        }

        private static bool IsFontCompatbile(string fontName)
        {
            try
            {
                // A font is kept only if PdfSharpCore can build it without throwing.
                XFont test = new XFont(fontName, 10);
                return test != null;
            }
            catch
            {
                return false;
            }
        }

        public static void SetPdfPickedFont(string fontName)
        {
            PlayerPrefs.SetString(PREF_PDF_FONT, fontName);
        }

        public static string GetPdfPickedFont()
        {
            // The default is worked out on every call, since it is both the PlayerPrefs fallback
            // and the replacement for sentinel values.
            string defaultFont = GetDefaultCandidateFont();

            string font = PlayerPrefs.GetString(PREF_PDF_FONT, defaultFont);
            // When the default lookup failed, the stored choice is overridden by the sentinel
            // default.
            if (string.IsNullOrEmpty(font) ||
                defaultFont == "SELECTED FONT" ||
                defaultFont == "NOT_FOUND")
            {
                font = defaultFont;
            }
            return font;
        }

        public static string GetDefaultCandidateFont()
        {
            try
            {
                string candidate = null;

                //arial unicode considered default as it has hieroglyphic support | Arial Unicode.ttf in windows
                candidate = GetClosestFontFromFilter("arial unicode");
                //if we have that we are happy our pdf renderng software can draw!
                if (candidate == null)
                {
                    //we try differen combinations until this one finally works or we throw an exception
                    candidate = GetClosestFontFromFilter("arialuni") ??
                                GetClosestFontFromFilter("unic") ??
                                GetClosestFontFromFilter("unicode") ??
                                GetClosestFontFromFilter("arial") ??
                                FontNames.First();
                }
                return candidate;
            }
            catch
            {
                // This also covers FontNames being null because UpdateFonts has not yet run.
                return "NOT_FOUND"; //not_available... -- just in case...
            }
        }

        public static FontFamilyModel GetFontFamilyFromFontName(string fontName)
        {
            // With no match, FirstOrDefault gives a default pair whose Value is null, so the
            // caller gets null.
            return SWModifiedFontResolver.InstalledFonts.Where(font => (font.Value.Name == fontName)).FirstOrDefault().Value;
        }

        public static string GetPathFromFileFontName(string fontName)
        {
            return GetFontFamilyFromFontName(fontName).FontFiles.Where(style => (style.Key == XFontStyle.Regular)).FirstOrDefault().Value;
        }

        public static string[] FilterFonts(string filter)
        {
            // Matching is a case-insensitive substring test on the font names.
            return FontNames.Where(font => (font.ToLower().Contains(filter.ToLower()))).ToArray();
        }

        public static string GetClosestFontFromFilter(string filter)
        {
            string[] typeFaces = FilterFonts(filter);
            //if the list is 0 we know the font cant be satisfied and therefore we cant return anything considered default
            if (typeFaces.Length == 0)
            {
                return null;
            }
            //Otherwise we are pretty sure that PDF rendering software can support font face.
            //Hopefully not requiring native DLLs, plugins etc...
            return typeFaces[0];
        }
    }
}
