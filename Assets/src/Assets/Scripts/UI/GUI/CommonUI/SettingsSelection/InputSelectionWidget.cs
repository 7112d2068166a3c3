/*
 * Builds a settings row that shows a property's title and current choice and opens a selection
 * prompt when its button is clicked. Awake stores the starting colours. Start calls Init, which
 * takes the ISettingsProperty and IPromptWidget from the same GameObject, fills the prompt with
 * the title and option names, and subscribes to language changes. A chosen index comes back from
 * the prompt through OnSelectionValue into the property. The state label is then redrawn and the
 * prompt is told to complete. SetEnable swaps between the stored colours and a single disable
 * colour.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Assets.Scripts.UI.GUI.LanguageSource;
using I2.Loc;
using MaterialUI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.GUI.CommonUI.SettingsSelection
{
    public class InputSelectionWidget : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _label;
        [SerializeField] private Text _oldLabelField;
        [SerializeField] private Text _textState;
        [SerializeField] private VectorImage _chevronIndicatorImage;
        [SerializeField] private Button _button;
        [SerializeField] private Color _labelDisableColour;

        private string _titleName;
        private Color _labelBaseColour;
        private Color _stateBaseColour;
        private Color _baseChevronIndicatorColour;
        
        
        private IPromptWidget _promptWidget;
        private ISettingsProperty _settingsProperty;

        /// <summary>
        /// The match is greedy, from the first "(" to the last ")". So "High (recommended)" becomes
        /// "High ", keeping the trailing space.
        /// </summary>
        private const string REGEX_CLEAN_BRACKET = @"\(.*\)";

        /// <summary>
        /// Base colours must be captured before any SetEnable(false), because disabling overwrites
        /// the live colours. Awake runs before Start. The TextMeshPro label is used when assigned,
        /// otherwise the legacy Text field.
        /// </summary>
        public void Awake()
        {
            _labelBaseColour = _label != null ? _label.color : _oldLabelField.color;
            _stateBaseColour = _textState.color;
            _baseChevronIndicatorColour = _chevronIndicatorImage.color;
        }

        public void Start()
        {
            Init();
        }

        public void OnDestroy()
        {
            LocalizationManager.OnLocalizeEvent -= LocalizeUpdate;
        }

        public void Init()
        {
            _settingsProperty = transform.GetComponent<ISettingsProperty>();
            _promptWidget = transform.GetComponent<IPromptWidget>();
            // LocalizeUpdate needs both components found above. It runs once here before the event
            // subscription, so the row is filled at start.
            LocalizeUpdate();
            _button.onClick.AddListener(OnButtonClicked);
            LocalizationManager.OnLocalizeEvent += LocalizeUpdate;
        }

        private void LocalizeUpdate()
        {
            if (_label != null)
            {
                _label.GetComponent<Localize>().TermSuffix = _settingsProperty.TitleSuffix;
                _label.GetComponent<Localize>().SetTerm(_settingsProperty.Title);
            }
            else
            {
                _oldLabelField.GetComponent<Localize>().TermSuffix = _settingsProperty.TitleSuffix;
                _oldLabelField.GetComponent<Localize>().SetTerm(_settingsProperty.Title);
            }
            
            // The prompt is re-initialised with the option names on every language change. Its
            // list therefore follows the current language.
            _titleName = LocalizeHelper.Get(_settingsProperty.Title);
            var list = _settingsProperty.SelectionList.Select(x => LocalizeHelper.Get(x)).ToArray();
            
            _promptWidget.Init(_titleName, list, null);

            UpdateStateLabel();
        }


        private void OnButtonClicked()
        {
            // The current value is passed so that prompts able to preselect an option can show it.
            _promptWidget.Interact(OnSelectionValue, _settingsProperty.Value);
        }

        private void OnSelectionValue(int selectedIndex)
        {
            // A negative index counts as no selection. The property keeps its value and Complete
            // is not called, so the prompt is not closed here.
            if (selectedIndex < 0)
                return;

            _settingsProperty.Value = selectedIndex;
            UpdateStateLabel();

            _promptWidget.Complete();
        }

        private void UpdateStateLabel()
        {
            var selectName = _settingsProperty.SelectionName;
            
            selectName = LocalizeHelper.Get(selectName);

            selectName = Regex.Replace(selectName, REGEX_CLEAN_BRACKET, string.Empty);
            _textState.text = selectName ?? "";
        }

        public void SetEnable(bool enableState)
        {
            _button.interactable = enableState;
            if (_label != null)
            {
                _label.color = enableState ? _labelBaseColour : _labelDisableColour;
            }
            else
            {
                _oldLabelField.color = enableState ? _labelBaseColour : _labelDisableColour;
            }

            // The state text and chevron use the same disable colour as the label.
            _textState.color = enableState ? _stateBaseColour : _labelDisableColour;
            _chevronIndicatorImage.color = enableState ? _baseChevronIndicatorColour : _labelDisableColour;
        }
    }
}
