/*
 * One row of a marker menu, showing a name and an icon whose colour and sprite come from
 * WaypointSpriteUtil. The icon can be set from a map waypoint, taking the colour from the
 * waypoint's type, or from a geolocation site, which uses the dive site colour and the site's flag
 * sprite.
 */
using Assets.QuabeRix.Modules.Location.LocationCore.Models;
using Assets.QuabeRix.Modules.Location.Map.Common;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.QuabeRix.Modules.Location.MapUI.MapClick
{
    internal class MapMarkerMenuRow: MonoBehaviour
    {
        [SerializeField] private Image _waypointImage;
        [SerializeField] private TextMeshProUGUI _waypointName;

        public void ToggleActive(bool toActive)
        {
            gameObject.SetActive(toActive);
        }

        public void SetText(string targetText)
        {
            _waypointName.text = targetText;
        }

        public void SetIconForWaypoint(MapWaypoint mapWaypoint)
        {
            _waypointImage.color = WaypointSpriteUtil.GetColourForWaypoint(mapWaypoint.MapWaypointInfo.MapWaypointType);
            _waypointImage.sprite = WaypointSpriteUtil.GetSpriteForWaypoint(mapWaypoint);
        }

        public void SetIconForDiveSite(GeolocationSite site)
        {
            // A null site leaves the icon as it was.
            if(site == null)
            {
                return;
            }

            _waypointImage.color = WaypointSpriteUtil.GetColourForWaypoint(MapWaypointType.DiveSite);
            _waypointImage.sprite = WaypointSpriteUtil.GetDiveSiteFlag(site);
        }
    }
}
