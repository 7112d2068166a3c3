/*
 * Holds the per-dive values shown in the dive list tables and the helpers that write edited UI
 * text into XMLNode fields of dive logs. Each binding builds an Action<string> that, for each
 * target log, picks a node through the caller's selector and passes it to UpdateXmlNode.
 * UpdateXmlNode trims the value and skips it if unchanged; otherwise it writes the value,
 * refreshes the node's timestamp and calls the log's save callback. Target logs come either from a
 * list captured at bind time or from the selection's dive ids, resolved through the local cache
 * each time an edit completes.
 */
using Assets.Scripts.Persistence.LocalCache;
using Assets.Scripts.UI.Extensions;
using Assets.Scripts.UI.Helpers;
using Assets.Scripts.UI.ViewState;
using Assets.Scripts.Utility;
using DiveLogModels;
using ExtendedCoreParserUtilities;
using I2.Loc;
using MaterialUI;
using SLS.Widgets.Table;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Settings = global::Settings;

namespace Assets.Scripts.UI.GUI
{
    using DiveLog = DiveLog.DataModel.DiveLog;
    /// <summary>
    /// Plain row record read by the column components: the full layout uses every field except
    /// DiveSummary, while the summary layout uses only Id, DiveNumber and DiveSummary.
    /// </summary>
    public class DiveListTableData
    {
        public string Id { get; set; }
        public int DiveNumber { get; set; }
        public DateTime Date { get; set; }
        public string ComputerInfo { get; set; }
        public string DiveType { get; set; }
        public string Location { get; set; }
        /// <summary>
        /// The full list treats this as meters and converts it to the user's length unit.
        /// </summary>
        public float Depth { get; set; }
        public int DiveLengthSeconds { get; set; }
        public string DiveSummary { get; set; }
    }

    public static class DiveDetailsXMLNodeUtil
    {
        /// <summary>
        /// Raised only by input-field bindings, before the value is written, and even when the
        /// value turns out unchanged.
        /// </summary>
        public static event Action DiveEdited;

        public static void BindInputFieldToXMLNode(
            TMP_InputField inputField,
            List<DiveLog> diveLogs,
            Func<DiveLog, XMLNode> gimmeMyNode)
        {
            var completeAction = GetInputBindingActionForXMLNodeEdit(diveLogs, gimmeMyNode);
            inputField.onEndEdit.AddListener((value) =>
            {
                DiveEdited?.Invoke();
                completeAction?.Invoke(value);
            });
        }

        public static void BindDropdownToXMLNode(
            TMP_Dropdown dropdown,
            List<string> keys,
            List<DiveLog> diveLogs,
            Func<DiveLog, XMLNode> gimmeMyNode)
        {
            // The dropdown's selected index is mapped through keys; an index past the end of keys
            // falls back to the option's visible text.
            var completeAction = GetInputBindingActionForXMLNodeEdit(diveLogs, gimmeMyNode);
            //	Handle backup strings
            dropdown.onValueChanged.AddListener(value =>
            {
                //	Backup lookup
                string keyString = SafeLookupDropdownKey(keys, value, dropdown.options[value].text);
                completeAction?.Invoke(keyString);
            });
        }

        /// <summary>
        /// For example, two keys with index 3 and option text Other give Other; keys[0] is used
        /// only when that text is null.
        /// </summary>
        private static string SafeLookupDropdownKey(List<string> keys, int index, string fallbackString)
        {
            return index < keys.Count
                ? keys[index]
                : fallbackString ?? keys[0];
        }

        /// <summary>
        /// The closure holds the list itself, so logs added to or removed from it after binding are
        /// included in later edits.
        /// </summary>
        public static Action<string> GetInputBindingActionForXMLNodeEdit(
            List<DiveLog> diveLogs,
            Func<DiveLog, XMLNode> gimmeMyNode)
        {
            return (value) =>
            {
                //	One node per log
                for (int i = 0; i < diveLogs.Count; i++)
                {
                    XMLNode xmlNode = gimmeMyNode(diveLogs[i]);
                    UpdateXmlNode(diveLogs[i], xmlNode, value);
                }
            };
        }

        public static Action<string> GetCustomNodeEditBindingAction(
            List<DiveLog> diveLogs,
            Func<DiveLog, XMLNode> gimmeMyNode,
            Func<string, string> valueEditAction)
        {
            return (value) =>
            {
                // The caller's transform runs once per edit, before the per-log trim and
                // comparison in UpdateXmlNode.
                value = valueEditAction(value);
                //	One node per log
                for (int i = 0; i < diveLogs.Count; i++)
                {
                    XMLNode xmlNode = gimmeMyNode(diveLogs[i]);
                    UpdateXmlNode(diveLogs[i], xmlNode, value);
                }
            };
        }

        private static void UpdateXmlNode(DiveLog diveLog, XMLNode xmlNode, string value)
        {
            var trimmedValue = value.Trim();
            // Null and empty count as equal, so clearing an already blank field saves nothing; a
            // node holding Reef with an input of " Reef " trims to Reef and also returns early.
            if (xmlNode.Value == trimmedValue || (string.IsNullOrEmpty(xmlNode.Value) && string.IsNullOrEmpty(trimmedValue)))
            {
                return;
            }
            xmlNode.Value = trimmedValue;
            xmlNode.UpdateTimestamp();
            // Only a real change reaches the save callback; if the log has none, the node is
            // changed with no save call.
            diveLog.DiveLogDetails.SaveDiveLogDetails?.Invoke();
        }

        public static Action<string> GenerateOnEditedActionForXmlNode(ILocalCache localCache, SelectionState selectionState, Func<DiveLog, XMLNode> getXmlNodeAction)
        {
            return (editedValue) =>
            {
                editedValue = editedValue.Trim();
                // Dive ids are read from the selection when the edit completes, not when the
                // action is built, so the edit applies to whatever is selected at that moment.
                foreach (string diveId in selectionState.SelectedDives)
                {
                    DiveLog diveLog = localCache.GetDiveLog(diveId);
                    XMLNode diveNode = getXmlNodeAction(diveLog);
                    UpdateXmlNode(diveLog, diveNode, editedValue);
                }
            };
        }

        public static Action<string> GenerateOnEditedAutoCompleteActionForXmlNode(ILocalCache localCache,
            SelectionState selectionState, Func<DiveLog, XMLNode> getXmlNodeAction, string field,
            Action<string, XMLNode, string, DateTime> writeAutoCompleteNodeAction)
        {
            return (editedValue) =>
            {
                editedValue = editedValue.Trim();
                foreach (string diveId in selectionState.SelectedDives)
                {
                    DiveLog diveLog = localCache.GetDiveLog(diveId);
                    XMLNode diveNode = getXmlNodeAction(diveLog);
                    UpdateXmlNode(diveLog, diveNode, editedValue);
                    // The auto-complete writer is called for each selected dive even when
                    // UpdateXmlNode found the value unchanged. It receives the field name, the
                    // node, the dive's id and its date.
                    writeAutoCompleteNodeAction(field, diveNode, diveLog.GetDiveID(), diveLog.DiveLogDetails.DiveDate);
                }
            };
        }

    }
}
