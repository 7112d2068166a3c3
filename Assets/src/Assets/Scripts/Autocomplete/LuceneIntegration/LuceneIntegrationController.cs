/*
 * Keeps an in-memory Lucene index of autocomplete values and searches it. Writing follows a fixed
 * order: OpenWriter, any number of AddOrUpdateDocument calls, then CloseWriter, which merges and
 * commits. PerformSearch opens a fresh reader on every call, so it sees only what the last commit
 * stored. One analyzer serves both indexing and query parsing, so stored terms and query terms are
 * tokenized the same way. The index lives only in memory and goes with the instance.
 */
using Lucene.Net.Analysis;
using Lucene.Net.Analysis.Standard;
using Lucene.Net.Index;
using Lucene.Net.Search;
using Lucene.Net.Store;
using Lucene.Net.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using Directory = Lucene.Net.Store.Directory;
using Version = Lucene.Net.Util.LuceneVersion;

namespace Assets.Scripts.Autocomplete.LuceneIntegration
{
    public class LuceneIntegrationController
    {
        public const string LAST_EDITED_DATETIME_SORT_FIELD_STRING = "LastEditedDateTime";
        public const string DIVE_DATETIME_SORT_FIELD_STRING = "DiveDate";

        public const Version LUCENE_VERSION = Version.LUCENE_48;
        readonly Analyzer _analyzer;
        readonly Directory _directory;
        IndexWriter _writer;
        IndexSearcher _searcher;

        public LuceneIntegrationController()
        {
            _directory = new RAMDirectory();
            _analyzer = new StandardAnalyzer(LUCENE_VERSION);
        }

        public List<string> PerformSearch(string field, string search, int maxHits, int maxResultSize)
        {
            // Opening a reader on a directory that has never been committed throws, so CloseWriter
            // must have run at least once before the first search.
            _searcher = new IndexSearcher(DirectoryReader.Open(_directory));
            Query query = QueryFactory.BuildQuery(field, search, _analyzer, LUCENE_VERSION);
            Sort sort = SortFactory.BuildStandardSort(LAST_EDITED_DATETIME_SORT_FIELD_STRING, DIVE_DATETIME_SORT_FIELD_STRING);
            // With no filter, at most maxHits documents come back, ordered by score, then newest
            // edit, then newest dive date.
            ScoreDoc[] hits = _searcher.Search(query, null, maxHits, sort).ScoreDocs;
            var result = ParseHits(field, hits, maxResultSize, _searcher);
            _searcher.IndexReader.Dispose();
            return result;
        }
        /// <summary>
        /// Reads the stored values of the field from each hit in hit order, drops repeats while
        /// keeping the first appearance, and keeps the first maxResultSize. For example, values
        /// Reef, Wreck, Reef with a size of 1 give Reef. Matching is case-sensitive, so Reef and
        /// reef both stay.
        /// </summary>
        public static List<string> ParseHits(string field, ScoreDoc[] hits, int maxResultSize, IndexSearcher searcher)
        {
            var result = new List<string>();
            foreach (ScoreDoc hit in hits)
            {
                var doc = searcher.Doc(hit.Doc);
                result.AddRange(doc.GetValues(field));
            }

            //group results
            result = result.GroupBy(value => value)
            .Select(value => value.Key)
                .Take(maxResultSize)
                .ToList();

            return result;
        }

        public void OpenWriter(bool createIndex)
        {
            // CREATE discards any existing index content; CREATE_OR_APPEND keeps it and adds to
            // it.
            _writer = new IndexWriter(_directory, new IndexWriterConfig(LUCENE_VERSION, _analyzer) { OpenMode = createIndex ? OpenMode.CREATE : OpenMode.CREATE_OR_APPEND });
        }

        public void CloseWriter()
        {
            // Merging to one segment and then committing makes the changes visible to readers
            // opened afterwards. Disposing releases the writer, so OpenWriter must run again
            // before any more documents are added.
            _writer.ForceMerge(1);
            _writer.Commit();
            _writer.Dispose();
        }

        public void AddOrUpdateDocument(DocumentModel documentModel)
        {
            // Missing documents and documents with an empty value are skipped, so an existing
            // entry with the same id is left as it is.
            if (String.IsNullOrEmpty(documentModel?.Value))
            {
                return;
            }

            var document = DocumentFactory.BuildDocument(documentModel);
            // Deletes every document whose id term matches and then adds the new one, so each id
            // appears at most once.
            _writer.UpdateDocument(new Term(DocumentModel.NODE_DOCUMENT_ID_FIELD_NAME_STRING, documentModel.Id), document, _analyzer);
        }
    }
}
