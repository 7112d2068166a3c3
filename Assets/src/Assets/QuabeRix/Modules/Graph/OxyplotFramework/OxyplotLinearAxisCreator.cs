/*
 * Builds OxyPlot linear axes whose look comes entirely from AxisDisplaySettings and whose key ties
 * each axis to one graph series type.
 */
using Assets.QuabeRix.Modules.Graph.Models;
using GraphSeriesType = Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.GraphSeriesType;
using Assets.QuabeRix.Modules.GraphRender;
using OxyPlot.Axes;

namespace Assets.QuabeRix.Modules.Graph.OxyplotFramework
{
    public static class OxyplotLinearAxisCreator
    {
        /// <summary>
        /// The axis key comes from GraphKeys, so every series type passed in must have an entry
        /// there.
        /// </summary>
        public static LinearAxis GetStandardLinearAxis(GraphSeriesType seriesType, AxisDisplaySettings displaySettings)
        {
            // A hidden title becomes an empty string, not null. StartPosition 0 and EndPosition 1
            // let the axis span the whole plot area; series find it through its Key, so two axes
            // built for the same type share a key.
            return new LinearAxis()
            {
                Title = displaySettings.IsTitleVisible ? displaySettings.Title : "",
                Key = GeneralGraphSeriesDictionaries.GraphKeys[seriesType],
                Position = displaySettings.AxisPosition,
                StartPosition = 0f,
                EndPosition = 1f,
                AxislineColor = displaySettings.AxislineColour,
                TicklineColor = displaySettings.TicklineColour,
                TitleColor = displaySettings.TitleColour,
                TextColor = displaySettings.TextColour,
                IsAxisVisible = displaySettings.IsAxisVisible
            };
        }
    }
}
