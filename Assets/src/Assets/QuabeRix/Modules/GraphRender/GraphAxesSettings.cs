/*
 * Stores display settings for each graph series axis in a dictionary. SetAxisState edits the entry
 * already stored for that axis, and GetAxisState falls back to a shared hidden, unpositioned
 * default.
 */
using Assets.QuabeRix.Modules.Graph.Models;
using GraphSeriesType = Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.GraphSeriesType;

using OxyPlot.Axes;

using System;
using System.Collections.Generic;

using UnityEngine;

namespace Assets.QuabeRix.Modules.GraphRender
{
    [Serializable]
    public class GraphAxesSettings
    {
        public Dictionary<GraphSeriesType, AxisDisplaySettings> AxesVisibilityStatus;

        private readonly AxisDisplaySettings _empty = new AxisDisplaySettings
        {
            IsTitleVisible = false,
            IsAxisVisible = false,
            AxisPosition = AxisPosition.None
        };

        public void SetAxisState(GraphSeriesType axis, bool isTitleOn, bool isBarOn, AxisPosition position)
        {
            // Throws KeyNotFoundException if the axis has no entry.
            var axisState = this.AxesVisibilityStatus[axis];
            axisState.IsTitleVisible = isTitleOn;
            axisState.IsAxisVisible = isBarOn;
            axisState.AxisPosition = position;
        }

        public AxisDisplaySettings GetAxisState(GraphSeriesType axis)
        {
            if (AxesVisibilityStatus.ContainsKey(axis))
            {
                return AxesVisibilityStatus[axis];
            }
            else
            {
                // The same default instance is handed out for every missing axis, with its Axis
                // set to the axis just requested.
                _empty.Axis = axis;
                return _empty;
            }
        }
    }
}
