/*
 * Holds an OxyPlot PlotModel together with a float GraphScale value.
 */
using OxyPlot;

namespace Assets.OxyPlot.Scripts.PrintableOxyplot
{
    public class PrintableDiveLogPlotModel
    {
        public PlotModel PlotModel;
        public float GraphScale { get; set; }
    }
}
