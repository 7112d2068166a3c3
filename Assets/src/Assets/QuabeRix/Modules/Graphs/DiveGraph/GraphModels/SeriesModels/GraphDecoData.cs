/*
 * Plain container for the deco stop points, tracker points and three kinds of message points used
 * by the graph; each list is created empty, so readers see an empty collection rather than null.
 */
using System.Collections.Generic;
using Assets.QuabeRix.Modules.Graphs.GraphCore.CustomSeries;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.SeriesModels
{
    public class GraphDecoData
    {
        public List<Vector2> DecoStopPoints = new List<Vector2>();

        public List<Vector2> TrackerPoints = new List<Vector2>();

        public List<DecoMessageAreaSeries.MessagePoint> MessagePoints = new List<DecoMessageAreaSeries.MessagePoint>();
        public List<DecoMessageAreaSeries.MessagePoint> TtsMessagePoints = new List<DecoMessageAreaSeries.MessagePoint>();
        public List<DecoMessageAreaSeries.MessagePoint> TtsAtPlusFiveMessagePoints = new List<DecoMessageAreaSeries.MessagePoint>();
    }
}
