/*
 * Extends the prompt dialog with a serialized body Text whose content SetBodyText replaces.
 */
using MaterialUI;
using UnityEngine;
using UnityEngine.UI;

namespace QuabeRix.Modules.DiveComputer.DiveComputerWindow.Scripts
{
    public class MatUiPromptDialogWithBody : DialogPrompt
    {
        [SerializeField] Text _bodyText;

        public void SetBodyText(string bodyText)
        {
            _bodyText.text = bodyText;
        }
    }
}
