/*
 * Provides an IPromptWidget that uses a radio-list dialog. Init only stores the title and options.
 * Each Interact builds a new dialog preselected at the given index, with localized confirm and
 * cancel labels, and shows it. The chosen index reaches the caller through OnItemClick, and
 * Complete hides the current dialog.
 */
using System;
using MaterialUI;
using UnityEngine;
using I2.Loc;

namespace Assets.Scripts.UI.GUI.CommonUI.SettingsSelection
{
    public class PromptWidgetMaterialUiIntSelectionRadio : MonoBehaviour, IPromptWidget
    {
        private string _title;
        private string[] _selectionList;
        private ImageData _icon;
        

        private DialogRadioList _dialog;
        private Action<int> _callback;


        public PromptWidgetMaterialUiIntSelectionRadio(string title, string[] list)
        {
            Init(title,list, "");
        }

        public void Init(string title, string[] list, string description)
        {
            _title = title;
            _selectionList = list;
        }
        
        /// <summary>
        /// A new dialog is created per Interact, so the preselected index always matches the value
        /// at the time of the click.
        /// </summary>
        private void Build(int selectedIndex)
        {
            _dialog = DialogManager.CreateRadioList();
            
            // The cancel action passed here does nothing of its own.
            _dialog.Initialize(_selectionList, OnItemClick, ScriptLocalization.common.confirm, _title, _icon,
                () => { }, ScriptLocalization.common.cancel, selectedIndex);
        }
        
        
        /// <summary>
        /// Hides the dialog built by the most recent Interact; before any Interact, _dialog is
        /// still null.
        /// </summary>
        public void Complete()
        {
            _dialog.Hide();
        }

        public void Interact(Action<int> selectionCallback, int selectedIndex)
        {
            _callback = selectionCallback;
            Build(selectedIndex);
            _dialog.Show();
        }

        private void OnItemClick(int value)
        {
            _callback.Invoke(value);
        }
    }
}
