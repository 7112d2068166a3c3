// Stand-in for MaterialUI's MaterialInputField and its text validators: wraps the InputField on its GameObject.
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MaterialUI
{
    public interface ITextValidator
    {
        void Init(MaterialInputField materialInputField);
        bool IsTextValid();
    }

    public class BaseTextValidator
    {
        protected MaterialInputField m_MaterialInputField;

        public void Init(MaterialInputField materialInputField)
        {
            m_MaterialInputField = materialInputField;
        }
    }

    /// <summary>Accepts "name@domain.tld"; otherwise shows its message in the field's validation text.</summary>
    public class EmailTextValidator : BaseTextValidator, ITextValidator
    {
        private readonly string _errorMessage;

        public EmailTextValidator(string errorMessage = null)
        {
            _errorMessage = errorMessage;
        }

        public bool IsTextValid()
        {
            var valid = Regex.IsMatch(m_MaterialInputField.inputField.text ?? "", @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
            m_MaterialInputField.validationText.text = valid ? "" : _errorMessage;
            return valid;
        }
    }

    public class MaterialInputField : MonoBehaviour
    {
        private InputField _inputField;
        private Text _validationText;
        private ITextValidator _customTextValidator;
        public bool hasCharacterCounter;
        public bool matchInputFieldCharacterLimit;

        public InputField inputField
        {
            get
            {
                if (_inputField == null) _inputField = GetComponent<InputField>() ?? gameObject.AddComponent<InputField>();
                return _inputField;
            }
        }

        /// <summary>The Text that shows the field's value (made on first use when the scene gave none).</summary>
        public Text inputText
        {
            get
            {
                if (inputField.textComponent == null)
                    inputField.textComponent = UiBuild.AddText(inputField.transform, "Text", inputField.text);
                return inputField.textComponent;
            }
        }

        public Text validationText
        {
            get
            {
                if (_validationText == null) _validationText = UiBuild.AddText(transform, "ValidationText", "");
                return _validationText;
            }
        }

        public ITextValidator customTextValidator
        {
            get => _customTextValidator;
            set
            {
                _customTextValidator = value;
                _customTextValidator?.Init(this);
            }
        }

        public void OnDeselect(BaseEventData eventData)
        {
            _customTextValidator?.IsTextValid();
        }
    }
}
