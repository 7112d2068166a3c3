/*
 * Turns a DocumentModel into a Lucene document with four stored fields: the exact id, the analyzed
 * search text under the model's own field name, and two date strings used for sorting.
 */
using Lucene.Net.Documents;

namespace Assets.Scripts.Autocomplete.LuceneIntegration
{
    public class DocumentFactory
    {
        public static Document BuildDocument(DocumentModel documentModel)
        {
            var document = new Document();
            // The id is kept whole, not tokenized, so the id term passed to UpdateDocument matches
            // it exactly and replaces the earlier entry.
            document.Add(new Field(DocumentModel.NODE_DOCUMENT_ID_FIELD_NAME_STRING, documentModel.Id, Field.Store.YES, Field.Index.NOT_ANALYZED));
            document.Add(new Field(documentModel.FieldName, documentModel.Value, Field.Store.YES, Field.Index.ANALYZED));
            // DateTools strings are fixed-width digits, so comparing them as text orders them by
            // time; the edit time is rounded to the second, the dive date to the minute.
            document.Add(new Field(LuceneIntegrationController.LAST_EDITED_DATETIME_SORT_FIELD_STRING, DateTools.DateToString(documentModel.LastEditedDateTime, DateResolution.SECOND), Field.Store.YES, Field.Index.NOT_ANALYZED));
            document.Add(new Field(LuceneIntegrationController.DIVE_DATETIME_SORT_FIELD_STRING, DateTools.DateToString(documentModel.DiveDate, DateResolution.MINUTE), Field.Store.YES, Field.Index.NOT_ANALYZED));
            return document;
        }
    }
}
