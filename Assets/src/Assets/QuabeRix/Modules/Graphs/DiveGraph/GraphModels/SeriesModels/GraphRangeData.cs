/*
 * Holds the maximum, average and minimum point series for one series subtype, each next to its own
 * message list, plus the largest value and the largest time point, all starting empty or zero.
 */
using System.Collections.Generic;
using Assets.QuabeRix.Modules.Graphs.GraphCore.CustomSeries;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.SeriesModels
{
    public class GraphRangeData
    {
        public GraphSeriesSubtype SubType;

        public float MaxValue = 0f;
        public float LargestTimePoint = 0f;

        //Maximum
        public List<Vector2> MaxSeriesPoints = new List<Vector2>();
        /// <summary>
        /// The numbered message lists go with the blocks they sit in: _1 with maximum, _2 with
        /// average and _3 with minimum.
        /// </summary>
        public List<AiLineSeries.AiMessagePoint> SeriesMessages_1 = new List<AiLineSeries.AiMessagePoint>();

        //Average
        public List<Vector2> AverageSeriesPoints = new List<Vector2>();
        public List<AiLineSeries.AiMessagePoint> SeriesMessages_2 = new List<AiLineSeries.AiMessagePoint>();

        //Minimum
        public List<Vector2> MinimumSeriesPoints = new List<Vector2>();

        public List<AiLineSeries.AiMessagePoint> SeriesMessages_3 = new List<AiLineSeries.AiMessagePoint>();
    }
}
