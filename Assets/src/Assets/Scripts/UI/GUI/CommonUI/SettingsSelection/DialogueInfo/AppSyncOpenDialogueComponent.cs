/*
 * Shows an information alert when a button's serialized key is used. Show rebuilds static title
 * and body lookups from the localized strings, then opens a dialog with the matching body and
 * title, a close button and an info icon.
 */
using System.Collections.Generic;
using I2.Loc;
using MaterialUI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.GUI.CommonUI.SettingsSelection.DialogueInfo
{
    public class InstructionKeys
    {
        public const string None = "None";

        public const string AppSyncInstruction = "AppSyncInstruction";
    }

    [RequireComponent(typeof(Button))]
    public class AppSyncOpenDialogueComponent : MonoBehaviour
    {
        [SerializeField]
        [StringInList(typeof(InstructionKeys))]
        string _instructionKey;

        private static Dictionary<string, string> _instructionDictTitle;

        private static Dictionary<string, string> _instructionDictBody;

        public void Show()
        {
            // Both lookups are filled on every call, so their strings are read when the alert is
            // shown rather than once.
            _instructionDictTitle = new Dictionary<string, string>()
            {
                {InstructionKeys.AppSyncInstruction, ScriptLocalization.sync.app_instruction_info_title},
            };

            _instructionDictBody = new Dictionary<string, string>()
            {
                {InstructionKeys.AppSyncInstruction, ScriptLocalization.sync.app_instruction_info},
            };

            // An empty key or the None key shows nothing. Any other key must be present in both
            // dictionaries for the lookups below.
            if (string.IsNullOrEmpty(_instructionKey) || _instructionKey.Equals(InstructionKeys.None))
            {
                return;
            }

            DialogManager.ShowAlert(_instructionDictBody[_instructionKey], null, ScriptLocalization.common.close, _instructionDictTitle[_instructionKey], MaterialIconHelper.GetIcon(MaterialIconEnum.INFO));
        }
    }
}
