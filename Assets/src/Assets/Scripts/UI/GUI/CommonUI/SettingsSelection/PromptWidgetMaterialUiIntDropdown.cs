/*
 * Provides an IPromptWidget backed by a MaterialDropdown. Init turns the option strings into
 * image-less OptionData entries, installs them as the dropdown's list, and routes item selection
 * to OnItemClick. Interact stores the caller's callback and shows the dropdown. Complete hides it.
 */
using System;
using System.Linq;
using MaterialUI;
using UnityEngine;

namespace Assets.Scripts.UI.GUI.CommonUI.SettingsSelection
{
    public class PromptWidgetMaterialUiIntDropdown : MonoBehaviour, IPromptWidget
    {
        private string _title;
        private string[] _selectionList;
        
        
        private ImageData _icon;
        private Action<int> _callback;

        [SerializeField] private MaterialDropdown _materialDropdown;

        public PromptWidgetMaterialUiIntDropdown(string title, string[] list)
        {
            Init(title, list, "");
        }
        
        public void Init(string title, string[] list, string description)
        {
            _title = title;
            _selectionList = list;
            var optionDataList = new OptionDataList();
            
            // Options keep their array order, so the position of each entry in list matches the
            // index it occupies in the dropdown.
            var data = _selectionList.Select(item => new OptionData(item, null, null));
            
            optionDataList.options.AddRange(data);
            
            // Replaces any list installed by an earlier Init.
            _materialDropdown.optionDataList = optionDataList;
            _materialDropdown.highlightCurrentlySelected = true;
            _materialDropdown.onItemSelected.AddListener(OnItemClick);
        }

        /// <summary>
        /// Complete closes the dropdown.
        /// </summary>
        public void Complete()
        {
            _materialDropdown.Hide();
        }

        public void Interact(Action<int> selectionCallback, int selectedIndex)
        {
            // Only the callback changes per call; the options come from the last Init.
            _callback = selectionCallback;
            _materialDropdown.Show();
        }

        private void OnItemClick(int value)
        {
            // Forwards the dropdown's index unchanged to the callback from the latest Interact.
            _callback.Invoke(value);
        }
    }
}
