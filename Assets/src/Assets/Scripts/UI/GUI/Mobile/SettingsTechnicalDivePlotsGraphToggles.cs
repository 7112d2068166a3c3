/*
 * Binds one UI toggle to a stored integer setting, treating any value above zero as on and writing
 * 1 or 0 back when ToggleAdvanceGraph runs.
 */
using QuabeRix.TELBETEC.Buttons;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.GUI.Mobile
{
    public class SettingsTechnicalDivePlotsGraphToggles : MonoBehaviour
    {
        [SerializeField] private Toggle _toggleAdvanceGraphToggle;

        void Start()
        {
            // The setting is read only at Start, so later changes made elsewhere are not shown by
            // the toggle.
            _toggleAdvanceGraphToggle.isOn = Settings.GraphTechnicalDivePlotToggleState > 0;
        }


        public void ToggleAdvanceGraph()
        {
            SetGraphToggleAdvance(_toggleAdvanceGraphToggle.isOn ? 1 : 0);
        }

        public void SetGraphToggleAdvance(int toggleState = 0)
        {
            Settings.GraphTechnicalDivePlotToggleState = toggleState;
        }
    }
}
