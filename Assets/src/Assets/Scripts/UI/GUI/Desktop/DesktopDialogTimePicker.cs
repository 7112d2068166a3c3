/*
 * A desktop time-picker dialog that keeps hours, minutes and a format (AM, PM or 24-hour) in a
 * small model. Initialize takes the AM/PM designators and separator from the culture, builds the
 * model from a DateTime and picks the starting format. Typed input, step buttons and format
 * buttons all change the model through SetHourValue, SetMinuteValue or SetFormat, then UpdateView
 * rewrites both fields and dims the unselected format labels. On OK the chosen format is saved,
 * the model is turned into 24-hour form and the callback gets the time. Initialize must run before
 * any handler, because the model is null until then.
 */
using System.Globalization;
using UnityEngine.UI;
using System;
using UnityEngine;
using TMPro;
using MaterialUI;

namespace Assets.Scripts.UI.GUI.Desktop
{
    public class DesktopDialogTimePicker : MaterialDialog
    {
        public class DialogTimePickerModel
        {
            public int Hours;
            public int Minutes;
            /// <summary>
            /// Defaults to 24-hour because Initialize fills Hours from DateTime.Hour (0–23), so the
            /// SetFormat call that follows converts from 24-hour form.
            /// </summary>
            public int format = FORMAT_24;
        }

        DialogTimePickerModel model;

        [SerializeField]
        private Text m_TextSeparator;

        [SerializeField]
        private Text m_TextAM;

        [SerializeField]
        private Text m_TextPM;

        [SerializeField]
        private Text m_TextFT;

        [SerializeField]
        private InputField m_InputHours;

        [SerializeField]
        private InputField m_InputMinutes;

        private const int FORMAT_AM = 0;

        private const int FORMAT_PM = 1;

        private const int FORMAT_24 = 2;

        private const int MinMinutes = 0, MaxMinutes = 59;

        /// <summary>
        /// Valid hours are 0–23 in 24-hour mode and 1–12 in AM/PM mode; clamping and wrap-around
        /// both use these bounds.
        /// </summary>
        int MinHours => (model.format == FORMAT_24) ? 0 : 1;
        int MaxHours => (model.format == FORMAT_24) ? 23 : 12;

        public Text TextSeparator => m_TextSeparator;
        public Text textAM => m_TextAM;


        public Text textPM => m_TextPM;


        public Text textFT => m_TextFT;

        public InputField InputHours => m_InputHours;
        public InputField InputMinutes => m_InputMinutes;

        private Action<DateTime> m_OnAffirmativeClicked;

        [SerializeField]
        private MaterialButton m_AffirmativeButton;

        [SerializeField]
        private MaterialButton m_DismissiveButton;

        [SerializeField]
        private Image m_Header;

        public Action<DateTime> onAffirmativeClicked { get => m_OnAffirmativeClicked; set => m_OnAffirmativeClicked = value; }
        public MaterialButton affirmativeButton { get => m_AffirmativeButton; set => m_AffirmativeButton = value; }
        public MaterialButton dismissiveButton { get => m_DismissiveButton; set => m_DismissiveButton = value; }
        public Image header { get => m_Header; set => m_Header = value; }

        private CultureInfo m_currentCulture;

        public void Awake()
        {
            // If the text is not a number, the model is left unchanged and UpdateView puts the
            // previous value back in the field. Focus then moves on to the minutes field.
            InputHours.onEndEdit.AddListener((value) =>
            {
                if (int.TryParse(value, out var hours))
                {
                    SetHourValue(hours);
                }
                UpdateView();
                InputMinutes.ActivateInputField();
            });

            InputMinutes.onEndEdit.AddListener((value) =>
            {
                if (int.TryParse(value, out var minutes))
                {
                    SetMinuteValue(minutes);
                }
                UpdateView();
            });
        }

        public void Initialize(DateTime time, Action<DateTime> onAffirmativeClicked, CultureInfo currentCulture)
        {
            m_currentCulture = currentCulture;
            textAM.text = m_currentCulture.DateTimeFormat.AMDesignator;
            textPM.text = m_currentCulture.DateTimeFormat.PMDesignator;
            TextSeparator.text = m_currentCulture.DateTimeFormat.TimeSeparator;
            model = new DialogTimePickerModel { Hours = time.Hour, Minutes = time.Minute };
            this.onAffirmativeClicked = onAffirmativeClicked;
            // The rect size is read before the base Initialize() call and written back after it,
            // so any change that call makes to sizeDelta is undone.
            var size = rectTransform.sizeDelta;
            Initialize();
            rectTransform.sizeDelta = size;
            // A setting of 1 (saved by OnButtonOkClicked) means the user last confirmed in 24-hour
            // mode. Otherwise the hour picks AM or PM, e.g. 15:30 gives PM and SetFormat turns 15
            // into 3.
            if (Settings.DesktopDiveTimePickerFormatSelection == 1)
            {
                SetFormat(model, FORMAT_24);
            }
            else if (time.Hour >= 12)
            {
                SetFormat(model, FORMAT_PM);
            }
            else
            {
                SetFormat(model, FORMAT_AM);
            }
            InputHours.characterValidation = UnityEngine.UI.InputField.CharacterValidation.Integer;
            InputMinutes.characterValidation = UnityEngine.UI.InputField.CharacterValidation.Integer;
            UpdateView();
        }

