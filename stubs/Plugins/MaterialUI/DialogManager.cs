// Stand-in for MaterialUI's DialogManager: creates each dialog as a GameObject under one "DialogManager" object (a custom
// dialog from its Resources prefab when there is one).
using System;
using UnityEngine;

namespace MaterialUI
{
    public class DialogManager : MonoBehaviour
    {
        private static DialogManager _instance;

        private static DialogManager instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<DialogManager>();
                    if (_instance == null)
                        _instance = new GameObject("DialogManager", typeof(RectTransform)).AddComponent<DialogManager>();
                }
                return _instance;
            }
        }

        public static RectTransform rectTransform => instance.GetComponent<RectTransform>();

        private static T Create<T>(string name) where T : MaterialDialog
        {
            // A dialog prefab of that name in Resources is the dialog (its children and values), as MaterialUI loads it.
            if (Resources.Load(name) is GameObject prefab && prefab.GetComponent<T>() != null)
            {
                var dialog = Instantiate(prefab, instance.transform).GetComponent<T>();
                dialog.gameObject.SetActive(false);
                return dialog;
            }
            // With no matching prefab in Resources, this stub builds a bare GameObject and adds
            // the dialog component, whereas MaterialUI always instantiates its dialogs from
            // prefabs.
            var go = UiBuild.Child(instance.transform, name);
            go.SetActive(false);
            return go.AddComponent<T>();
        }

        /// <summary>A dialog of the caller's own type; the name stands for the prefab that would hold it.</summary>
        public static T CreateCustomDialog<T>(string dialogPrefabPath) where T : MaterialDialog
        {
            var dialog = Create<T>(dialogPrefabPath);
            (dialog as DialogAlert)?.Build();
            return dialog;
        }

        public static DialogAlert CreateAlert()
        {
            var dialog = Create<DialogAlert>("DialogAlert");
            dialog.Build();
            return dialog;
        }

        public static DialogAlert ShowAlert(string bodyText, string title)
        {
            return ShowAlert(bodyText, null, "OK", title, null);
        }

        public static DialogAlert ShowAlert(string bodyText, string title, ImageData icon)
        {
            return ShowAlert(bodyText, null, "OK", title, icon);
        }

        public static DialogAlert ShowAlert(string bodyText, Action action = null, string affirmativeButtonText = "OK",
            string title = null, ImageData icon = null, Action neutralAction = null, string neutralButtonText = null)
        {
            var dialog = CreateAlert();
            dialog.Initialize(bodyText, action, affirmativeButtonText, title, icon, neutralAction, neutralButtonText);
            dialog.Show();
            return dialog;
        }

        public static DialogProgress CreateProgressLinear()
        {
            var dialog = Create<DialogProgress>("DialogProgress");
            dialog.Build(false);
            return dialog;
        }

        public static DialogProgress CreateProgressCircular()
        {
            var dialog = Create<DialogProgress>("DialogProgress");
            dialog.Build(true);
            return dialog;
        }

        public static DialogProgress ShowProgressLinear(string bodyText, string titleText = null, ImageData icon = null,
            bool startStationaryAtZero = true, Action onClose = null)
        {
            var dialog = CreateProgressLinear();
            dialog.Initialize(bodyText, titleText, icon, startStationaryAtZero, onClose);
            dialog.Show();
            return dialog;
        }

        public static DialogCheckboxList ShowCheckboxList(string[] options, Action<bool[]> onAffirmativeButtonClicked,
            string affirmativeButtonText, string titleText, ImageData icon, Action onDismissiveButtonClicked = null,
            string dismissiveButtonText = null, Action onNeutralButtonClicked = null, string neutralButtonText = null)
        {
            var dialog = Create<DialogCheckboxList>("DialogCheckboxList");
            dialog.Initialize(options, onAffirmativeButtonClicked, affirmativeButtonText, titleText, icon,
                onDismissiveButtonClicked, dismissiveButtonText, onNeutralButtonClicked, neutralButtonText);
            dialog.Show();
            return dialog;
        }

        public static DialogRadioList CreateRadioList()
        {
            var dialog = Create<DialogRadioList>("DialogRadioList");
            dialog.Build();
            return dialog;
        }

        public static DialogRadioList ShowRadioList(string[] options, Action<int> onAffirmativeButtonClicked,
            string affirmativeButtonText = "OK", string titleText = null, ImageData icon = null, Action onCancel = null,
            string dismissiveButtonText = "Cancel", int selectedIndexStart = 0)
        {
            var dialog = CreateRadioList();
            dialog.Initialize(options, onAffirmativeButtonClicked, affirmativeButtonText, titleText, icon, onCancel,
                dismissiveButtonText, selectedIndexStart);
            dialog.Show();
            return dialog;
        }

        public static DialogSimpleList CreateSimpleList()
        {
            var dialog = Create<DialogSimpleList>("DialogSimpleList");
            dialog.Build();
            return dialog;
        }

        public static DialogPrompt ShowPrompt(string firstFieldName, Action<string> onAffirmativeButtonClicked,
            string affirmativeButtonText, string titleText, ImageData icon, Action onDismissiveButtonClicked,
            string dismissiveButtonText)
        {
            var dialog = Create<DialogPrompt>("DialogPrompt");
            dialog.Initialize(firstFieldName, onAffirmativeButtonClicked, affirmativeButtonText, titleText, icon,
                onDismissiveButtonClicked, dismissiveButtonText);
            dialog.Show();
            return dialog;
        }

        public static DialogDatePicker ShowDatePicker(int year, int month, int day, Action<DateTime> onAffirmativeClicked)
        {
            var dialog = Create<DialogDatePicker>("DialogDatePicker");
            dialog.Initialize(new DateTime(year, month, day), "yyyy-MM-dd", onAffirmativeClicked, (start, picked) => picked.Date);
            dialog.Show();
            return dialog;
        }

        public static DialogTimePicker ShowTimePicker(DateTime time, Action<DateTime> onAffirmativeClicked)
        {
            var dialog = Create<DialogTimePicker>("DialogTimePicker");
            dialog.Initialize(time, "HH:mm", onAffirmativeClicked, (start, picked) => start.Date + picked.TimeOfDay);
            dialog.Show();
            return dialog;
        }
    }
}
