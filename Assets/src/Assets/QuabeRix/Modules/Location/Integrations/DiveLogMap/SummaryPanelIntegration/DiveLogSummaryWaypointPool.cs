using Assets.QuabeRix.Modules.Location.LocationCore.Models;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.QuabeRix.Modules.Location.Integrations.DiveLogMap.SummaryPanelIntegration
{
    /*
     * Used by DiveSummaryMapIntegrator to create, populate, store and purge all the location waypoint elements.
     * This uses a factory model to create the required prefabs on demmand, and pool them to save regeneration at runtime
     *  
     */
    internal class DiveLogSummaryWaypointPool : MonoBehaviour
    {
        [SerializeField]
        private DiveSummaryWaypointInfo _waypointInfoPrefab;

        private List<DiveSummaryWaypointInfo> _waypointPool = new List<DiveSummaryWaypointInfo>();

        private Action<MapWaypoint> _editWaypointAction;

        public void Init(Action<MapWaypoint> editWaypointAction)
        {
            _editWaypointAction = editWaypointAction;
        }

        /// <summary>
        /// Only the dive entry waypoint is shown; an exit waypoint in the list is ignored. Items
        /// are cleared first so stale entries from a previous dive are never left visible.
        /// </summary>
        public void PopulateWaypointInfo(List<MapWaypoint> waypointList)
        {
            ClearAll();
            MapWaypoint entryWaypoint = GetEntryWaypoint(waypointList);
            CreateWaypointItem(entryWaypoint);
        }

        /// <summary>
        /// When no entry waypoint exists, waypoint is null and the item still appears, showing the
        /// localized "none" text.
        /// </summary>
        private void CreateWaypointItem(MapWaypoint waypoint)
        {
            DiveSummaryWaypointInfo freeItem = GetFreePoolItem();
            freeItem.SetWaypoint(waypoint);
            freeItem.gameObject.SetActive(true);
        }

        private MapWaypoint GetEntryWaypoint(List<MapWaypoint> waypointList)
        {
            if (waypointList.Count <= 0)
                return null;

            for (int i = 0; i < waypointList.Count; i++)
            {
                if (waypointList[i].MapWaypointInfo.MapWaypointType == MapWaypointType.DiveEntry)
                    return waypointList[i];
            }

            return null;
        }

        /// <summary>
        /// Clearing sets each item's waypoint to null, which is what marks it available again for
        /// GetFreePoolItem.
        /// </summary>
        public void ClearAll()
        {
            foreach (var item in _waypointPool)
            {
                item.SetWaypoint(null);
                item.gameObject.SetActive(false);
            }
        }


        /// <summary>
        /// Availability is judged by a null waypoint, not by active state, so an item is free only
        /// after ClearAll. An item given a null waypoint also stays free and can be handed out
        /// again.
        /// </summary>
        private DiveSummaryWaypointInfo GetFreePoolItem()
        {
            for (int i = 0; i < _waypointPool.Count; i++)
            {
                if (_waypointPool[i].IsAvailable())
                {
                    _waypointPool[i].gameObject.SetActive(true);
                    return _waypointPool[i];
                }
            }

            // If no free items exist, create a new instance on demmand

            return CreateNewPrefab();
        }

        // Create new prefab to be used by this pool
        private DiveSummaryWaypointInfo CreateNewPrefab()
        {
            // Items are created on demand and kept in the pool, so the pool only grows; nothing
            // here destroys them.
            DiveSummaryWaypointInfo item = Instantiate(_waypointInfoPrefab);          
            // Init must run before the item is used so its edit button forwards to the pool's edit
            // action.
            item.Init(_editWaypointAction);
            item.transform.SetParent(transform);
            _waypointPool.Add(item);
            return item;
        }
    }
}
