using UnityEngine.UI;

namespace Assets.Scripts.UI.Extensions
{
    /// <summary>
    /// Attach this to a text that may be truncated; the visible part of the text is followed by "..."
    /// </summary>
    public class TextTruncExt : Text
    {
        #region Private/Protected Variables
        string updatedText = string.Empty;
        string truncatedFrom = string.Empty;
        #endregion
        #region UnityOverriddenMethods
        /// <summary>
        /// When the generator drew fewer characters than the text holds, the visible part minus
        /// three characters plus "..." is kept for Update to apply. Example: 20 of 30 characters
        /// visible gives the first 17 characters followed by "...". Text of five characters or
        /// fewer is never shortened.
        /// </summary>
        protected override void OnPopulateMesh(VertexHelper toFill)
        {

            var cache = cachedTextGenerator;
            if (this.text.Length > cache.characterCountVisible)
            {
                if (cache.characterCount > 5 && cache.characterCountVisible >= 3) //to prevent crazy text messes on small text boxes
                {
                    truncatedFrom = this.text;
                    updatedText = this.text.Substring(0, cachedTextGenerator.characterCountVisible - 3) + "...";
                }
            }

            base.OnPopulateMesh(toFill);
        }
        /// <summary>
        /// The text is changed here instead of during mesh population, and only when it differs, so
        /// the shortened text does not set off another rebuild on every frame.
        /// </summary>
        private void Update()
        {
            if (updatedText != string.Empty)
            {
                if (updatedText != text && text == truncatedFrom)
                {
                    this.text = updatedText;
                }
            }
        }

        #endregion
    }
}
