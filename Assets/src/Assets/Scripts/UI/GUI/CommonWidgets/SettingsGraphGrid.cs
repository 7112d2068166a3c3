/*
 * Ties a toggle to Settings.GraphGridStyleState. Start shows any positive stored value as on, and
 * ToggleGridLine writes back 1 for on or 0 for off.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.GUI.CommonWidgets
{
    public class SettingsGraphGrid : MonoBehaviour
    {
        [SerializeField] private Toggle _gridGraphToggle;

        private void Start()
        {
            _gridGraphToggle.isOn = Settings.GraphGridStyleState > 0;
        }

        public void ToggleGridLine()
        {
            SetGridLineStyle(_gridGraphToggle.isOn ? 1 : 0);
        }

        public void SetGridLineStyle(int gridStyle = 0)
        {
            Settings.GraphGridStyleState = gridStyle;
        }
    }
}
