/*
 * Builds a two-state settings row in which a button, and optionally a MaterialUI ToggleBase,
 * switch an ISettingsProperty between 0 and 1. The property either comes from the same GameObject
 * in Start or is handed in through SetSettingsProperty. Either way, Setup hooks the button, copies
 * the first two option names onto the toggle labels, and subscribes to language changes. Each
 * change writes the new value, then redraws the state text and the toggle from the stored value.
 */
using Assets.Scripts.UI.GUI.LanguageSource;
using I2.Loc;
using MaterialUI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.GUI.CommonUI.SettingsSelection
{
    public class InputSwitchWidget : MonoBehaviour
    {
        [SerializeField] private string _titleName;
        [SerializeField] private Text _label;
        [SerializeField] private Text _textState;
        [SerializeField] private Button _button;
        [SerializeField] private ToggleBase toggleBase;

        public ToggleBase ToggleBase => toggleBase;
        
        private ISettingsProperty _settingsProperty;

        public void Start()
        {
            // With no property on this object, nothing is wired until a caller uses
            // SetSettingsProperty.
            var settings = transform.GetComponent<ISettingsProperty>();
            if (settings != null)
                SetSettingsProperty(settings);
        }

        public void OnDestroy()
        {
            LocalizationManager.OnLocalizeEvent -= LocalizeUpdate;
        }

        public void SetSettingsProperty(ISettingsProperty settingsProperty)
        {
            _settingsProperty = settingsProperty;
            Setup();
        }

        private void Setup()
        {
            _button.onClick.AddListener(OnButtonClicked);

            // Labels are set only when at least two options exist. Index 0 is the off label and
            // index 1 the on label.
            if (toggleBase != null && _settingsProperty.SelectionList.Length > 1)
            {
                toggleBase.toggleOffLabel = _settingsProperty.SelectionList[0];
                toggleBase.toggleOnLabel = _settingsProperty.SelectionList[1];
            }

            LocalizeUpdate();

            UpdateStateLabel();
            LocalizationManager.OnLocalizeEvent += LocalizeUpdate;
        }

        private void LocalizeUpdate()
        {
            _label.GetComponent<Localize>().TermSuffix = _settingsProperty.TitleSuffix;
            _label.GetComponent<Localize>().SetTerm(_settingsProperty.Title);

            // Overwrites the serialized _titleName with the looked-up title.
            _titleName = LocalizeHelper.Get(_settingsProperty.Title, this);
            UpdateStateLabel();
        }

        /// <summary>
        /// Maps true to 1 and false to 0, the same encoding the button writes.
        /// </summary>
        private void OnValueChange(bool isOn)
        {
            OnSelectionValue(isOn ? 1 : 0);
        }

        private void OnButtonClicked()
        {
            // When a toggle exists, its visual state decides; otherwise the stored value does. Any
            // value above 0 counts as on, so a stored 2 flips to 0.
            var currentlyOn = toggleBase != null ? toggleBase.toggle.isOn : _settingsProperty.Value > 0;
            OnSelectionValue(currentlyOn ? 0 : 1);
        }

        private void OnSelectionValue(int selectValue)
        {
            _settingsProperty.Value = selectValue;
            UpdateStateLabel();
        }

        public void UpdateStateLabel()
        {
            var label = _settingsProperty.SelectionName;

            label = LocalizeHelper.Get(label, this);
            _textState.text = label ?? "";

            if (toggleBase == null)
                return;

            // The toggle follows the stored value after every write, using the instant turn
            // methods.
            var isOn = _settingsProperty.Value > 0;
            toggleBase.toggle.isOn = isOn;
            if (isOn)
            {
                toggleBase.TurnOnInstant();
            }
            else
            {
                toggleBase.TurnOffInstant();
            }
        }
    }
}
