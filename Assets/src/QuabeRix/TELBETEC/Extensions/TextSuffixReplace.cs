using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace QuabeRix.TELBETEC.Extensions
{
    /// <summary>
    /// Automatic truncates the text to fit within the bounds of the parent container.
    /// It also applies a suffix to the text as a way to indicate that the text is cut off.
    /// </summary>
    [RequireComponent(typeof(Text))]
    public class TextSuffixReplace : UIBehaviour, ITextOnChange
    {
        /// <summary>
        /// Appended after each trimmed version of the text so a cut-off is visible.
        /// </summary>
        [SerializeField]
        private string _suffix = "...";

        [SerializeField]
        private Text _text;

        public void OnTextChange(string text)
        {
            SetText(text);
        }

        /// <summary>
        /// Sets the text and refreshes the text with the current size.
        /// </summary>
        public void SetText(string text)
        {
            _originalText = text;
            OnRectTransformDimensionsChange();
        }

        /// <summary>
        /// Unity calls this on every resize, so the text is re-fitted from the full original each
        /// time. It drops one character per pass, so a 20-character text that fits at 12 is
        /// measured 8 times. The result can end as just the suffix.
        /// </summary>
        protected override void OnRectTransformDimensionsChange()
        {
            string fittedText = _originalText;
            float availableWidth = _text.rectTransform.rect.width;
            float measurement = _text.CalculateTextWidth(_originalText);
            int iteration = 0;
            while (measurement > availableWidth && fittedText.Length > 0)
            {
                iteration++;
                // Stops before the cut reaches zero length, which would leave only the suffix.
                if (iteration >= _originalText.Length)
                {
                    break;
                }

                fittedText = fittedText.Substring(0, _originalText.Length - iteration);
                fittedText += _suffix;
                measurement = _text.CalculateTextWidth(fittedText);
            }

            _text.text = fittedText;
        }

        private string _originalText = "";
    }
}
