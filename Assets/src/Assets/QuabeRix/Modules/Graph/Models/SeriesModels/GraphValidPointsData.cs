/*
 * Holds one series' raw sample points, an in-progress CurrentSet, the finished runs as a list of
 * point lists, its maximum value and its AiLineSeries message points.
 */
using System.Collections.Generic;
using Assets.OxyPlot.Scripts.VectrocityOxyplot.Series;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Graph.Models.SeriesModels
{
    public class GraphValidPointsData
    {
        public float MaxValue;
        public List<Vector2> CurrentSet = new List<Vector2>();
        public List<Vector2> SamplePoints = new List<Vector2>();
        public List<List<Vector2>> ValidDataPointSets = new List<List<Vector2>>();
        public List<AiLineSeries.AiMessagePoint> AiMessagePoints = new List<AiLineSeries.AiMessagePoint>();
    }
}
