/*
 * Extension methods for legacy UI Text. SetText assigns the text and then notifies every
 * ITextOnChange component on the same GameObject. CalculateTextWidth adds up per-character
 * advances from the font, and DoesTextFit compares that sum with the rect width.
 */
using UnityEngine;
using UnityEngine.UI;

namespace QuabeRix.TELBETEC.Extensions
{
    public static class UnityTextExtention
    {
        public static void InvokeTextChange(this Text text)
        {
            // Only components on this GameObject are notified, not those on children.
            MonoBehaviour[] components = text.GetComponents<MonoBehaviour>();

            foreach (var c in components)
            {
                if (c is ITextOnChange tSub)
                {
                    tSub.OnTextChange(text.text);
                }
            }
        }

        public static void SetText(this Text myText, string value)
        {
            myText.text = value;
            InvokeTextChange(myText);
        }

        /// <summary>
        /// Checks to see if text fits width - does not account for anchoring - make so rect size on second dimenions is 0
        /// </summary>
        /// <returns></returns>
        public static bool DoesTextFit(this Text text, string str)
        {
            return text.CalculateTextWidth(str) <= text.rectTransform.rect.width;
        }

        public static float CalculateTextWidth(this Text text, string str)
        {
            int totalLength = 0;
            Font myFont = text.font;
            CharacterInfo characterInfo = new CharacterInfo();

            // Requesting the characters first puts their glyphs into the font texture at this size
            // and style, so GetCharacterInfo can find them.
            myFont.RequestCharactersInTexture(str, text.fontSize, text.fontStyle);
            for (int i = 0; i < str.Length; i++)
            {
                if (!myFont.GetCharacterInfo(str[i], out characterInfo, text.fontSize))
                {
                    // Each character the font lookup fails on adds 5 extra units; for example, two
                    // found glyphs with advances 7 and 8 give 15.
                    totalLength += 5;
                }

                totalLength += characterInfo.advance;
            }

            // The sum is an int widened to float, so the width is always a whole number of units.
            return totalLength;
        }
    }
}
