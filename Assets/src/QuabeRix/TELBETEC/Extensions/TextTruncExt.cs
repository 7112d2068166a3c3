using UnityEngine;
using UnityEngine.UI;

namespace QuabeRix.TELBETEC.Extensions
{
    /// <summary>
    /// Literallty truncates the given text with an elipsis if it's too long. Cuts off a little longer than
    /// the max number. (Some letters take up more space so the truring isn't an exact science with this implementation)
    /// </summary>
    public class TextTruncExt : Text
    {
        string updatedText = string.Empty;
        string truncatedFrom = string.Empty;

        /// <summary>
        /// The generator still holds counts from the previous build, so truncation takes effect one
        /// rebuild late.
        /// </summary>
        protected override void OnPopulateMesh(VertexHelper toFill)
        {
            // Uses the generator state from the previous population of the mesh
            TextGenerator tText = base.cachedTextGenerator;
            // Applies only when more than five characters exist and not all of them, but at least three, are visible.
            if (base.text.Length > tText.characterCountVisible && tText.characterCount > 5 && tText.characterCountVisible >= 3)
            {
                // Truncate the text to the visible characters and append an ellipsis
                truncatedFrom = base.text;
                updatedText = base.text.Substring(0, base.cachedTextGenerator.characterCountVisible - 3) + "...";
            }

            base.OnPopulateMesh(toFill);
        }

        /// <summary>
        /// The text is changed here rather than inside the mesh callback, which avoids setting text
        /// while a rebuild is in progress.
        /// </summary>
        private void Update()
        {
            if (updatedText != string.Empty && updatedText != base.text && base.text == truncatedFrom)
            {
                base.text = updatedText;
            }
        }
    }
}
