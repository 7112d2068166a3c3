/*
 * Shifts every axis in the plot model by the same delta through each axis's own Pan, so the whole
 * view moves together.
 */
using OxyPlot;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.Interaction
{
    internal static class GraphPlotViewPanController
    {
        public static void PanGraph(PlotModel plotModel, double delta)
        {
            foreach (var axis in plotModel.Axes)
            {
                axis.Pan(delta);
            }
        }
    }
}
