/*
 * Shows the prefix plus the stored DateTime formatted by UnitFormatter.FormatTime with the
 * TimeFormat setting. It redraws when the value is set through DateTime or SetDateTime, and on
 * every Settings change between Start and OnDestroy.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Utility;

namespace Assets.Scripts.UI.GUI.CommonWidgets
{
    public class TimeWidget : MonoBehaviour
    {
        [SerializeField] private Text _text;
        [SerializeField] private string _prefix;

        /// <summary>
        /// Holds the creation time until set; nothing is drawn until the first setter call or
        /// Settings change.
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
            // Changing Prefix does not redraw.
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

        private void UpdateTextToTime()
        {
            _text.text = _prefix + UnitFormatter.FormatTime(_dateTime, Settings.TimeFormat);
        }

    }
}
