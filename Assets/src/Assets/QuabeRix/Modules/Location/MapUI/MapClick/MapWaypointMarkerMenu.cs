/*
 * Drives the popup menu shown next to the cursor for a clicked map waypoint. Init stores the
 * caller's callbacks, wires the three buttons and hides the menu. ShowWaypointMarkerMenuAtPosition
 * then fills the rows from the waypoint, highlights its marker, places the menu near the mouse and
 * resizes the background. The edit or more button closes the menu and hands the waypoint to the
 * dive site or waypoint callback. The two contextual buttons, shown only for dive sites, ask the
 * caller to create entry and exit points offset from the site. The shown waypoint and marker stay
 * in fields shared by these calls.
 */
using Assets.Scripts;
using Assets.QuabeRix.Modules.Location.LocationCore.Models;
using Assets.QuabeRix.Modules.Location.LocationCore.Util;
using Assets.QuabeRix.Modules.Location.Map.Common;
using System;
using Assets.QuabeRix.TELBETEC.Buttons;
using Assets.QuabeRix.TELBETEC.Helpers;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Location.MapUI.MapClick
{
    internal class MapWaypointMarkerMenu : MonoBehaviour
    {
        [Header("Dynamic Background")]
        [SerializeField] private SpriteRenderer _spriteRenderer;

        [Header("Marker Info Rows")]
        [SerializeField] private MapMarkerMenuRow _locationRow;
        [SerializeField] private MapMarkerMenuRow _diveSiteRow;

        [Header("Sub Info Fields")]
        [SerializeField] private TMPro.TextMeshProUGUI _infoRowLocation;
        [SerializeField] private TMPro.TextMeshProUGUI _infoRowCoordinates;

        [Header("Contextual")]
        [SerializeField] private TELBETEC_ColumnTextButton _moreButton;
        [SerializeField] private TELBETEC_ColumnTextButton _contextual1;
        [SerializeField] private TELBETEC_ColumnTextButton _contextual2;

        private RectTransform _rect;
        private CameraStack _cameraStack;

        private Action<MapWaypoint> _waypointButtonclicked;
        private Action<MapWaypoint> _divesiteButtonclicked;
        private Action<GPSCoordinates, MapWaypointType> _createDiveSiteAction;

        private MapWaypoint _waypointToDisplay;
        private MapWaypointMarker _waypointMarker;

        public void Init(Action<MapWaypoint> waypointButtonclicked, Action<MapWaypoint> divesiteButtonclicked, Action<GPSCoordinates, MapWaypointType> createDiveSiteAction)
        {
            _waypointButtonclicked = waypointButtonclicked;
            _divesiteButtonclicked = divesiteButtonclicked;
            _createDiveSiteAction = createDiveSiteAction;

            _rect = gameObject.GetComponent<RectTransform>();
            _cameraStack = FindObjectOfType<CameraStack>();

            InitMarkerButtons();
            UpdateBackgroundSize();
            gameObject.SetActive(false);
        }

        private void InitMarkerButtons()
        {
            // The index given here comes back as the callback argument; PlaceMarker relies on 1
            // and 2 to tell entry from exit.
            _moreButton.Init(0, ButtonPressed);
            _moreButton.gameObject.SetActive(true);
            
            _contextual1.Init(1, PlaceMarker);
            _contextual2.Init(2, PlaceMarker);
        }

        public void ShowWaypointMarkerMenuAtPosition(MapWaypoint mapWaypoint, MapWaypointMarker waypointMarker)
        {
            if (mapWaypoint == null || waypointMarker == null)
            {
                return;
            }

            // Deactivating first means the later SetActive(true) re-enables the object even when
            // the menu was already open for another waypoint.
            gameObject.SetActive(false);

            _waypointToDisplay = mapWaypoint;
            _waypointMarker = waypointMarker;
            
            ToggleMarkerHighlight(true);
            SetValues();
            UpdateMenuPosition();
            
            gameObject.SetActive(true);
            // Runs after activation; UpdateBackgroundSize awaits WaitForUpdate before it reads the
            // rect height.
            UpdateBackgroundSize();

            // Read-only sites get the "more" label and all others get "edit"; both go to
            // ButtonPressed.
            var moreText = GeoSiteMetaTagUtil.MetaContainsReadOnly(mapWaypoint.MapWaypointInfo.SiteInfo) ? I2.Loc.ScriptLocalization.settings.more : I2.Loc.ScriptLocalization.common.edit;
            
            _moreButton.SetText(moreText);
            _contextual1.gameObject.SetActive(WaypointIsDiveSite());
            _contextual2.gameObject.SetActive(WaypointIsDiveSite());
            
            _contextual1.SetText(I2.Loc.ScriptLocalization.gps.gps_place_entry);
            _contextual2.SetText(I2.Loc.ScriptLocalization.gps.gps_place_exit);
        }

        private bool WaypointIsDiveSite()
        {
            return _waypointToDisplay.MapWaypointInfo.MapWaypointType == MapWaypointType.DiveSite;
        }

        private void SetValues()
        {
            // The location row appears only for waypoints that are not dive sites, and the dive
            // site row only when site info exists.
            _locationRow.ToggleActive(_waypointToDisplay.MapWaypointInfo.MapWaypointType != MapWaypointType.DiveSite);
            _locationRow.SetText(_waypointToDisplay.MapWaypointInfo.CustomDisplayName);
            _locationRow.SetIconForWaypoint(_waypointToDisplay);
            
            _diveSiteRow.ToggleActive(_waypointToDisplay.MapWaypointInfo.SiteInfo != null);
            _diveSiteRow.SetText(_waypointToDisplay.MapWaypointInfo.SiteInfo?.Name ?? "");
            _diveSiteRow.SetIconForDiveSite(_waypointToDisplay.MapWaypointInfo.SiteInfo);
            
            // With no site info both parts are null, which string concatenation treats as empty,
            // so the text becomes a single space.
            _infoRowLocation.text = _waypointToDisplay.MapWaypointInfo.SiteInfo?.Location + " " + _waypointToDisplay.MapWaypointInfo.SiteInfo?.Country;
            _infoRowCoordinates.text = $"{_waypointToDisplay.Latitude} {_waypointToDisplay.Longitude}";
        }

        public void ToggleMarkerHighlight(bool setHighlight)
        {
            _waypointMarker?.SetHighlighted(setHighlight);
        }

        async private void UpdateBackgroundSize()
        {
            await new WaitForUpdate();
            // Stretches the background sprite to the menu height plus 20 units of padding and
            // keeps its width; a rect height of 180 gives 200.
            _spriteRenderer.size = new Vector2(_spriteRenderer.size.x, _rect.rect.size.y + 20);
        }

        private void UpdateMenuPosition()
        {
            var mousePosition = _cameraStack.GetMouseScreenToWorldConversion();
            // Offsets the menu 30 units right and 50 units down from the cursor in world space. It
            // is then pulled back if it would leave the screen.
            mousePosition.x += 30;
            mousePosition.y -= 50;
            transform.position = mousePosition;
            OverlayOffscreenAdjuster.AdjustOverlayPositionIfOffscreen(_rect, _cameraStack.GetSceneCamera());
        }

        public bool MouseIsInMenuRect()
        {
            // A hidden menu never counts as containing the mouse.
            return gameObject.activeInHierarchy && _cameraStack.MouseIsInRect(_rect);
        }

        private void ButtonPressed(int index)
        {
            // Closing first clears the highlight and hides the menu. The waypoint field is kept,
            // so the callback below still receives it.
            Close();
            
            if (WaypointIsDiveSite())
            {
                _divesiteButtonclicked?.Invoke(_waypointToDisplay);
            }
            else
            {
                _waypointButtonclicked?.Invoke(_waypointToDisplay);   
            }
        }

        private void Close()
        {
            ToggleMarkerHighlight(false);
            gameObject.SetActive(false);
        }

        private void PlaceMarker(int index)
        {
            // Entry (index 1) and exit (index 2) are shifted from the site by -25 and +25 on the
            // first ShiftCoordinates offset, and both by -10 on the second. Any other index does
            // nothing.
            var mapMarkerPosition = new GPSCoordinates(_waypointToDisplay.Latitude, _waypointToDisplay.Longitude);

            if (index == 1)
            {
                var shiftedEntry = GeocoordinateHelperUtil.ShiftCoordinates(mapMarkerPosition, -25, -10);
                _createDiveSiteAction?.Invoke(shiftedEntry, MapWaypointType.DiveEntry);
            }
            else if (index == 2)
            {
                var shiftedExit = GeocoordinateHelperUtil.ShiftCoordinates(mapMarkerPosition, +25, -10);
                _createDiveSiteAction?.Invoke(shiftedExit, MapWaypointType.DiveExit);
            }
        }
    }
}
