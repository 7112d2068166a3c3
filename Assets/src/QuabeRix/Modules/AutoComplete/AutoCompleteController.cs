/*
 * Keeps a Lucene index of the free-text dive detail fields and searches it for autocomplete
 * suggestions. BuildIndex and WriteNode each open the writer, send fields through AdOrUpdateField,
 * and close the writer again. BuildIndex starts a new index and writes every listed field of every
 * dive. WriteNode opens the existing index and writes one field of one dive. Each write turns a
 * field's node into a document with DocumentModelFactory and hands it to the
 * LuceneIntegrationController. GetAutoCompleteSuggestions escapes the user's text and searches one
 * field of the same index.
 */
using Assets.Scripts.Autocomplete.LuceneIntegration;
using DiveLogModels;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace QuabeRix.Modules.AutoComplete
{
    public class AutoCompleteController
    {   
        /// <summary>
        /// These names are also Lucene field names and part of document ids, so renaming one
        /// orphans entries already indexed under the old name.
        /// </summary>
        public static string AUTOCOMPLETE_FIELD_APPARATUS = "Apparatus";
        public static string AUTOCOMPLETE_FIELD_BUDDY = "Buddy";
        public static string AUTOCOMPLETE_FIELD_CONDITIONS = "Conditions";
        public static string AUTOCOMPLETE_FIELD_DRESS = "Dress";
        public static string AUTOCOMPLETE_FIELD_ENVIRONMENT = "Environment";
        public static string AUTOCOMPLETE_FIELD_EXPOSURE_TO_ALTITUDE = "ExposureToAltitude";
        public static string AUTOCOMPLETE_FIELD_LOCATION = "Location";
        public static string AUTOCOMPLETE_FIELD_MALFUNCTIONS = "Malfunctions";
        public static string AUTOCOMPLETE_FIELD_PLATFORM = "Platform";
        /// <summary>
        /// The stored field name is "ProblemsNotes", while the constant and the DiveLogDetails
        /// property are both called Problems, so callers must pass this constant rather than the
        /// text "Problems".
        /// </summary>
        public static string AUTOCOMPLETE_FIELD_PROBLEMS = "ProblemsNotes";
        public static string AUTOCOMPLETE_FIELD_SITE = "Site";
        public static string AUTOCOMPLETE_FIELD_SYMPTOMS = "Symptoms";
        public static string AUTOCOMPLETE_FIELD_TANK_SIZE = "TankSize";
        public static string AUTOCOMPLETE_FIELD_THERMAL_COMFORT = "ThermalComfort";
        public static string AUTOCOMPLETE_FIELD_VISIBILITY = "Visibility";
        public static string AUTOCOMPLETE_FIELD_WEATHER = "Weather";
        public static string AUTOCOMPLETE_FIELD_WEIGHT = "Weight";
        public static string AUTOCOMPLETE_FIELD_WORKLOAD = "Workload";

        /// <summary>
        /// Raw hit cap for a Lucene search, separate from _maxResults, the number of suggestions
        /// returned.
        /// </summary>
        private const int LUCENE_SEARCH_MAX_HITS = 100;

        /// <summary>
        /// Created once in the constructor; each writer session and each search of this instance
        /// goes through it.
        /// </summary>
        private readonly LuceneIntegrationController _luceneIntegrationController;
        /// <summary>
        /// Passed to PerformSearch as its last argument, beside the raw hit cap.
        /// </summary>
        private readonly int _maxResults;

        public AutoCompleteController(int maxResults)
        {
            _maxResults = maxResults;
            _luceneIntegrationController = new LuceneIntegrationController();
        }

        /// <summary>
        /// All dives are written in one writer session; an empty list opens and closes the writer
        /// without adding a document.
        /// </summary>
        public void BuildIndex(List<DiveLog> diveLogs)
        {
            // A full build replaces the existing index.
            _luceneIntegrationController.OpenWriter(createIndex: true);

            foreach (var divelog in diveLogs)
            {
                AddOrUpdateDiveDetailsToIndex(divelog.DiveLogDetails);
            }

            // Closing only after the loop keeps every dive's documents in the same session.
            _luceneIntegrationController.CloseWriter();
        }

        /// <summary>
        /// The field should be one of the AUTOCOMPLETE_FIELD_ names, so the document lands under
        /// the name that searches and the full build use.
        /// </summary>
        public void WriteNode(
            string field,
            XMLNode node,
            string diveId,
            DateTime diveDate)
        {
            // A single edit opens the existing index without overwriting it, so other dives'
            // entries are kept.
            _luceneIntegrationController.OpenWriter(createIndex: false);
            AdOrUpdateField(field, node, diveId, diveDate);
            _luceneIntegrationController.CloseWriter();
        }

        /// <summary>
        /// Writes eighteen fields, one call per AUTOCOMPLETE_FIELD_ constant, each as its own
        /// document.
        /// </summary>
        private void AddOrUpdateDiveDetailsToIndex(DiveLogDetails details)
        {
            // A dive without details is logged and skipped so the rest of the build continues.
            if (details == null)
            {
                UnityEngine.Debug.LogError("Error in WriteDiveDetailsToIndex - Dive Details is Null");
                return;
            }

            // The dive id and date are read once and shared by all eighteen documents, which ties
            // each document to its dive.
            string diveId = details.DiveID;
            DateTime diveDate = details.DiveDate;

            AdOrUpdateField(AUTOCOMPLETE_FIELD_APPARATUS, details.Apparatus, diveId, diveDate);
            AdOrUpdateField(AUTOCOMPLETE_FIELD_BUDDY, details.Buddy, diveId, diveDate);
            AdOrUpdateField(AUTOCOMPLETE_FIELD_CONDITIONS, details.Conditions, diveId, diveDate);
            AdOrUpdateField(AUTOCOMPLETE_FIELD_DRESS, details.Dress, diveId, diveDate);
            AdOrUpdateField(AUTOCOMPLETE_FIELD_ENVIRONMENT, details.Environment, diveId, diveDate);
            AdOrUpdateField(AUTOCOMPLETE_FIELD_EXPOSURE_TO_ALTITUDE, details.ExposureToAltitude, diveId, diveDate);
            AdOrUpdateField(AUTOCOMPLETE_FIELD_LOCATION, details.Location, diveId, diveDate);
            AdOrUpdateField(AUTOCOMPLETE_FIELD_MALFUNCTIONS, details.Malfunctions, diveId, diveDate);
            AdOrUpdateField(AUTOCOMPLETE_FIELD_PLATFORM, details.Platform, diveId, diveDate);
            AdOrUpdateField(AUTOCOMPLETE_FIELD_PROBLEMS, details.Problems, diveId, diveDate);
            AdOrUpdateField(AUTOCOMPLETE_FIELD_SYMPTOMS, details.Symptoms, diveId, diveDate);
            AdOrUpdateField(AUTOCOMPLETE_FIELD_SITE, details.Site, diveId, diveDate);
            AdOrUpdateField(AUTOCOMPLETE_FIELD_TANK_SIZE, details.TankSize, diveId, diveDate);
            AdOrUpdateField(AUTOCOMPLETE_FIELD_THERMAL_COMFORT, details.ThermalComfort, diveId, diveDate);
            AdOrUpdateField(AUTOCOMPLETE_FIELD_VISIBILITY, details.Visibility, diveId, diveDate);
            AdOrUpdateField(AUTOCOMPLETE_FIELD_WEATHER, details.Weather, diveId, diveDate);
            AdOrUpdateField(AUTOCOMPLETE_FIELD_WEIGHT, details.Weight, diveId, diveDate);
            AdOrUpdateField(AUTOCOMPLETE_FIELD_WORKLOAD, details.Workload, diveId, diveDate);
        }

        /// <summary>
        /// Used by both the full build and single edits, so both paths make their documents the
        /// same way.
        /// </summary>
        private void AdOrUpdateField(string field, XMLNode node, string diveId, DateTime diveDate)
        {
            // NodeToDocumentModel returns null for a missing node or timestamp; AddOrUpdateDocument
            // skips it.
            _luceneIntegrationController.AddOrUpdateDocument(DocumentModelFactory.NodeToDocumentModel(field, node, diveId, diveDate));
        }

        /// <summary>
        /// Returns suggestions for one field only; the field name must match the name the documents
        /// were written under.
        /// </summary>
        public List<string> GetAutoCompleteSuggestions(string field, string value)
        {
            // User text is escaped first so query-syntax characters are taken literally.
            value = AutoCompleteStringEscaper.EscapeSpecialChars(value);

            // Lucene gathers at most 100 raw hits, and the list returned is shaped by _maxResults
            // inside PerformSearch.
            return _luceneIntegrationController.PerformSearch(field, value, LUCENE_SEARCH_MAX_HITS, _maxResults);
        }
    }
}
