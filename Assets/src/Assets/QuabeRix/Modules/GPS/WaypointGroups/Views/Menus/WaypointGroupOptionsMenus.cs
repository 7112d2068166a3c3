/*
 * Pops up a small option menu at the mouse position for a waypoint-group row. Dive-computer groups
 * get a one-option menu and other groups get a three-option menu. Both menus report (row index,
 * button index) to the same callback, so a button index means different things depending on which
 * menu was shown.
 */
using System;
using Assets.Scripts;
using Assets.QuabeRix.Modules.GPS.Models;
using Assets.QuabeRix.TELBETEC.Overlays;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.QuabeRix.Modules.GPS.WaypointGroups.Views.Menus
{
    internal class WaypointGroupOptionsMenus : MonoBehaviour
    {
        [SerializeField]
        private TELBETEC_SmallGridSubmenu _diveComputerOptionsMenu;
        [SerializeField]
        private TELBETEC_SmallGridSubmenu _waypointGroupOptionsMenu;

        private CameraStack _cameraStack;

        public void Init(Action<int, int> WaypointGroupOptionSelectedAction)
        {
            // Looked up in the scene once and used to convert the mouse position into world space
            // for the popup.
            _cameraStack = FindObjectOfType<CameraStack>();

            // Array order defines the button indices; this single option is button 0.
            string[] diveComputerMenuOptions = {"Save As New Group"};
            _diveComputerOptionsMenu.Init(WaypointGroupOptionSelectedAction,diveComputerMenuOptions);

            // These become buttons 0, 1 and 2, matching the cases in the controller's
            // RunGroupOptions.
            string[] editableGroupMenuOptions = {"Options", "Assign To Selected Dives", "Assign To DC"};
            _waypointGroupOptionsMenu.Init(WaypointGroupOptionSelectedAction,editableGroupMenuOptions);
        }

        /// <summary>
        /// The row index is passed to the popup and comes back to the callback as cellRowIndex.
        /// </summary>
        public void ShowMenuAtWaypointGroup(GPSWaypointGroup waypointGroup, int index)
        {
            var position = _cameraStack.GetMouseScreenToWorldConversion();

            if (waypointGroup.IsDiveComputer)
            {
                _diveComputerOptionsMenu.ShowMenuAtPosition(index,position);
            }
            else
            {
                _waypointGroupOptionsMenu.ShowMenuAtPosition(index,position);
            }
        }
    }
}
