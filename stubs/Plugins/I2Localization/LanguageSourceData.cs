// Stand-in for I2 Localization's term source (LanguageSourceData, TermData, LanguageData): terms parsed from CSV.
using System;
using System.Collections.Generic;
using System.Text;

namespace I2.Loc
{
    public class LanguageData
    {
        public string Name;
        public string Code;
    }

    public class TermData
    {
        public string Term;
        /// <summary>One text a language, in the order of the source's mLanguages.</summary>
        public string[] Languages;
    }

    public class LanguageSourceData
    {
        public List<LanguageData> mLanguages = new List<LanguageData>();
        public Dictionary<string, TermData> mDictionary = new Dictionary<string, TermData>(StringComparer.Ordinal);

        public int GetLanguageIndex(string language, bool AllowDiscartingRegion = true, bool SkipDisabled = true)
        {
            // SkipDisabled is ignored and every language counts, whereas I2 Localization can leave
            // disabled languages out.
            for (int i = 0; i < mLanguages.Count; i++)
                if (string.Equals(mLanguages[i].Name, language, StringComparison.OrdinalIgnoreCase))
                    return i;
            if (AllowDiscartingRegion && language != null)
            {
                var baseName = language.Split('(', '-')[0].Trim();
                for (int i = 0; i < mLanguages.Count; i++)
                    if (string.Equals(mLanguages[i].Name, baseName, StringComparison.OrdinalIgnoreCase))
                        return i;
            }
            return -1;
        }

        /// <summary>The term's text in the language; an empty cell falls back to the first language, an unknown term gives null.</summary>
        public string GetTranslation(string term, string language)
        {
            if (!mDictionary.TryGetValue(term, out var data)) return null;
            var index = GetLanguageIndex(language);
            var text = index >= 0 && index < data.Languages.Length ? data.Languages[index] : null;
            if (string.IsNullOrEmpty(text) && data.Languages.Length > 0) text = data.Languages[0];
            return text;
        }

        /// <summary>Header "Key,English [en],German [de],..." then one row a term; quoted cells may hold commas, quotes and new lines.</summary>
        public void LoadCsv(string csv)
        {
            var rows = ParseCsv(csv);
            if (rows.Count == 0) return;
            mLanguages.Clear();
            mDictionary.Clear();
            var header = rows[0];
            for (int c = 1; c < header.Count; c++)
            {
                var cell = header[c].Trim();
                var open = cell.IndexOf('[');
                var name = open >= 0 ? cell.Substring(0, open).Trim() : cell;
                var code = open >= 0 ? cell.Substring(open + 1).TrimEnd(']').Trim() : name;
                mLanguages.Add(new LanguageData { Name = name, Code = code });
            }
            for (int r = 1; r < rows.Count; r++)
            {
                var row = rows[r];
                if (row.Count == 0 || string.IsNullOrEmpty(row[0])) continue;
                var texts = new string[mLanguages.Count];
                for (int c = 1; c <= texts.Length && c < row.Count; c++)
                    texts[c - 1] = row[c].Replace("\\n", "\n");
                mDictionary[row[0]] = new TermData { Term = row[0], Languages = texts };
            }
        }

        private static List<List<string>> ParseCsv(string csv)
        {
            var rows = new List<List<string>>();
            var row = new List<string>();
            var cell = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < csv.Length; i++)
            {
                char ch = csv[i];
                if (quoted)
                {
                    if (ch == '"' && i + 1 < csv.Length && csv[i + 1] == '"') { cell.Append('"'); i++; }
                    else if (ch == '"') quoted = false;
                    else cell.Append(ch);
                }
                else if (ch == '"') quoted = true;
                else if (ch == ',') { row.Add(cell.ToString()); cell.Clear(); }
                else if (ch == '\n' || ch == '\r')
                {
                    if (ch == '\r' && i + 1 < csv.Length && csv[i + 1] == '\n') i++;
                    row.Add(cell.ToString()); cell.Clear();
                    rows.Add(row); row = new List<string>();
                }
                else cell.Append(ch);
            }
            if (cell.Length > 0 || row.Count > 0) { row.Add(cell.ToString()); rows.Add(row); }
            return rows;
        }
    }
}
