// Stand-in for MaterialUI's toggles (ToggleBase, MaterialSwitch, MaterialCheckbox): they drive the Toggle on their GameObject.
using UnityEngine;
using UnityEngine.UI;

namespace MaterialUI
{
    public class ToggleBase : MonoBehaviour
    {
        private Toggle _toggle;
        public Color onColor = Color.white;
        public string toggleOnLabel;
        public string toggleOffLabel;

        public Toggle toggle
        {
            get
            {
                if (_toggle == null) _toggle = GetComponent<Toggle>() ?? gameObject.AddComponent<Toggle>();
                return _toggle;
            }
        }

        public string labelText
        {
            get => GetComponentInChildren<Text>()?.text;
            set { if (GetComponentInChildren<Text>() is Text label) label.text = value; }
        }

        public void Toggle() => toggle.isOn = !toggle.isOn;
        // Shows the toggle's present state at once (callers set the state first, without notifying); it does not flip it.
        public void ToggleInstant() { }
        public void TurnOn() => toggle.isOn = true;
        public void TurnOnInstant() => TurnOn();
        public void TurnOff() => toggle.isOn = false;
        public void TurnOffInstant() => TurnOff();
    }

    public class MaterialSwitch : ToggleBase
    {
    }

    public class MaterialCheckbox : ToggleBase
    {
    }
}
