/*
 * Pairs axis settings with a map from string series keys to the OxyPlot colours used for
 * rendering.
 */
using System.Collections.Generic;
using Assets.QuabeRix.Modules.GraphRender;
using OxyPlot;

namespace Assets.QuabeRix.Modules.Graph.Models
{
    public class GraphStyleContainer
    {
        public GraphAxesSettings GraphAxesSettings;
        public Dictionary<string, OxyColor> SeriesColourMap;
    }
}
