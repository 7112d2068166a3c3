/*
 * Turns a firmware language code into a display name. FromInt returns a fixed English name that is
 * kept unlocalized for codes 0 to 11, and "--" for any other code. FromIntLocalized returns the
 * matching I2 Localization term for 0 to 11, also maps 16 to Portuguese and 17 to Polish, and
 * returns "--" for anything else.
 */
using I2.Loc;

namespace Assets.Scripts.Utility.UIMapping
{
    public static class FirmwareLanguage
    {
        // Firmware language
        private static readonly string[] FirmwareLanguagesLocalized =
        {
            ScriptLocalization.settings.english,
            ScriptLocalization.settings.simplified_chinese,
            ScriptLocalization.settings.japanese,
            ScriptLocalization.settings.korean,
            ScriptLocalization.settings.russian,
            ScriptLocalization.settings.french,
            ScriptLocalization.settings.german,
            ScriptLocalization.settings.spanish,
            ScriptLocalization.settings.italian,
            ScriptLocalization.settings.traditional_chinese,
            ScriptLocalization.settings.portuguese,
            ScriptLocalization.settings.polish
        };

        // these will not be localized as they may be passed to anyone
        private static readonly string[] FirmwareLanguages =
        {
            "English",
            "Simplified Chinese",
            "Japanese",
            "Korean",
            "Russian",
            "French",
            "German",
            "Spanish",
            "Italian",
            "Traditional Chinese",
            "Portuguese",
            "Polish"
        };

        public static string FromInt(int fwLangCode)
        {
            // The range check guards the array index, so -1 or 12 return "--" instead of throwing;
            // 3 gives "Korean".
            if (fwLangCode < 0 || fwLangCode >= FirmwareLanguages.Length) return "--";
            return FirmwareLanguages[fwLangCode];
        }

        public static string FromIntLocalized(int fwLangCode)
        {
            // The terms are read on each call rather than cached, so the text follows the current
            // language; codes 12 to 15 fall to the default.
            switch (fwLangCode)
            {
                // The case order mirrors FirmwareLanguages, so for codes 0 to 11 both methods name
                // the same language.
                case 0: return ScriptLocalization.settings.english;
                case 1: return ScriptLocalization.settings.simplified_chinese;
                case 2: return ScriptLocalization.settings.japanese;
                case 3: return ScriptLocalization.settings.korean;
                case 4: return ScriptLocalization.settings.russian;
                case 5: return ScriptLocalization.settings.french;
                case 6: return ScriptLocalization.settings.german;
                case 7: return ScriptLocalization.settings.spanish;
                case 8: return ScriptLocalization.settings.italian;
                case 9: return ScriptLocalization.settings.traditional_chinese;
                case 10: return ScriptLocalization.settings.portuguese;
                case 11: return ScriptLocalization.settings.polish;
                case 16: return ScriptLocalization.settings.portuguese;
                case 17: return ScriptLocalization.settings.polish;
                default: return "--";
            }
        }
    }
}
