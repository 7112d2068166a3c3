// Stand-in for the Unity engine: UnityEngine.UI.InputField and Dropdown; setting text or value invokes the listeners.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>What the input fields share: the character checks and the filter a new text passes.</summary>
    internal static class TextInput
    {
        internal enum Validation { None, Integer, Decimal, Alphanumeric, Name, EmailAddress }

        internal static bool Valid(Validation v, string before, char ch)
        {
            switch (v)
            {
                case Validation.Integer: return char.IsDigit(ch) || (ch == '-' && before.Length == 0);
                case Validation.Decimal: return char.IsDigit(ch) || (ch == '-' && before.Length == 0) || ((ch == '.' || ch == ',') && !before.Contains('.') && !before.Contains(','));
                case Validation.Alphanumeric: return char.IsLetterOrDigit(ch);
                // In Unity, Name validation also changes case, making a letter upper case at the
                // start or after a space and lower case elsewhere, and it refuses repeated spaces
                // or apostrophes; here characters are only accepted or dropped, and no case
                // changes.
                case Validation.Name: return char.IsLetter(ch) || ch == ' ' || ch == '\'' || ch == '-';
                // In Unity's EmailAddress validation, '@' is accepted only while the text has
                // none; this check accepts it any number of times.
                case Validation.EmailAddress: return char.IsLetterOrDigit(ch) || "@.-_+!#$%&'*/=?^`{|}~".IndexOf(ch) >= 0;
                default: return true;
            }
        }

        internal static string Filter(string value, bool singleLine, Func<(string before, char ch), bool> valid, int limit)
        {
            var sb = new System.Text.StringBuilder();
            foreach (var ch in value ?? "")
            {
                if (singleLine && (ch == '\n' || ch == '\t' || ch == '\0')) continue;
                if (!valid((sb.ToString(), ch))) continue;
                if (limit > 0 && sb.Length >= limit) break;
                sb.Append(ch);
            }
            return sb.ToString();
        }
    }

    public class InputField : Selectable, ISubmitHandler, IPointerClickHandler
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        public enum CharacterValidation { None, Integer, Decimal, Alphanumeric, Name, EmailAddress }
        public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }
        public delegate char OnValidateInput(string text, int charIndex, char addedChar);
        [Serializable] public class EndEditEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] Text m_TextComponent;
        [SerializeField] Graphic m_Placeholder;
        [SerializeField] ContentType m_ContentType;
        [SerializeField] LineType m_LineType;
        [SerializeField] CharacterValidation m_CharacterValidation;
        [SerializeField] int m_CharacterLimit;
        [SerializeField] bool m_ReadOnly;
        [SerializeField] EndEditEvent m_OnEndEdit = new EndEditEvent();
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField] string m_Text = "";
        OnValidateInput m_OnValidateInput;
        bool _focused;
        int _caret, _anchor;

        public Text textComponent { get => m_TextComponent; set { m_TextComponent = value; UpdateLabel(); } }
        public Graphic placeholder { get => m_Placeholder; set { m_Placeholder = value; UpdateLabel(); } }
        /// <summary>
        /// Only the value is stored here; in Unity, setting contentType also sets the line type and
        /// character validation that go with it, so IntegerNumber or Password change how later text
        /// is filtered.
        /// </summary>
        public ContentType contentType { get => m_ContentType; set => m_ContentType = value; }
        public LineType lineType { get => m_LineType; set => m_LineType = value; }
        public CharacterValidation characterValidation { get => m_CharacterValidation; set => m_CharacterValidation = value; }
        public int characterLimit { get => m_CharacterLimit; set { m_CharacterLimit = Math.Max(0, value); SetText(m_Text, true); } }
        public bool readOnly { get => m_ReadOnly; set => m_ReadOnly = value; }
        public EndEditEvent onEndEdit { get => m_OnEndEdit; set => m_OnEndEdit = value; }
        public OnChangeEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public OnValidateInput onValidateInput { get => m_OnValidateInput; set => m_OnValidateInput = value; }
        public bool isFocused => _focused;
        public int caretPosition { get => _caret; set { _caret = Mathf.Clamp(value, 0, m_Text.Length); _anchor = _caret; } }
        public int selectionAnchorPosition { get => _anchor; set => _anchor = Mathf.Clamp(value, 0, m_Text.Length); }

        public string text { get => m_Text; set => SetText(value, true); }
        public void SetTextWithoutNotify(string input) => SetText(input, false);

        void SetText(string value, bool sendCallback)
        {
            var validation = (TextInput.Validation)(int)m_CharacterValidation;
            value = TextInput.Filter(value, m_LineType == LineType.SingleLine, c => TextInput.Valid(validation, c.before, c.ch), m_CharacterLimit);
            if (m_Text == value) return;
            m_Text = value;
            _caret = _anchor = Math.Min(_caret, m_Text.Length);
            UpdateLabel();
            if (sendCallback) m_OnValueChanged.Invoke(m_Text);
        }

        void UpdateLabel()
        {
            if (m_TextComponent != null)
                m_TextComponent.text = m_ContentType == ContentType.Password || m_ContentType == ContentType.Pin ? new string('*', m_Text.Length) : m_Text;
            if (m_Placeholder != null) m_Placeholder.enabled = string.IsNullOrEmpty(m_Text);
        }

        /// <summary>Types characters at the caret as a keyboard would (host entry): the first replaces the selection (all of the
        /// text once focus selected it); each passes onValidateInput, the validation and the limit.</summary>
        public void Append(string input)
        {
            if (m_ReadOnly) return;
            foreach (var c0 in input ?? "")
            {
                int from = Math.Min(_anchor, _caret);
                var before = m_Text.Remove(from, Math.Abs(_caret - _anchor));
                var c = m_OnValidateInput != null ? m_OnValidateInput(before, from, c0) : c0;
                if (c == 0) continue;
                SetText(before.Insert(from, c.ToString()), true);
                _caret = _anchor = Math.Min(from + 1, m_Text.Length);
            }
        }

        /// <summary>Focus selects all of the text, as the field's select-all-on-focus does.</summary>
        public void ActivateInputField() { if (IsActive() && IsInteractable() && !_focused) { _focused = true; _anchor = 0; _caret = m_Text.Length; Select(); } }
        public void DeactivateInputField()
        {
            if (!_focused) return;
            _focused = false;
            m_OnEndEdit.Invoke(m_Text);
        }

        public override void OnSelect(BaseEventData eventData) { base.OnSelect(eventData); ActivateInputField(); }
        public override void OnDeselect(BaseEventData eventData) { DeactivateInputField(); base.OnDeselect(eventData); }
        public virtual void OnPointerClick(PointerEventData eventData) => ActivateInputField();
        public virtual void OnSubmit(BaseEventData eventData) { if (_focused) DeactivateInputField(); else ActivateInputField(); }

        protected override void OnEnable() { base.OnEnable(); UpdateLabel(); }
        protected override void OnDisable() { _focused = false; base.OnDisable(); }
    }

    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField] string m_Text;
            [SerializeField] Sprite m_Image;
            public OptionData(string text) { m_Text = text; }
            public string text { get => m_Text; set => m_Text = value; }
            public Sprite image { get => m_Image; set => m_Image = value; }
        }
        [Serializable] public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] int m_Value;
        [SerializeField] List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] DropdownEvent m_OnValueChanged = new DropdownEvent();

        public List<OptionData> options { get => m_Options; set => m_Options = value; }
        public DropdownEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public int value { get => m_Value; set => Set(value, true); }
        public void SetValueWithoutNotify(int input) => Set(input, false);

        void Set(int v, bool sendCallback)
        {
            v = Mathf.Clamp(v, 0, Math.Max(0, m_Options.Count - 1));
            if (m_Value == v) return;
            m_Value = v;
            if (sendCallback) m_OnValueChanged.Invoke(m_Value);
        }

        public void AddOptions(List<OptionData> options) => m_Options.AddRange(options);
        public void AddOptions(List<string> options) => m_Options.AddRange(options.Select(o => new OptionData(o)));
        public void ClearOptions() { m_Options.Clear(); m_Value = 0; }

        /// <summary>Would open the option list; nothing is drawn, and options are picked by setting value.</summary>
        public void Show() { }
    }
}

namespace UnityEngine
{
    public enum TouchScreenKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress, NintendoNetworkAccount, Social, Search, DecimalPad, OneTimeCode }

    /// <summary>No on-screen keyboard exists on the desktop stand-in.</summary>
    public class TouchScreenKeyboard
    {
        public static bool visible => false;
        public static bool hideInput { get; set; }
        public string text { get; set; } = "";
    }
}
