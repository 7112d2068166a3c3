/*
 * Writes a label and a value into two Text components, treating each string as a localization term
 * when I2 Localization has term data of that name and as literal text otherwise. SetValue can also
 * hide the whole widget when the value text ends up empty.
 */
using Assets.Scripts.UI.GUI.LanguageSource;
using QuabeRix.TELBETEC.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace QuabeRix.TELBETEC.Widgets
{
    public class LabelValueWidget : MonoBehaviour
    {
        [SerializeField] private bool _disableOnEmptyValue = true;
        public UnityEngine.UI.Text Label;
        public UnityEngine.UI.Text Value;

        public void SetText(Text text, string value)
        {
            // GetTermData returns null when no term of that name exists, which sends the string
            // down the literal-text branch.
            if (I2.Loc.LocalizationManager.GetTermData(value) != null)
            {
                LocalizeHelper.SetTerm(text, value);
            }
            else
            {
                text.text = value;
                text.InvokeTextChange();
            }
        }

        public void SetLabel(string label)
        {
            SetText(Label, label);
        }

        public void SetValue(string value)
        {
            SetText(Value, value);
            if (_disableOnEmptyValue)
            {
                // Reads Value.text after SetText rather than the argument, so the check sees what
                // was written into the component.
                gameObject.SetActive(!string.IsNullOrEmpty(Value.text));
            }
        }

        public void SetValueTerm(string term)
        {
            LocalizeHelper.SetTerm(Value, term);
        }

        public void SetLabelAndValue(string label, string value)
        {
            SetLabel(label);
            SetValue(value);
        }
    }
}
