// Stand-in for MaterialUI's dialogs (alert, progress, checkbox/radio/simple lists, prompt, date and time pickers): texts and real Buttons.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace MaterialUI
{
    public class DialogAlert : MaterialDialog
    {
        public DialogTitleSection titleSection;
        public DialogButtonSection buttonSection;
        public Text bodyText { get; private set; }

        internal virtual void Build()
        {
            if (titleSection != null) return;
            titleSection = new DialogTitleSection(transform);
            bodyText = UiBuild.AddText(transform, "Body", "");
            buttonSection = new DialogButtonSection(transform);
        }

        public void Initialize(string bodyText, Action action, string affirmativeButtonText, string title, ImageData icon,
            Action neutralAction, string neutralButtonText)
        {
            Build();
            titleSection.SetTitle(title, icon);
            this.bodyText.text = bodyText ?? "";
            buttonSection.SetButtons(this, action, affirmativeButtonText, neutralAction, neutralButtonText);
        }
    }

    public class DialogProgress : MaterialDialog
    {
        public DialogTitleSection titleSection;
        public Text bodyText { get; private set; }
        public ProgressIndicator progressIndicator { get; private set; }
        public Button closeButton { get; private set; }

        internal void Build(bool circular)
        {
            if (titleSection != null) return;
            titleSection = new DialogTitleSection(transform);
            bodyText = UiBuild.AddText(transform, "Body", "");
            var indicator = UiBuild.Child(transform, "ProgressIndicator");
            progressIndicator = circular
                ? (ProgressIndicator)indicator.AddComponent<CircularProgressIndicator>()
                : indicator.AddComponent<LinearProgressIndicator>();
            closeButton = UiBuild.AddButton(transform, "CloseButton", "X").buttonObject;
            closeButton.onClick.AddListener(Hide);
        }

        /// <summary>The close button shows only when onClose is given; it calls onClose and hides the dialog.</summary>
        public void Initialize(string bodyText, string titleText, ImageData icon, bool startStationaryAtZero = true, Action onClose = null)
        {
            Build(false);
            titleSection.SetTitle(titleText, icon);
            SetBodyText(bodyText);
            if (startStationaryAtZero) progressIndicator.SetProgress(0f, false);
            else progressIndicator.StartIndeterminate();
            if (onClose != null)
            {
                closeButton.onClick.RemoveAllListeners();
                closeButton.onClick.AddListener(() =>
                {
                    onClose();
                    Hide();
                });
            }
            closeButton.gameObject.SetActive(onClose != null);
        }

        public void SetBodyText(string text)
        {
            bodyText.text = text ?? "";
        }
    }

    /// <summary>Base of the list dialogs: title, a list of rows and the button section.</summary>
    public abstract class DialogList : MaterialDialog
    {
        public DialogTitleSection titleSection;
        public DialogButtonSection buttonSection;
        protected Transform listRoot;

        internal void Build()
        {
            if (titleSection != null) return;
            titleSection = new DialogTitleSection(transform);
            listRoot = UiBuild.Child(transform, "List").transform;
            buttonSection = new DialogButtonSection(transform);
        }

        protected void ClearList()
        {
            for (int i = listRoot.childCount - 1; i >= 0; i--)
            {
                var row = listRoot.GetChild(i).gameObject;
                row.SetActive(false);
                Destroy(row);
            }
        }
    }

    public class DialogCheckboxList : DialogList
    {
        private readonly List<Toggle> _toggles = new List<Toggle>();

        public void Initialize(string[] options, Action<bool[]> onAffirmativeButtonClicked, string affirmativeButtonText,
            string titleText, ImageData icon, Action onDismissiveButtonClicked = null, string dismissiveButtonText = null,
            Action onNeutralButtonClicked = null, string neutralButtonText = null)
        {
            Build();
            titleSection.SetTitle(titleText, icon);
            RepopulateList(options);
            buttonSection.SetButtons(this, () => onAffirmativeButtonClicked?.Invoke(_toggles.Select(t => t.isOn).ToArray()),
                affirmativeButtonText, onDismissiveButtonClicked, dismissiveButtonText,
                onNeutralButtonClicked, neutralButtonText ?? (onNeutralButtonClicked != null ? "..." : null), false);
        }

        /// <summary>Replaces the rows with new option texts, all unchecked.</summary>
        public void RepopulateList(string[] options)
        {
            ClearList();
            _toggles.Clear();
            for (int i = 0; i < options.Length; i++)
                _toggles.Add(UiBuild.AddToggle(listRoot, "Option" + i, options[i], false));
        }
    }

    public class DialogRadioList : DialogList
    {
        private readonly List<Toggle> _toggles = new List<Toggle>();
        private int selectedIndex;

        /// <summary>One Toggle a option; turning one on turns the others off.</summary>
        public void Initialize(string[] options, Action<int> onAffirmativeButtonClicked, string affirmativeButtonText,
            string titleText, ImageData icon, Action onDismissiveButtonClicked, string dismissiveButtonText, int selectedIndexStart = 0)
        {
            Build();
            titleSection.SetTitle(titleText, icon);
            ClearList();
            _toggles.Clear();
            selectedIndex = selectedIndexStart;
            for (int i = 0; i < options.Length; i++)
            {
                int index = i;
                var toggle = UiBuild.AddToggle(listRoot, "Option" + i, options[i], i == selectedIndexStart);
                toggle.onValueChanged.AddListener(isOn => OnToggle(index, isOn));
                _toggles.Add(toggle);
            }
            buttonSection.SetButtons(this, () => onAffirmativeButtonClicked?.Invoke(selectedIndex), affirmativeButtonText,
                onDismissiveButtonClicked, dismissiveButtonText);
        }

        private void OnToggle(int index, bool isOn)
        {
            if (!isOn) return;
            selectedIndex = index;
            for (int i = 0; i < _toggles.Count; i++)
                if (i != index && _toggles[i].isOn) _toggles[i].isOn = false;
        }
    }

    public class DialogSimpleList : DialogList
    {
        /// <summary>One Button a option; a click calls onItemClick with its index and hides the dialog.</summary>
        public void Initialize(OptionDataList optionDataList, Action<int> onItemClick, string titleText, ImageData icon)
        {
            Build();
            titleSection.SetTitle(titleText, icon);
            ClearList();
            for (int i = 0; i < optionDataList.options.Count; i++)
            {
                int index = i;
                var option = optionDataList.options[i];
                var button = UiBuild.AddButton(listRoot, "Option" + i, option.text);
                button.buttonObject.onClick.AddListener(() =>
                {
                    option.onOptionSelected?.Invoke();
                    onItemClick?.Invoke(index);
                    Hide();
                });
            }
            buttonSection.SetButtons(this, null, null, null, null);
            buttonSection.affirmativeButton.gameObject.SetActive(false);
        }
    }

    public class DialogPrompt : MaterialDialog
    {
        public DialogTitleSection titleSection;
        public DialogButtonSection buttonSection;
        public MaterialInputField firstInputField { get; private set; }
        private Text fieldName;

        internal void Build()
        {
            if (titleSection != null) return;
            titleSection = new DialogTitleSection(transform);
            fieldName = UiBuild.AddText(transform, "FieldName", "");
            var field = UiBuild.Child(transform, "FirstInputField");
            field.AddComponent<InputField>();
            firstInputField = field.AddComponent<MaterialInputField>();
            buttonSection = new DialogButtonSection(transform);
        }

        /// <summary>The affirmative button hands the typed text to onAffirmativeButtonClicked.</summary>
        public void Initialize(string firstFieldName, Action<string> onAffirmativeButtonClicked, string affirmativeButtonText,
            string titleText, ImageData icon, Action onDismissiveButtonClicked, string dismissiveButtonText)
        {
            Build();
            titleSection.SetTitle(titleText, icon);
            fieldName.text = firstFieldName ?? "";
            buttonSection.SetButtons(this, () => onAffirmativeButtonClicked?.Invoke(firstInputField.inputField.text),
                affirmativeButtonText, onDismissiveButtonClicked, dismissiveButtonText);
        }
    }

    /// <summary>Date or time picker: an input holding the value as text ("yyyy-MM-dd" or "HH:mm"), read back on OK.</summary>
    public class DialogPicker : MaterialDialog
    {
        public DialogTitleSection titleSection;
        public DialogButtonSection buttonSection;
        public InputField valueField { get; private set; }

        internal void Initialize(DateTime value, string format, Action<DateTime> onAffirmativeClicked, Func<DateTime, DateTime, DateTime> combine)
        {
            if (titleSection == null)
            {
                titleSection = new DialogTitleSection(transform);
                valueField = UiBuild.AddInput(transform, "Value", "");
                buttonSection = new DialogButtonSection(transform);
            }
            titleSection.SetTitle(format, null);
            // In this stub the value is edited as text in the fixed format, whereas MaterialUI's
            // date and time pickers let the user choose from a calendar and a clock face.
            valueField.text = value.ToString(format, CultureInfo.InvariantCulture);
            buttonSection.SetButtons(this, () =>
            {
                if (DateTime.TryParseExact(valueField.text, format, CultureInfo.InvariantCulture, DateTimeStyles.None, out var picked))
                    onAffirmativeClicked?.Invoke(combine(value, picked));
                else
                    Debug.LogWarning("Not a value of the form " + format + ": " + valueField.text);
            }, "OK", () => { }, "Cancel");
        }
    }

    public class DialogDatePicker : DialogPicker
    {
    }

    public class DialogTimePicker : DialogPicker
    {
    }
}
