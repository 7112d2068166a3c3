using System;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels;
using OxyPlot;
using OxyPlot.Axes;

namespace Assets.QuabeRix.Modules.GraphRender
{
    /// <summary>
    /// How one series' axis is shown: its title, position, visibility and colours.
    /// </summary>
    [Serializable]
    public class AxisDisplaySettings
    {
        public GraphSeriesType Axis;
        public string Key;
        public string Title;
        public bool IsTitleVisible;
        public bool IsAxisVisible;
        public AxisPosition AxisPosition;
        public OxyColor TitleColour;
        public OxyColor TextColour;
        public OxyColor AxislineColour;
        public OxyColor TicklineColour;
    }
}
