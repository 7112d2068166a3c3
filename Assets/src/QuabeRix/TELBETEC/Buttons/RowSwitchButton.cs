using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

namespace QuabeRix.TELBETEC.Buttons
{
    public class RowSwitchButton : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI _label;

        [SerializeField]
        private TextMeshProUGUI _value;

        [SerializeField]
        private SwitchButton _toggleSwitch;

        [SerializeField]
        private Button _rowButton;

        /// <summary>
        /// Called when the ON state changes and click or tap is triggered.
        /// </summary>
        public Action<bool> OnValueChanged;

        public void Awake()
        {
            _rowButton.onClick.AddListener(ToggleState);
            _toggleSwitch.OnValueChanged += state =>
            {
                UpdateState(state);
                OnValueChanged?.Invoke(state);
            };
        }

        /// <summary>
        /// OnValueChanged is raised once for a tap on the row or on the switch itself;
        /// SetInitialState never raises it.
        /// </summary>
        public void ToggleState()
        {
            UpdateState(!_toggleSwitch.CurrentValue);
        }

        /// <summary>
        /// Without notify, the slider snaps to its value. UpdateState then sees no change and
        /// leaves the switch as it is, only updating the on or off label.
        /// </summary>
        public void SetInitialState(bool state)
        {
            _toggleSwitch.SetStateWithoutNotify(state);
            UpdateState(state);
        }

        void UpdateState(bool state)
        {
            _toggleSwitch.SetState(state);
            // The label comes from the localized common on and off terms.
            _value.text = state ? ScriptLocalization.common.on : ScriptLocalization.common.off;
        }

        public void SetInteractble(bool state)
        {
            _rowButton.interactable = state;
            _toggleSwitch.Interactable = state;

            // Update Button colour
            _label.color = state ? _rowButton.colors.normalColor : _rowButton.colors.disabledColor;
            _value.color = state ? _rowButton.colors.normalColor : _rowButton.colors.disabledColor;
        }

        public void UpdateLabel(string label)
        {
            _label.text = label;
        }
    }
}
