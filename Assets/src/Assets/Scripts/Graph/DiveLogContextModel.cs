/*
 * Holds all the inputs and settings passed to the graph factories, and receives the PlotModel they
 * build. The platform factories write the thickness and line join fields before the common factory
 * reads them.
 */
using System.Collections.Generic;
using Assets.Scripts.DiveLog.DataModel;
using DiveLogSeriesAxesEnum = Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.GraphSeriesType;
using Assets.Scripts.Graph.AxesSeries;
using Assets.QuabeRix.Modules.GraphRender;
using OxyPlot;

namespace Assets.Scripts.Graph
{
    public class DiveLogContextModel
    {
        /// <summary>
        /// When null, each builder's own IsVisible decides visibility; otherwise these flags
        /// override it.
        /// </summary>
        public BitFlags<DiveLogSeriesAxesEnum> VisibleAxesSeries;

        public GraphAxesSettings GraphAxesSettings;

        public List<IDiveLogPlotAxesAssembler> AxesAssemblers;

        public Dictionary<string, IDiveLogPlotSeriesBuilder> SeriesMap;

        public DiveLog.DataModel.DiveLog DiveLog;

        /// <summary>
        /// Set by GetDiveLogModel before any series or annotation is added.
        /// </summary>
        public PlotModel PlotModel;

        public List<DiveLogRecord> DiveLogRecords;

        public Dictionary<string, OxyColor> SeriesColourMap;

        public DiveLogGridLineModel GridLineModel;

        public LineJoin LineJoin;

        public int DefaultLineThickness;

        public int DefaultAxisThickness;

        public DiveLogContextModel()
        {
        }
    }
}
