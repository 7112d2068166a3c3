/*
 * Provides a full-screen IPromptWidget. Init stores the title, options and description. Each
 * Interact stores the caller's callback, passes the stored data to a WidgetIndexSelector and opens
 * it. Item clicks go straight to the callback, and Complete closes the selector.
 */
using System;
using MaterialUI;
using UnityEngine;

namespace Assets.Scripts.UI.GUI.CommonUI.SettingsSelection
{
    public class PromptWidgetFullScreenSelector : MonoBehaviour, IPromptWidget
    {
        [SerializeField] private WidgetIndexSelector _widgetIndexSelector;

        private string _title;
        private string[] _selectionList;
        private string _description;
        
        
        private ImageData _icon;
        private Action<int> _callback;
        
        public PromptWidgetFullScreenSelector(string title, string[] list, string description = null)
        {
            Init(title,list);
        }

        public void Init(string title, string[] list, string description = null)
        {
            _title = title;
            _selectionList = list;
            _description = description;
        }

        public void Complete()
        {
            _widgetIndexSelector.Close();
        }

        public void Interact(Action<int> selectionCallback, int selectedIndex)
        {
            _callback = selectionCallback;
            // The selector is re-initialised on every Interact, so it shows the options from the
            // latest Init.
            _widgetIndexSelector.Init(_title, _selectionList, OnItemClick, _description);
            _widgetIndexSelector.Open();
        }

        private void OnItemClick(int value)
        {
            // Uses the callback stored by the most recent Interact.
            _callback.Invoke(value);
        }
    }
}
