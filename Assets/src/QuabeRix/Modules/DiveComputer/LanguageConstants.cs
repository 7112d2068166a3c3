/*
 * Holds language names as string constants: twelve languages plus UNKNOWN, whose value is
 * "Unspecified" rather than a language name. The class has no members other than these constants.
 */
namespace QuabeRix.Modules.DiveComputer
{
    public class LanguageConstants
    {
        public const string ENGLISH = "English";
        public const string CHINESE = "Simplified Chinese";
        public const string JAPANESE = "Japanese";
        public const string KOREAN = "Korean";
        public const string RUSSIAN = "Russian";
        public const string FRENCH = "French";
        public const string GERMAN = "German";
        public const string SPANISH = "Spanish";
        public const string ITALIAN = "Italian";
        public const string TRADITIONAL_CHINESE = "Traditional Chinese";
        public const string PORTUGUESE = "Portuguese";
        public const string POLISH = "Polish";
        public const string UNKNOWN = "Unspecified";
    }
}
