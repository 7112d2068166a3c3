/*
 * Text button for a control bar. Its highlight line marks the active state and, in a hover colour,
 * previews hovering. A click does not change the button itself: it asks the callback to switch to
 * the opposite of the current active state, and the owner must call SetButtonActive to show the
 * result.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.QuabeRix.TELBETEC.ControlBar
{
    internal class TELBETEC_ControlBarTextButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField] private Button _button = null;
        [SerializeField] private TMPro.TextMeshProUGUI _buttonLabel = null;
        [SerializeField] private Image _buttonHighlightLine = null;

        private System.Action<int, bool> _clickAction = null;
        private int _buttonIndex = 0;
        private bool _buttonActive = false;

        public void Init(int buttonIndex, System.Action<int, bool> buttonClickAction)
        {
            _buttonIndex = buttonIndex;
            _clickAction = buttonClickAction;
            _button.onClick.AddListener(ButtonClicked);
        }

        public void UpdateButtonText(string targetText)
        {
            _buttonLabel.text = targetText;
        }

        public void UpdateButtonScriptTerm(string scriptTerm)
        {
            // Without a Localize component on the label, nothing changes. Otherwise the text is
            // set at once and the term is stored on the component.
            Localize localize = _buttonLabel.GetComponent<Localize>();
            if (localize == null)
            {
                return;
            }

            string localizedText = Assets.Scripts.UI.GUI.LanguageSource.LocalizeHelper.Get(scriptTerm);
            UpdateButtonText(localizedText);
            localize.Term = scriptTerm;
        }

        public void SetButtonActive(bool isActive)
        {
            _buttonHighlightLine.gameObject.SetActive(isActive);
            _buttonActive = isActive;

            // Activating resets the line from the hover colour to the default colour; deactivating
            // just hides it.
            if(isActive == true)
            {
                _buttonHighlightLine.color = TordefenColorPallete.DefaultColor;
            }
        }

        private void ButtonClicked()
        {
            // Requests the inverse state: an inactive button sends true and an active one sends
            // false.
            _clickAction?.Invoke(_buttonIndex, !_buttonActive);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if(_buttonHighlightLine == null)
            {
                return;
            }

            // An active button already shows its line, so hover leaves it alone.
            if(_buttonActive == true)
            {
                return;
            }

            _buttonHighlightLine.color = TordefenColorPallete.ButtonHoverColor;
            _buttonHighlightLine.gameObject.SetActive(true);
        }
        public void OnPointerExit(PointerEventData eventData)
        {
            // Exit restores the default colour and shows the line only if the button is active.
            _buttonHighlightLine.color = TordefenColorPallete.DefaultColor;
            _buttonHighlightLine.gameObject.SetActive(_buttonActive);
        }
    }
}
