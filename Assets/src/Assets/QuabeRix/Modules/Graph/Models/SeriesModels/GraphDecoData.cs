/*
 * Collects the deco series output as Vector2 stop and tracker points plus three lists of
 * DecoMessageAreaSeries message points. Every list starts empty, so consumers can iterate without
 * null checks.
 */
using System.Collections.Generic;
using Assets.QuabeRix.Modules.Graphs.GraphCore.CustomSeries;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Graph.Models.SeriesModels
{
    public class GraphDecoData
    {
        public List<Vector2> DecoStopPoints = new List<Vector2>();
        
        public List<DecoMessageAreaSeries.MessagePoint> MessagePoints = new List<DecoMessageAreaSeries.MessagePoint>();
        public List<DecoMessageAreaSeries.MessagePoint> TtsMessagePoints = new List<DecoMessageAreaSeries.MessagePoint>();
        public List<DecoMessageAreaSeries.MessagePoint> TtsAtPlusFiveMessagePoints = new List<DecoMessageAreaSeries.MessagePoint>();
        public List<Vector2> TrackerPoints = new List<Vector2>();
    }
}
