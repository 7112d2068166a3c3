/*
 * Turns one field's XMLNode into a DocumentModel for the index, carrying the node's value and edit
 * timestamp together with the dive date. A node that is null or has no timestamp is logged and
 * yields null.
 */
using Assets.Scripts.Autocomplete.LuceneIntegration;
using Assets.Scripts.Persistence.Legacy.XMLRecords.Records;
using System;
using UnityEngine;

namespace Assets.Scripts.Autocomplete.Controller
{
    public class DocumentModelFactory
    {
        /// <summary>
        /// Plain concatenation with no separator: field "Buddy" and dive "42" give "Buddy42". One
        /// field of one dive therefore always maps to the same id.
        /// </summary>
        public static string BuildId(string fieldName, string diveId)
        {
            return fieldName + diveId;
        }

        public static DocumentModel NodeToDocumentModel(string fieldName, XMLNode node, string diveId, DateTime diveDate)
        {
            // The null-conditional check covers both a null node and a missing timestamp, and both
            // cases return null.
            if (node?.Timestamp == null)
            {
                Debug.LogError("Can't create document model for " + fieldName + " in dive " + diveId + ". Node or timestamp null");
                return null;
            }
            return new DocumentModel
            {
                FieldName = fieldName,
                Value = node.Value,
                LastEditedDateTime = node.Timestamp.Value,
                DiveDate = diveDate,
                Id = BuildId(fieldName, diveId)
            };
        }
    }
}
