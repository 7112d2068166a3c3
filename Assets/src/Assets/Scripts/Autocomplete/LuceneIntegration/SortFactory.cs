/*
 * Orders results by relevance first, then breaks ties by latest edit time and then by latest dive
 * date, both newest first. The date fields are compared as text, which matches time order for
 * DateTools strings.
 */
using Lucene.Net.Search;

namespace Assets.Scripts.Autocomplete.LuceneIntegration
{
    public static class SortFactory
    {
        public static Sort BuildStandardSort(string lastEditedDateTimeField, string diveDatetimeField)
        {
            return new Sort(
                SortField.FIELD_SCORE,
                new SortField(lastEditedDateTimeField, SortFieldType.STRING, reverse: true),
                new SortField(diveDatetimeField, SortFieldType.STRING, reverse: true));
        }
    }
}