        /// <summary>
        /// Hours are converted only when moving into or out of 24-hour form. 24→AM/PM: 0→12, 15→3.
        /// PM→24: 3→15, and 12 stays 12. AM→24: 12→0. Going between AM and PM changes only the
        /// format, not the number.
        /// </summary>
        public static void SetFormat(DialogTimePickerModel model, int newFormat)
        {
            switch (model.format)
            {
                case FORMAT_24:
                    if (newFormat == FORMAT_AM || newFormat == FORMAT_PM)
                    {
                        model.Hours = (model.Hours % 12);
                        if (model.Hours == 0)
                        {
                            model.Hours = 12;
                        }
                    }
                    break;
                case FORMAT_PM:
                    if (newFormat == FORMAT_24)
                    {
                        if (model.Hours < 12)
                        {
                            model.Hours = model.Hours + 12;
                        }
                    }
                    break;
                case FORMAT_AM:
                    if (newFormat == FORMAT_24)
                    {
                        if (model.Hours == 12)
                        {
                            model.Hours = 0;
                        }
                    }
                    break;
            }
            model.format = newFormat;
        }

        public void SetColor(Color accentColor)
        {
            m_Header.color = accentColor;
            m_AffirmativeButton.materialRipple.rippleData.Color = accentColor;
            m_DismissiveButton.materialRipple.rippleData.Color = accentColor;
        }

        public void UpdateView()
        {
            m_InputHours.text = model.Hours.ToString("00");
            m_InputMinutes.text = model.Minutes.ToString("00");
            setTimeButtonsColors(model.format == FORMAT_AM, model.format == FORMAT_PM, model.format == FORMAT_24);
        }

        public void OnHourButtonClicked(int value)
        {
            if (model.format == FORMAT_24)
            {
                // C# % keeps the sign, so stepping down from the minimum gives -1 or 0 and is sent
                // to MaxHours: in 24-hour mode 0-1 gives -1, which becomes 23; in 12-hour mode 1-1
                // gives 0, which becomes 12, and 11+1 gives 0, which also becomes 12.
                value = (model.Hours + value ) % 24;
            }
            else
            {
                value = (model.Hours + value )% 12;
            }
            if (value < MinHours) value = MaxHours;
            SetHourValue(value);
            UpdateView();
        }

        public void OnMinuteButtonClicked(int value)
        {
            // Wraps in both directions: 59+1 gives 0, and 0-1 gives -1, which is set to 59.
            value = (model.Minutes + value) % 60;
            if (value < 0) value = MaxMinutes;
            SetMinuteValue(value);
            UpdateView();
        }

        private void SetHourValue(int value)
        {
            // Typed values outside the range are clamped rather than wrapped, e.g. 75 in 24-hour
            // mode becomes 23.
            model.Hours = Mathf.Clamp(value, MinHours, MaxHours);
        }

        private void SetMinuteValue(int value)
        {
            model.Minutes = Mathf.Clamp(value, MinMinutes, MaxMinutes);
        }

        public void OnAMClicked()
        {
            SetFormat(model, FORMAT_AM);
            UpdateView();
        }

        public void OnPMClicked()
        {
            SetFormat(model, FORMAT_PM);
            UpdateView();
        }

        public void OnFullTimeModeClicked()
        {
            SetFormat(model, FORMAT_24);
            UpdateView();
        }

        public void setTimeButtonsColors(bool AM, bool PM, bool FT)
        {
            setColorSelected(textAM, AM);
            setColorSelected(textPM, PM);
            setColorSelected(textFT, FT);
        }

        private void setColorSelected(Text t, bool selected)
        {
            // Unselected format labels are drawn at half opacity; the RGB is kept, so only the
            // alpha shows which one is selected.
            const float alpha = 1.0f / 2.0f;
            if (selected)
            {
                t.color = new Color(t.color.r, t.color.g, t.color.b, 1f);
            }
            else
            {
                t.color = new Color(t.color.r, t.color.g, t.color.b, alpha);
            }
        }

        public void OnButtonOkClicked()
        {
            if (model.format == FORMAT_AM || model.format == FORMAT_PM)
            {
                Settings.DesktopDiveTimePickerFormatSelection = 0;
            }
            else
            {
                Settings.DesktopDiveTimePickerFormatSelection = 1;
            }
            SetFormat(model, FORMAT_24);
            // The model is first put into 24-hour form so that PM hours come out right, e.g. 3 PM
            // gives 15 hours. Only the time of day in the result matters, since the date part is
            // DateTime.MinValue.
            m_OnAffirmativeClicked?.Invoke(DateTime.MinValue.AddHours(model.Hours).AddMinutes(model.Minutes));
            Hide();
        }
    }
}
