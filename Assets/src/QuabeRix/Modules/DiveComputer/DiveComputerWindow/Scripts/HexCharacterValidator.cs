/*
 * Validates a Material UI input field as a hex string of bounded length and normalises the text as
 * it goes. Each time the text changes, spaces are removed, letters are upper-cased and the result
 * is cut to the maximum length, then written back to the field. The static setup method attaches a
 * new validator and configures the field for single-line alphanumeric input.
 */
using System;
using System.Text.RegularExpressions;
using MaterialUI;
using UnityEngine.UI;

namespace QuabeRix.Modules.DiveComputer.DiveComputerWindow.Scripts
{
    public class HexCharacterValidator : BaseTextValidator, ITextValidator
    {
        /// <summary>
        /// These defaults of 8 are always replaced by the constructor's arguments.
        /// </summary>
        readonly int _minLength = 8;
        readonly int _maxLength = 8;
        
        /// <summary>
        /// Last text written back; when the field still holds this text, normalisation is skipped.
        /// </summary>
        string _lastText = "";

        public HexCharacterValidator(int minLength, int maxLength)
        {
            _minLength = minLength;
            _maxLength = maxLength;
        }

        public bool IsTextValid()
        {
            var inputText = m_MaterialInputField.inputField.text;

            if (inputText != _lastText)
            {
                // Example with a maximum of 8: "ab 12 cd 34 ef" becomes "AB12CD34EF" and then
                // "AB12CD34", which passes both checks.
                inputText = inputText.Replace(" ", "").ToUpper();
                if (inputText.Length > _maxLength)
                    inputText = inputText.Substring(0, _maxLength);
            }
            
            m_MaterialInputField.inputField.text = inputText;
            _lastText = inputText;

            var withinLength = inputText.Length >= _minLength && inputText.Length <= _maxLength;
            var charsAreValid = IsHex(inputText);

            var valid = withinLength && charsAreValid;

            // Length is checked before characters, so a short string with bad characters shows the
            // minimum-length message.
            if (!withinLength)
            {
                var lengthValidationText = string.Format(I2.Loc.ScriptLocalization.validation.f_minimum_number_of_chars, _minLength);
                m_MaterialInputField.validationText.text = lengthValidationText;
                return false;
            }

            if (!charsAreValid)
            {
                m_MaterialInputField.validationText.text = I2.Loc.ScriptLocalization.validation.invalid_hex_characters;
                return false;
            }

            return valid;
        }

        bool IsHex(string text)
        {
            // The anchored match needs at least one hex digit, so an empty string fails too.
            return Regex.IsMatch(text, @"\A\b[0-9a-fA-F]+\b\Z");
        }

        public static void SetHexCharacterValidator(MaterialInputField mInputField, int minLength, int maxLength)
        {
            var hexCharacterValidator = new HexCharacterValidator(minLength, maxLength);
            mInputField.hasCharacterCounter = false;
            // The field's own limit matching is enabled only for a fixed length, such as a minimum
            // and maximum both of 8.
            mInputField.matchInputFieldCharacterLimit = maxLength == minLength;
            // The limit is 10 above the maximum, so spaces typed between digits fit before they
            // are stripped.
            mInputField.inputField.characterLimit = maxLength + 10;
            mInputField.inputField.contentType = InputField.ContentType.Alphanumeric;
            mInputField.inputField.lineType = InputField.LineType.SingleLine;
            mInputField.customTextValidator = hexCharacterValidator;
        }
    }
}
