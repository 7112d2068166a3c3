/*
 * Turns a dive's field node into a DocumentModel, with an id built by joining field name and dive
 * id; a null node or timestamp logs an error and yields null.
 */
using Assets.Scripts.Autocomplete.LuceneIntegration;
using DiveLogModels;
using System;
using UnityEngine;

namespace QuabeRix.Modules.AutoComplete
{
    public class DocumentModelFactory
    {
        /// <summary>
        /// Plain joining with no separator: "Depth" and "12" give "Depth12".
        /// </summary>
        public static string BuildId(string fieldName, string diveId)
        {
            return fieldName + diveId;
        }

        public static DocumentModel NodeToDocumentModel(string fieldName, XMLNode node, string diveId, DateTime diveDate)
        {
            if (node == null || node.Timestamp == null)
            {
                Debug.LogError($"Can't create document model for {fieldName} in dive {diveId}. Node or timestamp null");
                return null;
            }

            // The timestamp cast cannot fail here because null was ruled out above.
            return new DocumentModel
            {
                FieldName = fieldName,
                Value = node.Value,
                LastEditedDateTime = (DateTime)node.Timestamp,
                DiveDate = diveDate,
                Id = BuildId(fieldName, diveId)
            };
        }
    }
}
