/*
 * Keeps a Lucene index of dive-log detail fields and answers suggestion queries against it. Every
 * write goes through the same open-writer, add-documents, close-writer sequence: BuildIndex opens
 * the writer once with the create flag for a whole list of logs, while WriteNode opens it without
 * that flag for a single field. Each field value becomes its own document through
 * DocumentModelFactory, with an id made from the field name plus the dive id. Suggestion queries
 * escape the typed text first, then search with a fixed hit cap and return at most the result
 * count given to the constructor.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Autocomplete.LuceneIntegration;
using Assets.Scripts.DiveLog.DataModel;
using Assets.Scripts.Persistence.Legacy.XMLRecords.Records;
using UnityEngine;

namespace Assets.Scripts.Autocomplete.Controller
{
    public class AutoCompleteController
    {
        /// <summary>
        /// Created per controller instance; every write and search in this class goes through this
        /// one wrapper.
        /// </summary>
        private readonly LuceneIntegrationController _luceneIntegrationController;

        /// <summary>
        /// Upper bound on suggestions returned; passed as the last argument to PerformSearch.
        /// </summary>
        private readonly int _maxResults;

        /// <summary>
        /// Hit limit for the underlying search, applied before results are cut down to _maxResults.
        /// </summary>
        private const int LUCENE_SEARCH_MAX_HITS = 100;

        /// <summary>
        /// These strings serve as Lucene field names and also as the prefix of each document id
        /// built by DocumentModelFactory.BuildId.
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
        public static string AUTOCOMPLETE_FIELD_PROBLEMS = "ProblemsNotes";
        public static string AUTOCOMPLETE_FIELD_SITE = "Site";
        public static string AUTOCOMPLETE_FIELD_SYMPTOMS = "Symptoms";
        public static string AUTOCOMPLETE_FIELD_TANK_SIZE = "TankSize";
        public static string AUTOCOMPLETE_FIELD_THERMAL_COMFORT = "ThermalComfort";
        public static string AUTOCOMPLETE_FIELD_VISIBILITY = "Visibility";
        public static string AUTOCOMPLETE_FIELD_WEATHER = "Weather";
        public static string AUTOCOMPLETE_FIELD_WEIGHT = "Weight";
        public static string AUTOCOMPLETE_FIELD_WORKLOAD = "Workload";

        public AutoCompleteController(int maxResults)
        {
            _maxResults = maxResults;
            _luceneIntegrationController = new LuceneIntegrationController();
        }

        /// <summary>
        /// Opens the writer with createIndex true, writes all 18 detail fields of every log, and
        /// closes the writer once at the end, so the whole rebuild runs in one writer session.
        /// </summary>
        public void BuildIndex(List<DiveLog.DataModel.DiveLog> diveLogs)
        {
            _luceneIntegrationController.OpenWriter(createIndex: true);
            foreach (var detailsModel in diveLogs)
            {
                AddOrUpdateDiveDetailsToIndex(detailsModel.DiveLogDetails);
            }
            _luceneIntegrationController.CloseWriter();
        }

        /// <summary>
        /// Single-field write: it opens the writer without the create flag, writes one document and
        /// closes it again, so every call pays for a full open and close.
        /// </summary>
        public void WriteNode(string field, XMLNode node, string diveId, DateTime diveDate)
        {
            _luceneIntegrationController.OpenWriter(false);
            AdOrUpdateField(field, node, diveId, diveDate);
            _luceneIntegrationController.CloseWriter();
        }

        /// <summary>
        /// A null details object is logged and skipped, so BuildIndex carries on with the remaining
        /// logs. Every field of one dive shares the same key and date, and ids differ only by
        /// field-name prefix.
        /// </summary>
        private void AddOrUpdateDiveDetailsToIndex(DiveLogDetails details)
        {
            if (details == null)
            {
                Debug.LogError("Error in WriteDiveDetailsToIndex - Dive Details is Null");
                return;
            }
            var key = details.DiveID;
            var date = details.DiveDate;
            AdOrUpdateField(AUTOCOMPLETE_FIELD_APPARATUS, details.Apparatus, key, date);
            AdOrUpdateField(AUTOCOMPLETE_FIELD_BUDDY, details.Buddy, key, date);
            AdOrUpdateField(AUTOCOMPLETE_FIELD_CONDITIONS, details.Conditions, key, date);
            AdOrUpdateField(AUTOCOMPLETE_FIELD_DRESS, details.Dress, key, date);
            AdOrUpdateField(AUTOCOMPLETE_FIELD_ENVIRONMENT, details.Environment, key, date);
            AdOrUpdateField(AUTOCOMPLETE_FIELD_EXPOSURE_TO_ALTITUDE, details.ExposureToAltitude, key, date);
            AdOrUpdateField(AUTOCOMPLETE_FIELD_LOCATION, details.Location, key, date);
            AdOrUpdateField(AUTOCOMPLETE_FIELD_MALFUNCTIONS, details.Malfunctions, key, date);
            AdOrUpdateField(AUTOCOMPLETE_FIELD_PLATFORM, details.Platform, key, date);
            AdOrUpdateField(AUTOCOMPLETE_FIELD_PROBLEMS, details.Problems, key, date);
            AdOrUpdateField(AUTOCOMPLETE_FIELD_SYMPTOMS, details.Symptoms, key, date);
            AdOrUpdateField(AUTOCOMPLETE_FIELD_SITE, details.Site, key, date);
            AdOrUpdateField(AUTOCOMPLETE_FIELD_TANK_SIZE, details.TankSize, key, date);
            AdOrUpdateField(AUTOCOMPLETE_FIELD_THERMAL_COMFORT, details.ThermalComfort, key, date);
            AdOrUpdateField(AUTOCOMPLETE_FIELD_VISIBILITY, details.Visibility, key, date);
            AdOrUpdateField(AUTOCOMPLETE_FIELD_WEATHER, details.Weather, key, date);
            AdOrUpdateField(AUTOCOMPLETE_FIELD_WEIGHT, details.Weight, key, date);
            AdOrUpdateField(AUTOCOMPLETE_FIELD_WORKLOAD, details.Workload, key, date);
        }

        /// <summary>
        /// NodeToDocumentModel returns null for a node with no timestamp, and that result is passed
        /// to AddOrUpdateDocument as is.
        /// </summary>
        private void AdOrUpdateField(string field, XMLNode node, string key, DateTime date)
        {
            _luceneIntegrationController.AddOrUpdateDocument(DocumentModelFactory.NodeToDocumentModel(field, node, key, date));
        }

        /// <summary>
        /// Escaping first makes query-syntax characters in the typed text count as literal
        /// characters.
        /// </summary>
        public List<string> GetAutoCompleteSuggestions(string field, string value)
        {
            value = AutoCompleteStringEscaper.EscapeSpecialChars(value);
            return _luceneIntegrationController.PerformSearch(field, value, LUCENE_SEARCH_MAX_HITS, _maxResults);
        }
    }
}
