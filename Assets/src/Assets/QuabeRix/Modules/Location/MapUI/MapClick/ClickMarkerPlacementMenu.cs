/*
 * Shows a context menu for placing a new waypoint at a clicked map point and turns the chosen
 * button into a waypoint request. Init stores the creation callback, hands ButtonClicked and
 * DisableVisualizer to the RightClickMenu, and rebuilds the label text whenever the display
 * language changes. ShowRightClickMenu must run before a button is clicked, because it records the
 * coordinates that ButtonClicked passes to the callback along with the waypoint type chosen by
 * button index. It also moves and shows a placement marker, which is hidden again after a pick or
 * when the menu calls DisableVisualizer.
 */
using Assets.QuabeRix.Modules.Location.LocationCore.Models;
using Assets.QuabeRix.Modules.Location.MapUI;
using Assets.QuabeRix.TELBETEC.Overlays;
using Assets.Scripts.UI.GUI.LanguageSource;
using I2.Loc;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Location.MapUI.MapClick
{
    internal class ClickMarkerPlacementMenu : MonoBehaviour
    {
        [SerializeField] private GameObject _mapMarkerMenuObject;
        [SerializeField] private RightClickMenu _rightClickmenu;
        [SerializeField] private GameObject _placementVisualizer;

        /// <summary>
        /// Maps button index to waypoint type: button 0 creates a DiveSite, 1 a DiveEntry, 2 a
        /// DiveExit and 3 a Custom waypoint.
        /// </summary>
        private MapWaypointType[] _buttonWaypointMap = new MapWaypointType[]
        {
            MapWaypointType.DiveSite,
            MapWaypointType.DiveEntry,
            MapWaypointType.DiveExit,
            MapWaypointType.Custom
        };

        private Action<GPSCoordinates, MapWaypointType> _createWaypointAction;
        private GPSCoordinates _placementCoordinates;

        /// <summary>
        /// Rebuilt by SetLabelLocalizationPaths, with one entry per menu label in the same order as
        /// _buttonWaypointMap.
        /// </summary>
        private string[] _translationPaths;

        public void Init(Action<GPSCoordinates, MapWaypointType> createWaypointAction)
        {
            _createWaypointAction = createWaypointAction;
            _rightClickmenu.Init(ButtonClicked, DisableVisualizer);
            SetLabelLocalizationPaths();
            Settings.displayLanguageChanged += SetLabelLocalizationPaths;
        }

        private void SetLabelLocalizationPaths()
        {
            _translationPaths = new string[]
            {
                LocalizeHelper.Get(ScriptLocalization.gps.dive_site),
                LocalizeHelper.Get(ScriptLocalization.gps.gps_place_entry),
                LocalizeHelper.Get(ScriptLocalization.gps.gps_place_exit)
            };
        }

        public void Close()
        {
            _rightClickmenu.DisableMenu();
        }

        private void DisableVisualizer()
        {
            _placementVisualizer.gameObject.SetActive(false);
        }

        public bool MenuIsOpen()
        {
            return _rightClickmenu.gameObject.activeInHierarchy;
        }

        public bool MouseIsInMenuRect()
        {
            return _rightClickmenu.MouseIsInMenuRect();
        }

        public void ShowRightClickMenu(Vector3 mousePos, GPSCoordinates gpsCoordinates)
        {
            _placementCoordinates = gpsCoordinates;
            _rightClickmenu.SetRightClickMenu(GetRightClickLabels(), mousePos);

            _placementVisualizer.transform.position = mousePos;
            _placementVisualizer.gameObject.SetActive(true);
        }

        private string[] GetRightClickLabels()
        {
            List<string> labels = new();

            for(int i = 0; i < _translationPaths.Length; i++)
            {
                labels.Add(LocalizeHelper.Get(_translationPaths[i]));
            }

            return labels.ToArray();
        }

        private void ButtonClicked(int index)
        {
            if (index > _buttonWaypointMap.Length)
            {
                return;
            }

            // If Init was never called the callback is null and no waypoint is created, but the
            // placement marker is still hidden.
            _createWaypointAction?.Invoke(_placementCoordinates, _buttonWaypointMap[index]);
            _placementVisualizer.gameObject.SetActive(false);
        }
    }
}
