/*
 * Sets the value text of the queue shortcut button from the command queue. Init sets the subject
 * ids this button owns, their display strings and its click action. UpdateCustomizeQueueSubText
 * then shows either the current command, if it belongs to those ids, or the first pending one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using QuabeRix.Mediation.CommandPattern;
using QuabeRix.TELBETEC.Widgets;
using UnityEngine;

namespace QuabeRix.Modules.DiveComputer.DiveComputerWindow.Panels.DveComputerView
{
    public class QueuePanelButton : MonoBehaviour
    {
        [SerializeField] private SelectViewLabelValue Button;

        private string[] SubjectIds = new string[0];
        private Dictionary<string, string> SubjectDisplayDict = new Dictionary<string, string>();

        public void Init(string[] subjectIds, Dictionary<string, string> subjectDisplayDict, Action onClick)
        {
            SubjectIds = subjectIds;
            SubjectDisplayDict = subjectDisplayDict;
            
            Button.SetAction(onClick);
        }

        /// <summary>
        /// Example: if the current command's SubjectId is owned, its display text is shown. If not,
        /// but the pending list holds "DOWNLOAD_LOG" and that id is owned, the text is the pending
        /// label plus " - Remaining dives: 4" for divesQueued 4. If neither applies, the text is
        /// empty.
        /// </summary>
        public void UpdateCustomizeQueueSubText(ICommand current, ICollection<string> pendingActions, int divesQueued = 0)
        {
            if (IsCurrentQueueCustomize(current))
            {
                var display = GetDisplayString(current.SubjectId, divesQueued);
                Button.SetValue(display);
                return;
            }

            var pendingSubjectId = GetPendingSubjectId(pendingActions);
            
            string pendingText = ScriptLocalization.common.pending;
            string result = pendingSubjectId == null ? string.Empty : pendingText + " - " + GetDisplayString(pendingSubjectId, divesQueued);
            
            Button.SetValue(result);
        }

        private bool IsCurrentQueueCustomize(ICommand currentCommand)
        {
            // A null current command gives a null id, which matches only if SubjectIds contains
            // null.
            string id = currentCommand?.SubjectId;
            return SubjectIds.Contains(id);
        }

        private string GetPendingSubjectId(ICollection<string> pendingActions)
        {
            return pendingActions.FirstOrDefault(c => SubjectIds.Contains(c));
        }
    

        private string GetDisplayString(string subjectId, int divesQueued)
        {
            // A subject missing from the dictionary shows nothing, including the two download
            // subjects.
            bool contains = SubjectDisplayDict.ContainsKey(subjectId);
            if (!contains)
            {
                return string.Empty;
            }

            // Download subjects show the remaining dive count in place of their dictionary text.
            if (subjectId == "DOWNLOAD_DIAG_LOG" || subjectId == "DOWNLOAD_LOG")
            {
                return $"Remaining dives: {divesQueued}";
            }

            return SubjectDisplayDict[subjectId];
        }

        public void SetSubtext(String text)
        {
            Button.SetValue(text);
        }

        public void SetMainText(String text)
        {
            // The label is left untouched when the widget has no Label.
            if (Button.Label == null)
            {
                return;
            }
            Button.SetLabel(text);
        }
    }
}
