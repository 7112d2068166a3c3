/*
 * Drives a progress bar and its text label. Each SetProgress overload ends in SetProgress(float),
 * which records a point for the remaining-time estimate, clamps the slider to 0..1 and rebuilds
 * the text. The text comes from a format string with Current as {0} and Total as {1}, optionally
 * followed by a percentage and an estimated remaining time. Overloads that take a text overwrite
 * the built text afterwards.
 */
using System;
using Assets.Scripts.UI.Helpers;
using UnityEngine;
using UnityEngine.UI;

namespace QuabeRix.TELBETEC.Widgets
{
    public class ProgressSlider : MonoBehaviour
    {
        /// <summary>
        /// Format string with {0} for Current and {1} for Total.
        /// </summary>
        private string _textLabelFormat = "Doing Something {0}/{1}";
        [SerializeField] private Button SliderButton;
        [SerializeField] private Button CancelButton;
        public Slider Slider;
        public Text Text;
        public Action OnCancel;
        public Action OnPressed;
        public int Current { get; private set; }
        public int Total { get; private set; }
        public bool EnableTimeEstimate { get; set; } = false;
        
        private readonly RemainingTimeEstimater _timeEstimater = new RemainingTimeEstimater();

        public void SetTextFormat(string format)
        {
            _textLabelFormat = format;
        }

        private void Start()
        {
            Slider.value = 0f;
            // Listeners are added in Start and invoke the actions null-safely, so OnPressed and
            // OnCancel can be assigned or replaced at any time.
            SliderButton.onClick.AddListener(() => { OnPressed?.Invoke(); });
            CancelButton.onClick.AddListener(() => { OnCancel?.Invoke(); });
        }

        private void UpdateTextProgress()
        {
            string formatedLabel = String.Format(_textLabelFormat, Current, Total);
            
            // Duration makes the estimate non-negative before it is shown.
            var span = _timeEstimater.GetEta().Duration();
            // Example: Current 3 and Total 12 give 3/12*100 = 25, shown as "25%" followed by the
            // estimate in TimeSpan general short form.
            string timeProgress = String.Format("{0}\n{1:F0}% ({2:g})", formatedLabel, (float) Current/Total*100f, span);
            formatedLabel = EnableTimeEstimate ? timeProgress : formatedLabel;;
            Text.text = String.Format(formatedLabel, Current, Total);
        }

        /// <summary>
        /// Set progress based on text label that is formated {Current}/{Total}
        /// </summary>
        /// <param name="progress">0.0 - 1.0</param>
        public void SetProgress(float progress)
        {
            // Records the value as a percentage before clamping, so the estimator sees the raw
            // value passed in.
            _timeEstimater.AddDataPoint(progress*100f, DateTime.Now);
            Slider.value = Mathf.Clamp(progress, 0f, 1f);
            UpdateTextProgress();
        }

        /// <summary>
        /// Set progress label 
        /// </summary>
        public void SetProgress(float progress, string text)
        {
            SetProgress(progress);
            Text.text = text;
        }

        public void SetProgress(int progress, int total)
        {
            // Example: 3 of 4 gives 0.75. Current and Total are not changed here, so the text
            // keeps their previous values.
            float progressNormalized = (float) progress / (float) total;
            SetProgress(progressNormalized);
        }

        /// <summary>
        /// Set Label to reflect {Current}/{Total} values. Can also set normailized Current/Total progress
        /// </summary>
        public void SetProgress(int current, int total, float progress)
        {
            Current = current;
            Total = total;
            // The 0 of 0 case clears the text and slider without recording an estimator point.
            if (current == 0 && total == 0)
            {
                Text.text = "";
                Slider.value = 0f;
                return;
            }
            SetProgress(progress);
        }
        
        /// <summary>
        /// Set Label to reflect {Current}/{Total} values. And custom text
        /// </summary>
        public void SetProgress(int current, int total, string text)
        {
            Current = current;
            Total = total;
            // Example: 2 of 8 gives 0.25, and the built text is then replaced by the given text.
            float progressNormalized = (float) current / (float) total;
            SetProgress(progressNormalized, text);
        }
    }
}
