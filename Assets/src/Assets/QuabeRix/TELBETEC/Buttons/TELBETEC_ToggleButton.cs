/*
 * On/off toggle button with its own colour scheme. When on, it shows an opaque background in the
 * target colour; when off, it shows a half-transparent black background with a border in the
 * target colour. A click flips the state and passes the button index and the new state to the
 * callback. Forcing a state repaints without calling back. The non-interactable mode greys the
 * button but keeps its logical state for when it is re-enabled.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.QuabeRix.TELBETEC.Buttons
{
    public class TELBETEC_ToggleButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField] Button _button = default;
        [SerializeField] TMPro.TextMeshProUGUI _label = default;
        [SerializeField] Image _borderImage = default;

        private Image _backgroundImage = null;
        /// <summary>
        /// _targetColor is always opaque, and _hoverColor is the same colour at alpha 0.6;
        /// SetColour sets both together.
        /// </summary>
        private Color _targetColor = TordefenColorPallete.TolerableTordefenBlue;
        private Color _hoverColor = default;
        private Color _blackBkgColor = new Color(0, 0, 0, 0.5f);
        private Color _disabledColor = new Color(0.3f, 0.3f, 0.3f, 1f);
        private bool _isOn = true;
        private bool _isInteractable = true;
        private int _buttonIndex = 0;
        private System.Action<int, bool> _buttonClickedAction;

        public void Init(System.Action<int, bool> buttonClickedAction, int buttonIndex = 0)
        {
            // SetColour paints nothing, so it may run before the background Image is fetched.
            // ForceButtonState reads that Image and must come after the GetComponent call. Init
            // leaves every toggle on.
            SetColour(_targetColor);
            _backgroundImage = _button.GetComponent<Image>();
            _label.color = TordefenColorPallete.DefaultColor;
            ForceButtonState(true);

            _buttonIndex = buttonIndex;
            _buttonClickedAction = buttonClickedAction;
            _button.onClick.AddListener(ButtonClicked);
        }

        /// <summary>
        /// Only stores the colours; they show at the next ForceButtonState or pointer event. For
        /// example, (0.2,0.4,0.8,0.3) gives a target alpha of 1 and a hover alpha of 0.6.
        /// </summary>
        public void SetColour(Color targetColor)
        {
            _targetColor = targetColor;
            _targetColor.a = 1f;
            _hoverColor = targetColor;
            _hoverColor.a = 0.6f;
        }

        public void SetButtonText(string targetText)
        {
            _label.text = targetText;
        }

        public void SetButtonLocalizationTerm(string term)
        {
            Localize localize = _label.GetComponent<Localize>();
            // Without a Localize component on the label, nothing changes, not even the text.
            if (localize == null)
            {
                return;
            }

            string localizedText = Assets.Scripts.UI.GUI.LanguageSource.LocalizeHelper.Get(term);
            SetButtonText(localizedText);
            localize.Term = term;
        }

        private void ButtonClicked()
        {
            if(_isInteractable == false)
            {
                return;
            }

            // The state flips before the callback runs, so the callback receives the new state: a
            // toggle that was on reports false.
            ForceButtonState(!_isOn);
            _buttonClickedAction?.Invoke(_buttonIndex, _isOn);
        }

        public void ForceButtonState(bool toOn)
        {
            _isOn = toOn;
            _backgroundImage.color = _isOn ? _targetColor : _blackBkgColor;

            // The border shows only in the off state, outlining the dark background in the target
            // colour.
            _borderImage.color = _targetColor;
            _borderImage.gameObject.SetActive(!_isOn);
        }

        public void SetInteractability(bool isInteractable)
        {
            _isInteractable = isInteractable;
            // ForceButtonState(false) applies the off look, then the previous on/off value is put
            // back so that re-enabling restores it. The grey then overrides the border colour that
            // call set.
            if (_isInteractable == false)
            {
                bool wasOn = _isOn;
                ForceButtonState(false);
                _isOn = wasOn;
                _label.color = _disabledColor;
                _borderImage.color = _disabledColor;
            }
            else
            {
                _label.color = TordefenColorPallete.DefaultColor;
                ForceButtonState(_isOn);
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            // While the button is non-interactable, hover leaves the grey look untouched.
            if (_isInteractable == false)
            {
                return;
            }

            if (_backgroundImage == null)
            {
                return;
            }

            _backgroundImage.color = _hoverColor;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (_isInteractable == false)
            {
                return;
            }

            if (_backgroundImage == null)
            {
                return;
            }

            _backgroundImage.color = _isOn ? _targetColor : _blackBkgColor;
        }
    }
}
