/*
 * Provides an IPromptWidget that uses a simple-list dialog from DialogManager. Init builds the
 * dialog from the options and title, with OnItemClick as the pick handler. Interact only stores
 * the callback and shows the dialog, and Complete hides it.
 */
using System;
using System.Linq;
using MaterialUI;
using UnityEngine;

namespace Assets.Scripts.UI.GUI.CommonUI.SettingsSelection
{
    public class PromptWidgetMaterialUiIntSelection : MonoBehaviour, IPromptWidget
    {
        private string _title;
        private string[] _selectionList;
        private ImageData _icon;
        

        private DialogSimpleList _dialog;
        private Action<int> _callback;


        public PromptWidgetMaterialUiIntSelection(string title, string[] list)
        {
            Init(title,list, "");
        }

        public void Init(string title, string[] list, string description)
        {
            _title = title;
            _selectionList = list;

            // Each Init creates a new dialog and replaces the reference to the previous one.
            _dialog = DialogManager.CreateSimpleList();

            var optionDataList = new OptionDataList();
            var data = _selectionList.Select(item => new OptionData(item, null, null));
            optionDataList.options.AddRange(data);
            _dialog.Initialize(optionDataList, OnItemClick, _title, _icon);
            // Keeping the dialog after Hide lets Complete hide it and a later Interact show it
            // again.
            _dialog.destroyOnHide = false;
        }

        public void Complete()
        {
            _dialog.Hide();
        }

        public void Interact(Action<int> selectionCallback, int selectedIndex)
        {
            _callback = selectionCallback;
            _dialog.Show();
        }

        private void OnItemClick(int value)
        {
            // Passes the picked index straight to the callback stored by the latest Interact.
            _callback.Invoke(value);
        }
    }
}
