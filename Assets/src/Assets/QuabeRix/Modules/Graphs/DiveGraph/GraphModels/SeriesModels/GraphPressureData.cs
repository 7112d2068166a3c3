/*
 * Groups per-tank point data with the overall minimum and maximum pressure, both starting at zero.
 */
using System.Collections.Generic;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.SeriesModels
{
    public class GraphPressureData
    {
        public float MaxPressure = 0f;
        public float MinPressure = 0f;

        public List<GraphValidPointsData> TankInfo = new List<GraphValidPointsData>();
    }
}
