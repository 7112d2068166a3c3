/*
 * Holds one indexable entry: a unique id, one searchable value with its field name, and the two
 * timestamps that order search results.
 */
using System;

namespace Assets.Scripts.Autocomplete.LuceneIntegration
{
    public class DocumentModel
    {
        public const string NODE_DOCUMENT_ID_FIELD_NAME_STRING = "Id";
        public string Id { get; set; }
        public string FieldName { get; set; }
        public string Value { get; set; }
        public DateTime LastEditedDateTime { get; set; }
        public DateTime DiveDate { get; set; }
    }
}
