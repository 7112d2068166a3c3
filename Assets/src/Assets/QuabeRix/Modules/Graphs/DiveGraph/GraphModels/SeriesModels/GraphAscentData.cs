/*
 * Plain holder for ascent graph values: last depth, ascent range, 2D sample points, sample rate
 * and a freedive flag.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.SeriesModels
{
    class GraphAscentData
    {
        public float LastDepth;
        public double MaxAscent;
        public double MinAscent;

        public List<Vector2> AscentSamples = new List<Vector2>();

        public float DiveTimeSampleRate;

        public bool isFreedive;
    }
}
