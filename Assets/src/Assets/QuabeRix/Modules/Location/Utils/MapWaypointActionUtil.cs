/*
 * Decides which actions a waypoint offers and maps each action to its localization term.
 */
using System.Collections.Generic;
using Assets.QuabeRix.Modules.Location.Models;
using Assets.QuabeRix.Modules.Location.MapFrameworks.Models;

namespace Assets.QuabeRix.Modules.Location.Utils
{
    public static class MapWaypointActionUtil
    {

        public static List<WaypointAction> GetActionsForWaypointType(MapWaypoint waypoint)
        {
            var actions = new List<WaypointAction>();
            // Types 2 and below, negative ones included, are editable and higher types are
            // view-only, so the list always holds exactly one action.
            if (waypoint.WaypointTypeInteger <= 2)
            {
                actions.Add(WaypointAction.Edit);
            }
            else
            {
                actions.Add(WaypointAction.View);
            }

            return actions;
        }

        /// <summary>
        /// Covers all four actions, including Save and Delete, which GetActionsForWaypointType does
        /// not return.
        /// </summary>
        public static readonly Dictionary<WaypointAction, string> ActionLocalizationTerms = new Dictionary<WaypointAction, string>()
        {
            {WaypointAction.View, "View"},
            {WaypointAction.Edit, "Edit"},
            {WaypointAction.Save, "Save"},
            {WaypointAction.Delete, "Delete"},
        };
    }
}
