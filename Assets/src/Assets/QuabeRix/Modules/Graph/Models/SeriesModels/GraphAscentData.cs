/*
 * Holds the ascent series' working state and output: depth samples as Vector2 points, running
 * minimum and maximum ascent starting at zero, and sampling intervals.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Graph.Models.SeriesModels
{
    public class GraphAscentData
    {
        public float LastDepth;
        public List<Vector2> DepthSamples = new List<Vector2>();
        public double MaxAscent = 0d;
        public double MinAscent = 0d;
        public float PreviousIntervalSeconds;
        public float DiveTimeSampleRate;
        public bool isFreedive;
    }
}
