/*
 * Fills one row of the waypoint list with a waypoint's name, location, coordinates, info and type
 * colour, and binds the row's button to the supplied action.
 */
using System;
using TMPro;
using Assets.QuabeRix.Modules.Location.MapFrameworks.Models;
using Assets.QuabeRix.Modules.Location.MapFrameworks.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.QuabeRix.Modules.Location.MapPanels.Overlays.Menus
{
    class ApplicableWaypointCell : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _nameField;
        [SerializeField] private TextMeshProUGUI _locationNameField;
        [SerializeField] private TextMeshProUGUI _coordinatesField;
        [SerializeField] private TextMeshProUGUI _infoField;
        [SerializeField] private Image _waypointImage;
        [SerializeField] private Button _button;
        private RectTransform _rectTransform;

        /// <summary>
        /// The RectTransform is fetched on the first call and cached for later calls.
        /// </summary>
        public float GetCellHeight()
        {
            if (_rectTransform == null)
            {
                _rectTransform = GetComponent<RectTransform>();
            }

            return _rectTransform.rect.height;

        }
        public void SetCellData(MapWaypoint waypoint, Action<MapWaypoint> buttonAction)
        {
            _nameField.text = waypoint.Name;
            _locationNameField.text = waypoint.LocationName;
            _coordinatesField.text = $"{waypoint.Latitude}, {waypoint.Longitude}";
            _infoField.text = $"{waypoint.Info} \n {waypoint.LocationName}";
            _waypointImage.color = WaypointTypeUtil.GetColourForWaypoint(waypoint);
            // The scroller reuses cells, so old listeners are removed first; without this, one
            // click would also fire the actions bound to earlier waypoints. A null action makes
            // the button do nothing.
            _button.onClick.RemoveAllListeners();
            _button.onClick.AddListener(() =>
            {
                buttonAction?.Invoke(waypoint);
            });
        }
    }
}
