/*
 * Holds one series' sample points as Vector2 values, along with its current, last, minimum and
 * maximum values and its largest time interval.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Graph.Models.SeriesModels
{
    public class GraphGenericSampleData
    {
        public float CurrentValue;
        public float LastValue;
        public float MaxValue;
        public float MinValue;
        public float LargestTimeInterval;

        public List<Vector2> SamplePoints = new List<Vector2>();
    }
}
