/*
 * Carries one dive's graph event objects plus its largest time point, an offset and the dive
 * number, each defaulting to zero or empty.
 */
using System;
using System.Collections.Generic;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.SeriesModels
{
    public class GraphEventData
    {
        public List<GraphEventDO> EventDataObjectList = new List<GraphEventDO>(); //Data
        public float LargestTimePoint = 0; //Max X
        public float OffsetValue = 0;
        public String DiveNumber = "";
    }
}
