/*
 * Flips a Unity Toggle and, when a MaterialUI toggle is assigned, turns that one off or on to
 * match, reading the Unity toggle's state before flipping it.
 */
using MaterialUI;
using UnityEngine;
using UnityEngine.UI;

namespace QuabeRix.TELBETEC.Widgets
{
    public class Toggler : MonoBehaviour
    {
        [SerializeField] private MaterialUI.ToggleBase _materialToggle;
        [SerializeField] private Toggle _toggle;
        
        public void Toggle()
        {
            if (_materialToggle != null)
            {
                if (_toggle.isOn)
                {
                    _materialToggle.TurnOff();
                }
                else
                {
                    _materialToggle.TurnOn();
                }
            }

            _toggle.isOn = !_toggle.isOn;
        }
    }
}
