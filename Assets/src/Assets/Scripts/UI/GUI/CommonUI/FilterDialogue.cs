/*
 * Shows a searchable list dialog of string options and reports the chosen option through a
 * callback. Create instantiates the dialog prefab through DialogManager and calls Init. Init fills
 * the title, wires the OK and Cancel buttons, and hands the options, cell template, view setter,
 * pick callback and FilterFunction to the ScrollerFilter. Show does the same as Create and then
 * displays the dialog. A choice is confirmed either through the OK button, which reads the
 * scroller's current selection, or through the pick callback given to the scroller; both store
 * SelectedOptionName, call the confirm action and hide the dialog.
 */
using System;
using System.Linq;
using EnhancedUI.EnhancedScroller;
using MaterialUI;
using QuabeRix.TELBETEC.Widgets.ScrollerWithFilter;
using UnityEngine;
using UnityEngine.UI;


namespace Assets.Scripts.UI.GUI.CommonUI
{
    public class FilterDialogue : MaterialDialog
    {
        [SerializeField] private Text Title;
        [SerializeField] private Button OkButton;
        [SerializeField] private Button CancelButton;
        public GameObject ButtonArea;
        [SerializeField] private ScrollerFilter ScrollerFilter;

        public string SelectedOptionName { get; private set; }

        /// <summary>
        /// Keeps the full unfiltered list, so each filter pass searches all options rather than the
        /// result of the previous pass.
        /// </summary>
        private string[] _sourceOptions;

        public void Init(string title, string[] options, EnhancedScrollerCellView templateGameObjectFab, Action<EnhancedScrollerCellView, string> viewSetter, Action<string> selectedConfirmAction, bool closeOnPick = false)
        {
            Title.text = title;
            _sourceOptions = options;

            OkButton.onClick.AddListener(() =>
            {
                // A pick without closeOnPick is recorded by the scroller filter only.
                SelectedOptionName = ScrollerFilter.SelectedOptionName;
                selectedConfirmAction(SelectedOptionName);
                Hide();
            });
            CancelButton.onClick.AddListener(() =>
            {
                Hide();
            });

            // With closeOnPick the OK button is hidden, which leaves the scroller's pick callback
            // as the only way to confirm.
            OkButton.gameObject.SetActive(!closeOnPick);
            // Every row is built from the same template object, whatever id the scroller passes
            // in.
            ScrollerFilter.Init(
                options,
                id => templateGameObjectFab.gameObject,
                viewSetter,
                (selctedOption) =>
                {
                    SelectedOptionName = selctedOption;
                    selectedConfirmAction?.Invoke(SelectedOptionName);
                    Hide();
                },
                closeOnPick,
                FilterFunction
            );
        }

        /// <summary>
        /// Does a case-insensitive substring match over the full list and keeps the source order.
        /// For example, the filter "ab" against ["Cab", "Abe", "xyz"] yields ["Cab", "Abe"].
        /// </summary>
        private string[] FilterFunction(string filterString)
        {
            return _sourceOptions.Where((x) => x.ToLower().Contains(filterString.ToLower())).ToArray();
        }

        public static FilterDialogue Show(string title, string[] options, EnhancedScrollerCellView template, Action<EnhancedScrollerCellView, string> viewSetter, Action<string> setFont, bool closeOnPick = false)
        {
            var dialogue = Create(title, options, template, viewSetter, setFont, closeOnPick);
            dialogue.Show();
            return dialogue;
        }

        /// <summary>
        /// Create does not display the dialog, so callers that use it directly must call Show on
        /// the result themselves.
        /// </summary>
        public static FilterDialogue Create(string title, string[] options, EnhancedScrollerCellView template, Action<EnhancedScrollerCellView, string> viewSetter, Action<string> setFont, bool closeOnPick = false)
        {
            var dialogue = DialogManager.CreateCustomDialog<FilterDialogue>("FAB_Dialogue_Filter");
            dialogue.Init(title, options, template, viewSetter, setFont, closeOnPick);
            return dialogue;
        }
    }
}
