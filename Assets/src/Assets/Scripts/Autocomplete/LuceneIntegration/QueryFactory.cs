/*
 * Builds classic query-parser queries for autocomplete text. Each space-separated word becomes a
 * fuzzy clause and a prefix clause on the given field, so misspelled and partly typed words still
 * match. The clauses are joined by the parser's default OR, so more matching clauses raise the
 * score.
 */
using Lucene.Net.Analysis;
using Lucene.Net.QueryParsers.Classic;
using Lucene.Net.Search;
using Lucene.Net.Util;

namespace Assets.Scripts.Autocomplete.LuceneIntegration
{
    public static class QueryFactory
    {
        /// <summary>
        /// Expands words the same way as BuildQuery but does not escape them. Each ignore string is
        /// appended as a negated quoted phrase, which excludes documents containing it.
        /// </summary>
        public static Query BuildQueryWithIgnoredFields(string field, string search, string[] ignoreArray, Analyzer analyzer, LuceneVersion version)
        {
            var parser = new QueryParser(version, field, analyzer);
            parser.AllowLeadingWildcard = true;
            string fuzzyFilterString = "";

            foreach (string s in search.Split(new string[] { " " }, System.StringSplitOptions.RemoveEmptyEntries))
            {
                fuzzyFilterString += s + "~ " + s + "* ";
            }

            //when there is no better search query, an empty query returns all documents.
            if (search.Length == 0)
            {
                fuzzyFilterString += "*";
            }

            foreach (string ignoreString in ignoreArray)
            {
                fuzzyFilterString += "!\"" + ignoreString + "\"";
            }

            return parser.Parse(fuzzyFilterString ?? "");
        }

        public static Query BuildQuery(string field, string search, Analyzer analyzer, LuceneVersion version)
        {
            var parser = new QueryParser(version, field, analyzer);
            parser.AllowLeadingWildcard = true;
            string fuzzyFilterString = "";

            foreach (string s in search.Split(new string[] { " " }, System.StringSplitOptions.RemoveEmptyEntries))
            {
                // Escaping stops characters the user types, such as a colon, brackets or an
                // asterisk, from being read as query syntax.
                string escaped = QueryParser.Escape(s);
                // For example, "blue hole" becomes "blue~ blue* hole~ hole* ".
                fuzzyFilterString += escaped + "~ " + escaped + "* ";
            }

            // Empty or all-space input leaves a lone wildcard, which leading-wildcard support
            // allows; it matches every document that has a term in the field.
            if (fuzzyFilterString.Length == 0)
            {
                fuzzyFilterString += "*";
            }

            return parser.Parse(fuzzyFilterString ?? "");
        }
    }
}
