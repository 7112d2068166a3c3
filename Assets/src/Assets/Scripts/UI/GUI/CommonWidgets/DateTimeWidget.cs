/*
 * Shows a stored DateTime as the prefix plus a date and time formatted with the user's TimeFormat
 * and DateFormat settings. Setting DateTime or calling either SetDateTime overload stores the
 * value and redraws. Start subscribes the redraw to Settings changes so that format changes show
 * at once, and OnDestroy removes the subscription.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Utility;
using CalraTo;

namespace Assets.Scripts.UI.GUI.CommonWidgets
{
    public class DateTimeWidget : MonoBehaviour
    {
        [SerializeField] private Text _text;
        [SerializeField] private string _prefix;

        /// <summary>
        /// Set when the component is created, but not drawn until a setter or a Settings change
        /// triggers UpdateTextToTime.
        /// </summary>
        private DateTime _dateTime = DateTime.UtcNow;

        public DateTime DateTime
        {
            get => _dateTime;
            set
            {
                _dateTime = value;
                UpdateTextToTime();
            }
        }

        public string Prefix
        {
            get => _prefix;
            // This does not redraw; a new prefix appears on the next update.
            set => _prefix = value;
        }

        public Text Text => _text;

        void Start()
        {
            Settings.SettingsChanged += UpdateTextToTime;
        }

        void OnDestroy()
        {
            Settings.SettingsChanged -= UpdateTextToTime;
        }

        public void SetDateTime(DateTime dateTime)
        {
            _dateTime = dateTime;
            UpdateTextToTime();
        }
        public void SetDateTime(uint unixTime)
        {
            // Converts the value through the FromUnixTimeStamp extension, called on a default
            // DateTime.
            _dateTime = new DateTime().FromUnixTimeStamp(unixTime);
            UpdateTextToTime();
        }

        private void UpdateTextToTime()
        {
            _text.text = _prefix + UnitFormatter.FormatDateTimeString(_dateTime,
                             Settings.TimeFormat, Settings.DateFormat);
        }

    }
}
