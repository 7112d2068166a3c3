// Stand-in for the I2 Localization runtime (I2.Loc.LocalizationManager): terms read from the app's I2Languages.csv.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

namespace I2.Loc
{
    public delegate void OnLocalizeCallback();

    public static class LocalizationManager
    {
        /// <summary>File with one row a term: Key, then one column a language (header row names the languages).</summary>
        private const string LanguagesFileName = "I2Languages.csv";
        /// <summary>PlayerPrefs key that keeps the chosen language between runs.</summary>
        private const string LanguagePrefsKey = "I2 Language";

        public static List<LanguageSourceData> Sources = new List<LanguageSourceData>();
        public static event OnLocalizeCallback OnLocalizeEvent;

        private static string _currentLanguage;
        private static string _currentLanguageCode;
        private static CultureInfo _currentCulture = CultureInfo.InvariantCulture;

        public static string CurrentLanguage
        {
            get { InitializeIfNeeded(); return _currentLanguage; }
            set
            {
                InitializeIfNeeded();
                var language = FindLanguage(value) ?? _currentLanguage;
                var changed = language != _currentLanguage;
                SelectLanguage(language);
                PlayerPrefs.SetString(LanguagePrefsKey, language);
                if (changed)
                    LocalizeAll();
            }
        }

        public static string CurrentLanguageCode
        {
            get { InitializeIfNeeded(); return _currentLanguageCode; }
        }

        public static CultureInfo CurrentCulture
        {
            get { InitializeIfNeeded(); return _currentCulture; }
        }

        public static void InitializeIfNeeded()
        {
            if (Sources.Count > 0)
                return;
            var source = new LanguageSourceData();
            var path = FindLanguagesFile();
            if (path != null)
                source.LoadCsv(File.ReadAllText(path));
            else
                Debug.LogWarning("I2 Localization: " + LanguagesFileName + " not found, terms stay untranslated");
            Sources.Add(source);

            var saved = PlayerPrefs.GetString(LanguagePrefsKey, "");
            var language = FindLanguage(saved) ?? FindLanguage(GetCurrentDeviceLanguage())
                           ?? source.mLanguages.Select(l => l.Name).FirstOrDefault() ?? "English";
            SelectLanguage(language);
        }

        private static string FindLanguagesFile()
        {
            foreach (var dir in new[] { AppContext.BaseDirectory, Application.streamingAssetsPath })
            {
                if (string.IsNullOrEmpty(dir)) continue;
                var path = Path.Combine(dir, LanguagesFileName);
                if (File.Exists(path)) return path;
            }
            return null;
        }

        private static void SelectLanguage(string language)
        {
            _currentLanguage = language;
            var data = Sources.SelectMany(s => s.mLanguages).FirstOrDefault(l => l.Name == language);
            _currentLanguageCode = data?.Code ?? "en";
            try { _currentCulture = CultureInfo.GetCultureInfo(_currentLanguageCode); }
            catch (CultureNotFoundException) { _currentCulture = CultureInfo.InvariantCulture; }
        }

        /// <summary>Finds a language by name or code; with a region ("English (Canada)", "en-CA") the base language matches.</summary>
        private static string FindLanguage(string language)
        {
            if (string.IsNullOrEmpty(language)) return null;
            var all = Sources.SelectMany(s => s.mLanguages).ToList();
            var found = all.FirstOrDefault(l => string.Equals(l.Name, language, StringComparison.OrdinalIgnoreCase)
                                                || string.Equals(l.Code, language, StringComparison.OrdinalIgnoreCase));
            if (found == null)
            {
                var baseName = language.Split('(', '-')[0].Trim();
                found = all.FirstOrDefault(l => string.Equals(l.Name, baseName, StringComparison.OrdinalIgnoreCase)
                                                || string.Equals(l.Code, baseName, StringComparison.OrdinalIgnoreCase));
            }
            return found?.Name;
        }

        public static string GetTranslation(string Term, bool FixForRTL = true, int maxLineLengthForRTL = 0,
            bool ignoreRTLnumbers = true, bool applyParameters = false, GameObject localParametersRoot = null,
            string overrideLanguage = null, bool allowLocalizedParameters = true)
        {
            InitializeIfNeeded();
            if (string.IsNullOrEmpty(Term)) return null;
            // The RTL, parameter and localized-parameter arguments are ignored, so the text comes
            // back as stored. I2 Localization can fix right-to-left text and apply parameters to
            // the result.
            var language = overrideLanguage != null ? FindLanguage(overrideLanguage) : _currentLanguage;
            foreach (var source in Sources)
            {
                var text = source.GetTranslation(Term, language);
                if (text != null) return text;
            }
            return null;
        }

        public static TermData GetTermData(string term)
        {
            InitializeIfNeeded();
            if (string.IsNullOrEmpty(term)) return null;
            foreach (var source in Sources)
                if (source.mDictionary.TryGetValue(term, out var data))
                    return data;
            return null;
        }

        public static List<string> GetAllLanguages(bool SkipDisabled = true)
        {
            InitializeIfNeeded();
            // SkipDisabled is ignored because this stub has no disabled languages, whereas I2
            // Localization can leave them out of the list.
            return Sources.SelectMany(s => s.mLanguages).Select(l => l.Name).Distinct().ToList();
        }

        public static bool HasLanguage(string Language, bool AllowDiscartingRegion = true, bool Initialize = true, bool SkipDisabled = true)
        {
            if (Initialize) InitializeIfNeeded();
            if (string.IsNullOrEmpty(Language)) return false;
            if (Sources.SelectMany(s => s.mLanguages).Any(l => l.Name == Language)) return true;
            return AllowDiscartingRegion && FindLanguage(Language) != null;
        }

        /// <summary>The English name of the machine's UI culture, for example "English" or "German".</summary>
        public static string GetCurrentDeviceLanguage()
        {
            var culture = CultureInfo.CurrentUICulture;
            if (culture == null || culture.Equals(CultureInfo.InvariantCulture)) return "English";
            return culture.IsNeutralCulture ? culture.EnglishName : culture.Parent.EnglishName;
        }

        /// <summary>Tells every listener and every Localize component that the language changed.</summary>
        private static void LocalizeAll()
        {
            OnLocalizeEvent?.Invoke();
            foreach (var localize in Localize.Active.ToArray())
                localize.OnLocalize();
        }
    }
}
