/*
 * Shows one waypoint's site name in the summary panel and forwards edit button clicks with that
 * waypoint. A null displayed waypoint marks the item as free for reuse by the pool.
 */
using Assets.QuabeRix.Modules.Location.LocationCore.Models;
using Assets.QuabeRix.Modules.Location.LocationCore.Util;
using I2.Loc;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.QuabeRix.Modules.Location.Integrations.DiveLogMap.SummaryPanelIntegration
{

    internal class DiveSummaryWaypointInfo : MonoBehaviour
    {

        [SerializeField]
        private Image _waypointImage;
        [SerializeField]
        private TextMeshProUGUI _waypointInfo;
        [SerializeField]
        private Button _editButton;

        private MapWaypoint _displayedWaypoint;

        public void Init(Action<MapWaypoint> editWaypointInfoAction)
        {
            // The lambda reads _displayedWaypoint at click time, so it reports whichever waypoint
            // is currently shown. Each call to Init adds another listener.
            _editButton.onClick.AddListener(() => editWaypointInfoAction?.Invoke(_displayedWaypoint));
        }

        public void SetWaypoint(MapWaypoint waypoint)
        {
            _displayedWaypoint = waypoint;
            // The localized none text is shown when there is no waypoint or when the site name
            // assembles to null.
            _waypointInfo.text = waypoint == null ? ScriptLocalization.common.none : GeolocationSiteUtil.GetAssembledNameAndLoc(waypoint.MapWaypointInfo.SiteInfo) ?? ScriptLocalization.common.none ?? "";
            gameObject.transform.localScale = new Vector3(1,1,1);
        }

        

        public bool IsAvailable()
        {
            return _displayedWaypoint == null;
        }

    }

}
