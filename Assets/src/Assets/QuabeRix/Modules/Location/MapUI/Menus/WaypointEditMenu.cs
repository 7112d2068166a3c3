/*
 * Edits an existing map waypoint's coordinates and, for dive entry waypoints, the dive site it
 * links to, inside a menu overlay. Init must run first: it stores the site lookup and the save and
 * delete callbacks, and binds the UI listeners once. DisplayWaypointForEditing loads the sites for
 * the waypoint's coordinates, fills the fields without firing change events and opens the overlay.
 * After that, each edit rechecks HasDataToUpdate to show or hide the save button. Saving writes
 * the parsed coordinates and the chosen site into the waypoint, passes it to the save callback,
 * and reloads the menu from the updated waypoint.
 */
using Assets.QuabeRix.Modules.Location.LocationCore.Geolocations;
using Assets.QuabeRix.Modules.Location.LocationCore.Models;
using Assets.QuabeRix.Modules.Location.LocationCore.Util;
using Assets.QuabeRix.Modules.Location.Map.Common;
using Assets.QuabeRix.TELBETEC.Common;
using Assets.QuabeRix.TELBETEC.Overlays;
using Castle.Core.Internal;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.QuabeRix.Modules.Location.MapUI.Menus
{
    public class WaypointEditMenu : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _waypointName;
        [SerializeField] private TELBETEC_InputField _latitudeInputField;
        [SerializeField] private TELBETEC_InputField _longitudeInputField;
        [SerializeField] private TMP_Dropdown _diveSiteDropdown;
        [SerializeField] private Button _saveButton;
        [SerializeField] private Button _deleteButton;
        [SerializeField] private GameObject _diveSiteContainer;
        [SerializeField] private Image _waypointImage;

        private IWantAGeolocation _diveSiteRepository;

        private TELBETEC_MenuOverlay _menuOverlay;

        private Action<MapWaypoint> _saveAction;
        private Action<MapWaypoint> _deleteAction;
        /// <summary>
        /// Sites returned for the waypoint's coordinates. The dropdown options follow this order,
        /// shifted by one when a blank option leads the list.
        /// </summary>
        private List<GeolocationSite> _relatedDiveSites = new();

        private MapWaypoint _waypointToEdit;

        /// <summary>
        /// Dropdown value set when the menu was filled, which HasDataToUpdate compares against to
        /// detect a site change. It is 0 when no site matches the waypoint.
        /// </summary>
        private int _siteDropdownIndex = -1;
        /// <summary>
        /// True when the waypoint's link matched no site, so a blank option sits at dropdown index
        /// 0.
        /// </summary>
        private bool _diveSiteEmpty = false;

        public void Init(IWantAGeolocation diveSiteRepository, Action<MapWaypoint> saveAction, Action<MapWaypoint> deleteAction)
        {
            _diveSiteRepository = diveSiteRepository;
            _saveAction = saveAction;
            _deleteAction = deleteAction;
            _menuOverlay = GetComponent<TELBETEC_MenuOverlay>();
            BindEditFields();
        }

        private void BindEditFields()
        {
            // Each listener checks _waypointToEdit, because the controls can fire before any
            // waypoint has been displayed.
            _diveSiteDropdown.onValueChanged.AddListener(delegate (int relatedDiveSiteIndex)
            {
                if (_waypointToEdit == null)
                {
                    return;
                }

                UpdateSaveButtonVisibility();
            });

            _deleteButton.onClick.AddListener(delegate ()
            {
                if (_waypointToEdit == null)
                {
                    return;
                }

                this._deleteAction?.Invoke(_waypointToEdit);
            });

            _saveButton.onClick.AddListener(delegate ()
            {
                if (_waypointToEdit == null)
                {
                    return;
                }

                SaveWaypoint();
            });

            List<TMP_InputField> coords = new()
            {
                _latitudeInputField.InputField,
                _longitudeInputField.InputField
            };

            foreach (TMP_InputField inputField in coords)
            {
                inputField.onValueChanged.AddListener(delegate (string value)
                {
                    UpdateSaveButtonVisibility();
                });
            }
        }

        public async void DisplayWaypointForEditing(MapWaypoint waypoint)
        {
            _waypointToEdit = waypoint;
            // The fields below are filled only after this lookup completes.
            _relatedDiveSites = await _diveSiteRepository.GetLocationsForCoordinates(new GPSCoordinates(_waypointToEdit.Latitude, _waypointToEdit.Longitude), "en");
            _waypointName.text = _waypointToEdit.MapWaypointInfo.CustomDisplayName;

            // SetTextWithoutNotify keeps the value-changed listeners from running while the fields
            // are only partly filled.
            _latitudeInputField.InputField.SetTextWithoutNotify(_waypointToEdit.Latitude.ToString());
            _longitudeInputField.InputField.SetTextWithoutNotify(_waypointToEdit.Longitude.ToString());

            SetDiveSiteDropdownInfo();
            UpdateSaveButtonVisibility();

            _menuOverlay.OpenOverlay(true);
            _waypointImage.color = WaypointSpriteUtil.GetColourForWaypoint(waypoint.MapWaypointInfo.MapWaypointType);
        }

        private void SetDiveSiteDropdownInfo()
        {
            // Only dive entry waypoints get a site link. Other types hide the dropdown and leave
            // its state as it was.
            bool showsiteContainer = _waypointToEdit.MapWaypointInfo.MapWaypointType == MapWaypointType.DiveEntry;
            _diveSiteContainer.SetActive(showsiteContainer);

            if (!showsiteContainer)
            {
                return;
            }

            _diveSiteEmpty = false;
            _siteDropdownIndex = 0;

            _diveSiteDropdown.ClearOptions();
            List<string> options = _relatedDiveSites.Select(site => site.Name).ToList();
            _diveSiteDropdown.AddOptions(options);

            // Selects the first site whose UniqueId equals the waypoint's LinkRefID.
            for (int i = 0; i < _relatedDiveSites.Count; i++)
            {
                if (_relatedDiveSites[i].UniqueId == _waypointToEdit.LinkRefID)
                {
                    _diveSiteDropdown.SetValueWithoutNotify(i);
                    _siteDropdownIndex = i;
                    return;
                }
            }

            // When nothing matches, the list is rebuilt with a blank first entry, which is then
            // selected. For example, sites A and B become the options blank, A, B.
            _diveSiteEmpty = true;
            _diveSiteDropdown.ClearOptions();
            options.Insert(0, "");
            _diveSiteDropdown.AddOptions(options);
            _diveSiteDropdown.SetValueWithoutNotify(0);
        }

        private void SaveDropdownSelectedIndex()
        {
            if (_relatedDiveSites.Count <= 0)
            {
                return;
            }

            int index = _diveSiteDropdown.value;

            // Undoes the blank-entry offset: dropdown value 2 means site index 1, and value 0 (the
            // blank) becomes -1, so nothing is saved.
            if (_diveSiteEmpty)
            {
                index -= 1;
            }

            if (index < 0)
            {
                return;
            }

            if (index >= _relatedDiveSites.Count())
            {
                return;
            }

            GeolocationSite site = _relatedDiveSites[index];
            _waypointToEdit.LinkRefID = site?.UniqueId ?? "";
            _waypointToEdit.MapWaypointInfo.SiteInfo = site ?? null;
        }

        private void SaveWaypoint()
        {
            if (!HasDataToUpdate())
            {
                return;
            }

            _waypointToEdit.Latitude = GeocoordinateHelperUtil.ConvertCoordinateStringToValue(_latitudeInputField.InputField.text);
            _waypointToEdit.Longitude= GeocoordinateHelperUtil.ConvertCoordinateStringToValue(_longitudeInputField.InputField.text);

            // Writes the site link only when the dropdown points at a real site, so a blank
            // selection keeps the old link.
            SaveDropdownSelectedIndex();

            _saveAction?.Invoke(_waypointToEdit);
            // Reloads the menu so the stored values become the new baseline for HasDataToUpdate,
            // which hides the save button again.
            DisplayWaypointForEditing(_waypointToEdit);
        }

        private bool HasDataToUpdate()
        {
            // Text is compared with the stored value's ToString form, and empty text never counts
            // as a change.
            if (!_latitudeInputField.InputField.text.IsNullOrEmpty() && _latitudeInputField.InputField.text != _waypointToEdit.Latitude.ToString())
            {
                return true;
            }

            if (!_longitudeInputField.InputField.text.IsNullOrEmpty() && _longitudeInputField.InputField.text != _waypointToEdit.Longitude.ToString())
            {
                return true;
            }

            // A site change counts only for dive entry waypoints, comparing the current dropdown
            // value with the one set when the menu was filled.
            if(_waypointToEdit.MapWaypointInfo.MapWaypointType == MapWaypointType.DiveEntry && _siteDropdownIndex != _diveSiteDropdown.value)
            {
                return true;
            }

            return false;
        }

        private void UpdateSaveButtonVisibility()
        {
            _saveButton.gameObject.SetActive(HasDataToUpdate());
        }
    }
}
