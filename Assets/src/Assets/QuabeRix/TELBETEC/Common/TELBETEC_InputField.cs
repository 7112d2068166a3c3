/*
 * Wraps a labelled TextMesh Pro input field with a line for validation messages. Owners bind a
 * handler to the field's end-of-edit event and set the text or validation message directly. The
 * validation line starts empty.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.QuabeRix.TELBETEC.Common
{
    public class TELBETEC_InputField : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _label;
        [SerializeField] public TMP_InputField InputField;
        [SerializeField] private TextMeshProUGUI _validationText;

        private void Awake()
        {
            SetValidationText("");
        }

        public void SetLabelText(string targetText)
        {
            _label.text = targetText;
        }

        public void BindEditFunction(UnityAction<string> editAction)
        {
            InputField.onEndEdit.AddListener(editAction);
        }

        public void SetInputFieldText(string targetText)
        {
            // Sets the text without raising the field's change events, so values set by code do
            // not loop back into listeners.
            InputField.SetTextWithoutNotify(targetText);
        }

        public void SetValidationText(string targetString)
        {
            _validationText.text = targetString;
        }
    }
}
