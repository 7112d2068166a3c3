// Stand-in for the Unity engine: UnityEngine.UI.InputField and Dropdown; setting text or value invokes the listeners.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class InputField : Selectable, IUpdateSelectedHandler, ISubmitHandler, IPointerClickHandler
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        public enum InputType { Standard, AutoCorrect, Password }
        public enum CharacterValidation { None, Integer, Decimal, Alphanumeric, Name, EmailAddress }
        public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }
        public delegate char OnValidateInput(string text, int charIndex, char addedChar);
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class EndEditEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] protected Text m_TextComponent;
        [SerializeField] protected Graphic m_Placeholder;
        [SerializeField] ContentType m_ContentType;
        [SerializeField] InputType m_InputType;
        [SerializeField] TouchScreenKeyboardType m_KeyboardType;
        [SerializeField] LineType m_LineType;
        [SerializeField] CharacterValidation m_CharacterValidation;
        [SerializeField] int m_CharacterLimit;
        [SerializeField] bool m_ReadOnly;
        [SerializeField] SubmitEvent m_OnSubmit = new SubmitEvent();
        [SerializeField] EndEditEvent m_OnEndEdit = new EndEditEvent();
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField] protected string m_Text = "";
        OnValidateInput m_OnValidateInput;
        bool _focused;
        int _caret, _anchor;

        public Text textComponent { get => m_TextComponent; set => m_TextComponent = value; }
        public Graphic placeholder { get => m_Placeholder; set => m_Placeholder = value; }
        public ContentType contentType { get => m_ContentType; set => m_ContentType = value; }
        public InputType inputType { get => m_InputType; set => m_InputType = value; }
        public TouchScreenKeyboardType keyboardType { get => m_KeyboardType; set => m_KeyboardType = value; }
        public LineType lineType { get => m_LineType; set => m_LineType = value; }
        public bool multiLine => m_LineType != LineType.SingleLine;
        public CharacterValidation characterValidation { get => m_CharacterValidation; set => m_CharacterValidation = value; }
        public int characterLimit { get => m_CharacterLimit; set { m_CharacterLimit = Math.Max(0, value); SetText(m_Text, true); } }
        public bool readOnly { get => m_ReadOnly; set => m_ReadOnly = value; }
        public SubmitEvent onSubmit { get => m_OnSubmit; set => m_OnSubmit = value; }
        public EndEditEvent onEndEdit { get => m_OnEndEdit; set => m_OnEndEdit = value; }
        public OnChangeEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public OnValidateInput onValidateInput { get => m_OnValidateInput; set => m_OnValidateInput = value; }
        public bool isFocused => _focused;
        public bool wasCanceled { get; private set; }
        public int caretPosition { get => _caret; set { _caret = Mathf.Clamp(value, 0, m_Text.Length); _anchor = _caret; } }
        public int selectionAnchorPosition { get => _anchor; set => _anchor = Mathf.Clamp(value, 0, m_Text.Length); }
        public int selectionFocusPosition { get => _caret; set => _caret = Mathf.Clamp(value, 0, m_Text.Length); }

        public string text { get => m_Text; set => SetText(value, true); }
        public void SetTextWithoutNotify(string input) => SetText(input, false);

        protected virtual void SetText(string value, bool sendCallback)
        {
            value = value ?? "";
            if (m_LineType == LineType.SingleLine) value = value.Replace("\0", "").Replace("\n", "").Replace("\t", "");
            if (m_CharacterValidation != CharacterValidation.None)
                value = new string(value.Where((ch, i) => Valid(value.Substring(0, i), ch)).ToArray());
            if (m_CharacterLimit > 0 && value.Length > m_CharacterLimit) value = value.Substring(0, m_CharacterLimit);
            if (m_Text == value) return;
            m_Text = value;
            _caret = _anchor = Math.Min(_caret, m_Text.Length);
            UpdateLabel();
            if (sendCallback) m_OnValueChanged.Invoke(m_Text);
        }

        bool Valid(string before, char ch)
        {
            switch (m_CharacterValidation)
            {
                case CharacterValidation.Integer: return char.IsDigit(ch) || (ch == '-' && before.Length == 0);
                case CharacterValidation.Decimal: return char.IsDigit(ch) || (ch == '-' && before.Length == 0) || ((ch == '.' || ch == ',') && !before.Contains('.') && !before.Contains(','));
                case CharacterValidation.Alphanumeric: return char.IsLetterOrDigit(ch);
                case CharacterValidation.Name: return char.IsLetter(ch) || ch == ' ' || ch == '\'' || ch == '-';
                case CharacterValidation.EmailAddress: return char.IsLetterOrDigit(ch) || "@.-_+!#$%&'*/=?^`{|}~".IndexOf(ch) >= 0;
                default: return true;
            }
        }

        public void ForceLabelUpdate() => UpdateLabel();

        protected void UpdateLabel()
        {
            if (m_TextComponent != null)
                m_TextComponent.text = m_InputType == InputType.Password || m_ContentType == ContentType.Password || m_ContentType == ContentType.Pin ? new string('*', m_Text.Length) : m_Text;
            if (m_Placeholder != null) m_Placeholder.enabled = string.IsNullOrEmpty(m_Text);
        }

        /// <summary>Types characters as a keyboard would: each passes onValidateInput, the validation and the limit.</summary>
        public void Append(string input)
        {
            if (m_ReadOnly) return;
            foreach (var c0 in input ?? "")
            {
                var c = m_OnValidateInput != null ? m_OnValidateInput(m_Text, m_Text.Length, c0) : c0;
                if (c == 0 || !Valid(m_Text, c) || (m_LineType == LineType.SingleLine && (c == '\n' || c == '\t'))) continue;
                if (m_CharacterLimit > 0 && m_Text.Length >= m_CharacterLimit) break;
                SetText(m_Text + c, true);
                _caret = _anchor = m_Text.Length;
            }
        }

        public void ActivateInputField() { if (IsActive() && IsInteractable()) { _focused = true; Select(); } }
        public void DeactivateInputField()
        {
            if (!_focused) return;
            _focused = false;
            m_OnEndEdit.Invoke(m_Text);
        }
        public void MoveTextEnd(bool shift) { _caret = m_Text.Length; if (!shift) _anchor = _caret; }
        public void MoveTextStart(bool shift) { _caret = 0; if (!shift) _anchor = 0; }

        public override void OnSelect(BaseEventData eventData) { base.OnSelect(eventData); ActivateInputField(); }
        public override void OnDeselect(BaseEventData eventData) { DeactivateInputField(); base.OnDeselect(eventData); }
        public virtual void OnPointerClick(PointerEventData eventData) => ActivateInputField();
        public virtual void OnUpdateSelected(BaseEventData eventData) { }
        public virtual void OnSubmit(BaseEventData eventData)
        {
            if (!IsActive() || !IsInteractable()) return;
            if (_focused) { DeactivateInputField(); m_OnSubmit.Invoke(m_Text); }
            else ActivateInputField();
        }

        protected override void OnEnable() { base.OnEnable(); UpdateLabel(); }
        protected override void OnDisable() { _focused = false; base.OnDisable(); }
    }

    public class Dropdown : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField] string m_Text;
            [SerializeField] Sprite m_Image;
            public OptionData() { }
            public OptionData(string text) { m_Text = text; }
            public OptionData(Sprite image) { m_Image = image; }
            public OptionData(string text, Sprite image) { m_Text = text; m_Image = image; }
            public string text { get => m_Text; set => m_Text = value; }
            public Sprite image { get => m_Image; set => m_Image = value; }
        }
        [Serializable] public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] RectTransform m_Template;
        [SerializeField] Text m_CaptionText;
        [SerializeField] Image m_CaptionImage;
        [SerializeField] Text m_ItemText;
        [SerializeField] Image m_ItemImage;
        [SerializeField] int m_Value;
        [SerializeField] List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] DropdownEvent m_OnValueChanged = new DropdownEvent();
        bool _expanded;

        public RectTransform template { get => m_Template; set => m_Template = value; }
        public Text captionText { get => m_CaptionText; set { m_CaptionText = value; RefreshShownValue(); } }
        public Image captionImage { get => m_CaptionImage; set { m_CaptionImage = value; RefreshShownValue(); } }
        public Text itemText { get => m_ItemText; set => m_ItemText = value; }
        public Image itemImage { get => m_ItemImage; set => m_ItemImage = value; }
        public List<OptionData> options { get => m_Options; set { m_Options = value; RefreshShownValue(); } }
        public DropdownEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public int value { get => m_Value; set => Set(value, true); }
        public bool IsExpanded => _expanded;
        public void SetValueWithoutNotify(int input) => Set(input, false);

        void Set(int v, bool sendCallback)
        {
            v = Mathf.Clamp(v, 0, Math.Max(0, m_Options.Count - 1));
            if (m_Value == v) return;
            m_Value = v;
            RefreshShownValue();
            if (sendCallback) m_OnValueChanged.Invoke(m_Value);
        }

        public void RefreshShownValue()
        {
            var data = m_Options.Count > 0 && m_Value < m_Options.Count ? m_Options[m_Value] : new OptionData();
            if (m_CaptionText != null) m_CaptionText.text = data.text ?? "";
            if (m_CaptionImage != null) { m_CaptionImage.sprite = data.image; m_CaptionImage.enabled = data.image != null; }
        }

        public void AddOptions(List<OptionData> options) { m_Options.AddRange(options); RefreshShownValue(); }
        public void AddOptions(List<string> options) { m_Options.AddRange(options.Select(o => new OptionData(o))); RefreshShownValue(); }
        public void AddOptions(List<Sprite> options) { m_Options.AddRange(options.Select(o => new OptionData(o))); RefreshShownValue(); }
        public void ClearOptions() { m_Options.Clear(); m_Value = 0; RefreshShownValue(); }

        public void Show() { if (IsActive() && IsInteractable()) _expanded = true; }
        public void Hide() => _expanded = false;
        public virtual void OnPointerClick(PointerEventData eventData) => Show();
        public virtual void OnSubmit(BaseEventData eventData) => Show();
        protected override void Start() { base.Start(); RefreshShownValue(); }
    }
}

namespace UnityEngine
{
    public enum TouchScreenKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress, NintendoNetworkAccount, Social, Search, DecimalPad, OneTimeCode }

    public class TouchScreenKeyboard
    {
        public static bool visible => false;
        public static bool hideInput { get; set; }
        public static bool isSupported => false;
        public string text { get; set; } = "";
    }
}
