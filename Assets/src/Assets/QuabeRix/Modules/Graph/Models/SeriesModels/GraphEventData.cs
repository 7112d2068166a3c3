/*
 * Wraps a list of GraphEventDO entries that starts empty.
 */
using System.Collections.Generic;

namespace Assets.QuabeRix.Modules.Graph.Models.SeriesModels
{
    public class GraphEventData
    {
        public List<GraphEventDO> EventDataObjectList = new List<GraphEventDO>();
    }
}
