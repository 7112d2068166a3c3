/*
 * Fans a single enable or disable request out to every InputSelectionWidget in an
 * Inspector-assigned list, so a whole group of settings rows changes state together.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.UI.GUI.CommonUI.SettingsSelection
{
    public class InputSelectionContainer : MonoBehaviour
    {
        [SerializeField] public List<InputSelectionWidget> InputSelectionWidgets;

        public void EnableWidgets()
        {
            SetWidgetEnableState(true);
        }  

        public void DisableWidgets()
        {
            SetWidgetEnableState(false);
        }

        /// <summary>
        /// An empty list does nothing.
        /// </summary>
        public void SetWidgetEnableState(bool enable)
        {
            foreach (var widget in InputSelectionWidgets)
            {
                widget.SetEnable(enable);
            }
        }

    }
}
