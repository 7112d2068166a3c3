/*
 * Overlay menu for editing one waypoint group: renaming it, opening the waypoints menu, or
 * deleting it. Init wires the input field and buttons, subscribes to language changes, and then
 * hides the menu. DisplayWaypointGroup stores the group and shows the overlay. Edits write
 * straight into that group object and report it through the edit callback.
 * _waypointGroupBeingEdited is null whenever the menu is hidden.
 */
using System;
using Assets.QuabeRix.Modules.GPS.Models;
using Assets.QuabeRix.TELBETEC.Buttons;
using Assets.QuabeRix.TELBETEC.Common;
using Assets.QuabeRix.TELBETEC.Overlays;
using I2.Loc;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.QuabeRix.Modules.GPS.WaypointGroups.Views.Menus
{
    internal class GPSWaypointGroupEditMenu : MonoBehaviour
    {
        [SerializeField]
        private TELBETEC_InputField _nameInputField;
        [SerializeField]
        private TELBETEC_ColumnTextButton _waypointsButton;
        [SerializeField]
        private TELBETEC_ColumnTextButton _deleteButton;

        private TELBETEC_MenuOverlay _menuOverlay;
        private Action<GPSWaypointGroup> _waypointGroupEdited;
        private Action _waypointMenuRequested;
        /// <summary>
        /// Holds the caller's group instance, so renames here change the object stored in the
        /// controller's list.
        /// </summary>
        private GPSWaypointGroup _waypointGroupBeingEdited;

        public void Init(Action<GPSWaypointGroup> waypointGroupEditAction, Action waypointMenuRequestAction)
        {
            _menuOverlay = GetComponent<TELBETEC_MenuOverlay>();
            _menuOverlay.Init(-1, null);

            _waypointGroupEdited = waypointGroupEditAction;
            _waypointMenuRequested = waypointMenuRequestAction;

            SetInputListeners();

            // Labels are set now and reapplied whenever the display language changes.
            Settings.displayLanguageChanged += UpdateLanguage;
            UpdateLanguage();
            HideMenu();
        }

        private void SetInputListeners()
        {
            _nameInputField.BindEditFunction(NameUpdated);
            _waypointsButton.Init(-1, WaypointMenuRequested);
            _deleteButton.Init(-1, DeleteGroup);
        }

        private void UpdateLanguage()
        {
            _nameInputField.SetLabelText(ScriptLocalization.common.name);
            _waypointsButton.SetText(ScriptLocalization.gps.gps_waypoints);
            _deleteButton.SetText(ScriptLocalization.common.delete);
        }

        /// <summary>
        /// A null group is ignored. The delete button is hidden for dive-computer groups, so they
        /// cannot be flagged from this menu.
        /// </summary>
        public void DisplayWaypointGroup(GPSWaypointGroup waypointGroup)
        {
            if (waypointGroup == null){  return; }

            _nameInputField.SetInputFieldText(waypointGroup.Name);
            _waypointGroupBeingEdited = waypointGroup;
            _menuOverlay.ForceOverlayState(true);
            _deleteButton.gameObject.SetActive(!waypointGroup.IsDiveComputer);
        }

        public void HideMenu()
        {
            _waypointGroupBeingEdited = null;
            _menuOverlay.ForceOverlayState(false);
        }

        /// <summary>
        /// Every edit writes the name and reports the group, and the controller rebuilds the list
        /// each time. While the menu is hidden, edits are ignored.
        /// </summary>
        private void NameUpdated(string updatedString)
        {
            if(_waypointGroupBeingEdited == null){ return; }
            _waypointGroupBeingEdited.Name = updatedString;
            _waypointGroupEdited?.Invoke(_waypointGroupBeingEdited);
        }

        /// <summary>
        /// Hides the menu before the request, so this overlay is closed when the control bar opens
        /// overlay 0.
        /// </summary>
        private void WaypointMenuRequested(int buttonIndex)
        {
            HideMenu();
            _waypointMenuRequested?.Invoke();
        }

        /// <summary>
        /// The order matters: flag, report, then hide. Hiding first would null
        /// _waypointGroupBeingEdited before the callback receives it.
        /// </summary>
        private void DeleteGroup(int buttonIndex)
        {
            _waypointGroupBeingEdited.FlagForDeletion = true;
            _waypointGroupEdited?.Invoke(_waypointGroupBeingEdited);
            HideMenu();
        }
    }
}
