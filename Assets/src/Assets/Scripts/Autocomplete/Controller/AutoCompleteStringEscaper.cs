/*
 * Prepares typed text for a search query: Regex.Escape runs first, then a backslash goes before
 * each token in EscapeStrings. Null or empty input is returned unchanged.
 */
using System.Text.RegularExpressions;

using Castle.Core.Internal;

namespace Assets.Scripts.Autocomplete.Controller
{
    public static class AutoCompleteStringEscaper
    {

        /// <summary>
        /// Each entry is used as a regex pattern; none of these characters is special on its own
        /// there. For example, "a-b" passes through Regex.Escape unchanged and becomes "a\-b".
        /// </summary>
        private static readonly string[] EscapeStrings = { "-", "!", "~", ":", "&&", "]", "}" };

        public static string EscapeSpecialChars(string value)
        {
            if (!value.IsNullOrEmpty())
            {
                value = Regex.Escape(value);
                for (var i = 0; i < EscapeStrings.Length; i++)
                {
                    if (value.Contains(EscapeStrings[i]))
                    {
                        value = Regex.Replace(value, EscapeStrings[i], "\\" + EscapeStrings[i]);
                    }
                }
            }            
            return value;
        }
    }
}
