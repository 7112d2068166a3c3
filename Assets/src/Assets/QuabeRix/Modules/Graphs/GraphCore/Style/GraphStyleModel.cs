/*
 * A serializable set of graph style values in OxyPlot form, filled in by GraphStyleModelSO and
 * read when a new plot model is built.
 */
using OxyPlot;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Graphs.GraphCore.Style
{
    [System.Serializable]
    public class GraphStyleModel
    {
        public List<OxyColor> DefaultColours;
        public Dictionary<string, OxyColor> SeriesColourMap;

        public OxyColor TextColour;
        public OxyColor BackgroundOxyColor;
        public OxyThickness PlotMargins { get; set; } //Left, Top, Right, Bottom
        /// <summary>
        /// The Unity form of the background colour, kept alongside its OxyPlot counterpart.
        /// </summary>
        public Color BackgroundColor;

        public double DefaultFontSize;
        public int TimeIntervalLength;
    }
}
