/*
 * Holds a sampled line's raw points, its value range and time extent, its message points, and its
 * points grouped into separate sets.
 */
using System.Collections.Generic;
using Assets.QuabeRix.Modules.Graphs.GraphCore.CustomSeries;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.SeriesModels
{
    public class GraphValidPointsData
    {
        public float MaxValue = 0f;
        public float LargestTimePoint = 0f;

        public float MinValue = 0f;

        public List<Vector2> SamplePoints = new List<Vector2>();

        /// <summary>
        /// A list of point lists, where each inner list is one set, kept apart from the flat
        /// SamplePoints.
        /// </summary>
        public List<List<Vector2>> ValidDataPointSets = new List<List<Vector2>>();

        public List<AiLineSeries.AiMessagePoint> AiMessagePoints = new List<AiLineSeries.AiMessagePoint>();

        public List<Vector2> CurrentSetBeingAssembled = new List<Vector2>();
    }
}
