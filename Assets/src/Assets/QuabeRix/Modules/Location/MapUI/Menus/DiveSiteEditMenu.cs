/*
 * Runs the edit overlay for one map waypoint's dive site. Init must run first because it wires the
 * buttons and field listeners. After that, Display fills the fields from a waypoint and opens the
 * overlay. Every edit checks again whether the save button should show. Saving copies the fields
 * into the waypoint and then into the stored site found by the waypoint's LinkRefID, refreshes the
 * caller and displays the waypoint again. Sites whose metadata says read-only get locked fields
 * and no save or delete button.
 */
using System;
using Assets.QuabeRix.Modules.Analytics.AppBehaviour;
using Assets.QuabeRix.Modules.Location.LocationCore.Geolocations.DiveSites;
using Assets.QuabeRix.Modules.Location.LocationCore.Models;
using Assets.QuabeRix.Modules.Location.LocationCore.Util;
using Assets.QuabeRix.TELBETEC.Common;
using Assets.QuabeRix.TELBETEC.Overlays;
using Castle.Core.Internal;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.QuabeRix.Modules.Location.MapUI.Menus
{
    internal class DiveSiteEditMenu : MonoBehaviour
    {
        [SerializeField]
        private TELBETEC_InputField _siteEditField;
        [SerializeField]
        private TELBETEC_InputField _locationEditField;
        [SerializeField]
        private Button _overwriteButton;
        [SerializeField]
        private Button _deleteButton;
        [SerializeField]
        private TELBETEC_InputField _latitudeInputField;
        [SerializeField]
        private TELBETEC_InputField _longitudeInputField;
        [SerializeField]
        private TELBETEC_InputField _countryField;
        private DiveSiteRepository _diveSiteRepository;
        private TELBETEC_MenuOverlay _menuOverlay;
        private System.Collections.Generic.List<TMP_InputField> _editFields;
        /// <summary>
        /// The owner supplies this, and it runs after a delete whether or not a stored site was
        /// found.
        /// </summary>
        private Action _closeAction;
        /// <summary>
        /// This runs only after a save that found a stored site, before the menu shows the waypoint
        /// again.
        /// </summary>
        private Action _refreshAction;

        /// <summary>
        /// Display sets this, and the save, delete and change checks all read it, so they rely on
        /// Display having run with a waypoint.
        /// </summary>
        private MapWaypoint _mapWaypointToEdit;
        public void Init(DiveSiteRepository diveSiteRepository, Action closeAction, Action refreshAction)
        {
            _diveSiteRepository = diveSiteRepository;
            _closeAction = closeAction;
            _refreshAction = refreshAction;
            _menuOverlay = GetComponent<TELBETEC_MenuOverlay>();
            // This must run before Display, which uses the overlay and the field list gathered
            // here.
            BindEditFunctions();
        }
        private void BindEditFunctions()
        {
            _overwriteButton.onClick.AddListener(SaveChanges);
            _deleteButton.onClick.AddListener(DeleteDiveSite);
            // All five underlying fields are collected so that read-only locking and change
            // tracking treat them the same way.
            _editFields = new System.Collections.Generic.List<TMP_InputField> {
                _siteEditField.InputField, _locationEditField.InputField,
                _countryField.InputField, _latitudeInputField.InputField,
                _longitudeInputField.InputField
            };
            foreach (var editField in _editFields)
            {
                // The new value is not used because the check reads every field again, so an edit
                // in any field can show or hide the save button.
                editField.onValueChanged.AddListener((value) =>
                {
                    UpdateSaveButtonDisplay();
                });
            }
        }
        public void Display(MapWaypoint waypoint)
        {
            if (waypoint == null)
            {
                // A null waypoint leaves the overlay closed and keeps the previous waypoint.
                return;
            }
            _mapWaypointToEdit = waypoint;
            _menuOverlay.OpenOverlay();

            // A waypoint without a LinkRefID has no stored site, so its text fields start empty.
            var diveSite = waypoint.LinkRefID.IsNullOrEmpty() ? "" : _mapWaypointToEdit.MapWaypointInfo.SiteInfo.Name;
            // Setting text without notify keeps the listeners quiet, and the button is updated
            // once at the end instead.
            _siteEditField.InputField.SetTextWithoutNotify(diveSite);

            var location = waypoint.LinkRefID.IsNullOrEmpty() ? "" : waypoint.MapWaypointInfo.SiteInfo.Location ?? "";
            _locationEditField.InputField.SetTextWithoutNotify(location);
            
            var country = waypoint.LinkRefID.IsNullOrEmpty() ? "" : waypoint.MapWaypointInfo.SiteInfo.Country ?? "";
            _countryField.InputField.SetTextWithoutNotify(country);

            // The coordinates use the default ToString, which is the same form HasDataToUpdate
            // compares against, so an untouched field counts as unchanged.
            _latitudeInputField.InputField.SetTextWithoutNotify(waypoint.Latitude.ToString());
            _longitudeInputField.InputField.SetTextWithoutNotify(waypoint.Longitude.ToString());
            // Locking runs before the button update, and both depend on the new waypoint.
            DisableEditIfReadOnly();
            UpdateSaveButtonDisplay();
        }

        private void SaveChanges()
        {
            // The edits go into the waypoint first, so the waypoint keeps them even if
            // OverwriteSite finds no stored site.
            _mapWaypointToEdit.MapWaypointInfo.SiteInfo.Name = _siteEditField.InputField.text;
            _mapWaypointToEdit.MapWaypointInfo.SiteInfo.Location = _locationEditField.InputField.text;
            _mapWaypointToEdit.MapWaypointInfo.SiteInfo.Country = _countryField.InputField.text;
            _mapWaypointToEdit.Latitude = GeocoordinateHelperUtil.ConvertCoordinateStringToValue(_latitudeInputField.InputField.text);
            _mapWaypointToEdit.Longitude = GeocoordinateHelperUtil.ConvertCoordinateStringToValue(_longitudeInputField.InputField.text);
            OverwriteSite();
        }
        private void OverwriteSite()
        {
            var diveSite = _diveSiteRepository.GetDiveSiteWithID(_mapWaypointToEdit.LinkRefID);
            if(diveSite == null)
            {
                // When no stored site matches the LinkRefID, nothing is saved, refreshed or
                // tracked.
                return;
            }
            diveSite.Name = _mapWaypointToEdit.MapWaypointInfo.SiteInfo.Name;
            diveSite.Location = _mapWaypointToEdit.MapWaypointInfo.SiteInfo.Location;
            diveSite.Country = _mapWaypointToEdit.MapWaypointInfo.SiteInfo.Country;
            diveSite.Latitude = _mapWaypointToEdit.Latitude;
            diveSite.Longitude = _mapWaypointToEdit.Longitude;
            // The geohash follows the moved site, so searches near its new place find it.
            diveSite.GeoHash = LocationCore.GeoHashing.GeoHasher.Encode(diveSite.Latitude, diveSite.Longitude, 7);
            _diveSiteRepository.InsertOrUpdateDiveSite(diveSite);
            _refreshAction?.Invoke();
            // Displaying again reloads the fields from the saved values, so the next check finds
            // no change and the save button hides.
            Display(_mapWaypointToEdit);
            AppBehaviourAnalyticsTracker.RegisterUserEvent(UserActions.UA_DiveSiteEdited);
        }
        private void DeleteDiveSite()
        {
            var diveSite = _diveSiteRepository.GetDiveSiteWithID(_mapWaypointToEdit.LinkRefID);
            if (diveSite != null)
            {
                _diveSiteRepository.RemoveDiveSite(diveSite);
            }
            // The menu closes even when nothing was removed.
            _closeAction?.Invoke();
        }

        private void UpdateSaveButtonDisplay()
        {
            // The button is hidden rather than disabled whenever there is nothing to save.
            _overwriteButton.gameObject.SetActive(HasDataToUpdate());
        }
        private bool HasDataToUpdate()
        {
            // A read-only site never shows save, whatever the fields hold.
            if (GeoSiteMetaTagUtil.MetaContainsReadOnly(_mapWaypointToEdit.MapWaypointInfo.SiteInfo))
                return false;
            // An empty coordinate field counts as unchanged, but other text that differs from the
            // default ToString counts as a change, so "12.50" against a stored 12.5 shown as
            // "12.5" still shows save.
            if (!_latitudeInputField.InputField.text.IsNullOrEmpty() && _latitudeInputField.InputField.text != _mapWaypointToEdit.Latitude.ToString())
                return true;
            if (!_longitudeInputField.InputField.text.IsNullOrEmpty() && _longitudeInputField.InputField.text != _mapWaypointToEdit.Longitude.ToString())
                return true;
            // Names shorter than three characters never count, and changes only in case are
            // ignored, so "Reef" to "REEF" shows no save.
            if (_siteEditField.InputField.text.Length >= 3 && _siteEditField.InputField.text.ToLower() != _mapWaypointToEdit.MapWaypointInfo.SiteInfo.Name.ToLower())
                return true;
            // A null location compares as empty, so an empty field against a missing location
            // counts as unchanged.
            var locationEditString = _mapWaypointToEdit.MapWaypointInfo.SiteInfo.Location == null ? "" : _mapWaypointToEdit.MapWaypointInfo.SiteInfo.Location?.ToLower();
            if (_locationEditField.InputField.text.ToLower() != locationEditString)
                return true;
            var countryString = _mapWaypointToEdit.MapWaypointInfo.SiteInfo.Country == null ? "" : _mapWaypointToEdit.MapWaypointInfo.SiteInfo.Country?.ToLower();
            if (_countryField.InputField.text.ToLower() != countryString)
                return true;
            return false;
        }
        
        private void DisableEditIfReadOnly()
        {
            var metaDataContainsReadOnly = GeoSiteMetaTagUtil.MetaContainsReadOnly(_mapWaypointToEdit.MapWaypointInfo.SiteInfo);
            foreach (var editField in _editFields)
            {
                editField.interactable = !metaDataContainsReadOnly;
            }
            // Read-only sites also lose the delete button, not just editing.
            _deleteButton.gameObject.SetActive(!metaDataContainsReadOnly);
        }
    }
}
