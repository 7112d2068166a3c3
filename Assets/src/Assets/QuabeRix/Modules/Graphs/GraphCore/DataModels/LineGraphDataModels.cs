/*
 * Plain containers for line-graph input: one series of Vector2 samples with its bounds, or several
 * point lists sharing scalar bounds and a last time point.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Graphs.GraphCore.DataModels
{
    public class LineGraphGenericSeriesData
    {
        public float MinValue;
        public float LargestTimePoint;
        public Vector2 MaxValue = Vector2.zero;
        public List<Vector2> SamplePoints = new List<Vector2>();
    }

    public class LineGraphMultiSeriesListData
    {
        public float MaxValue;
        public float MinValue;
        public float LargestTimePoint;
        public List<List<Vector2>> MultiSeriesPoints = new List<List<Vector2>>();
    }
}
