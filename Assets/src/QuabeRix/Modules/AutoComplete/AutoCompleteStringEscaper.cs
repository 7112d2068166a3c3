using Castle.Core.Internal;
using System.Text.RegularExpressions;

namespace QuabeRix.Modules.AutoComplete
{
    // http://lucene.apache.org/core/4_3_0/queryparser/org/apache/lucene/queryparser/classic/package-summary.html#package_description
    public static class AutoCompleteStringEscaper
    {
        /// <summary>
        /// Lucene operator sequences still unescaped after Regex.Escape.
        /// </summary>
        private static readonly string[] EscapeStrings = new string[]
            {
                "-",  // The - operator excludes documents that contain the term after the - symbol.
                "!",  // The ! symbol is an alternative to the - NOT operator
                "~",  // The ~ symbol
                ":",  // The : symbol separates field names and field values or other terms.
                "&&", // The && operator performs a logical AND of the terms it surrounds
                "]",  // The ] character is the top bracket to close a number range
                "}"   // The } character is the curly bracket to close a number range
            };

        public static string EscapeSpecialChars(string value)
        {
            // Null or empty input is returned unchanged.
            if (!value.IsNullOrEmpty())
            {
                // Regex.Escape already backslashes several Lucene specials, such as brackets,
                // parentheses, braces, + and *.
                value = System.Text.RegularExpressions.Regex.Escape(value);

                for (var i = 0; i < EscapeStrings.Length; i++)
                {
                    // Each string is used as a regex pattern; none of these contain regex
                    // metacharacters as they stand here, so they match literally.
                    if (value.Contains(EscapeStrings[i]))
                    {
                        value = System.Text.RegularExpressions.Regex.Replace(value,
                                                                              EscapeStrings[i],
                                                                                @"\" + EscapeStrings[i]);
                    }
                }
            }

            return value;
        }
    }
}
