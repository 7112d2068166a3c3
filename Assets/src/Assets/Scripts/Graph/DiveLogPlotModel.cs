/*
 * Wrapper that holds a single OxyPlot PlotModel reference.
 */
using OxyPlot;

namespace Assets.Scripts.Graph
{
    public class DiveLogPlotModel
    {
        public PlotModel PlotModel;
        public DiveLogPlotModel()
        {
        }
    }
}
