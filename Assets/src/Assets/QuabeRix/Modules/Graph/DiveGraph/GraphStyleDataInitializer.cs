/*
 * Sets up the static grid line style and series colour data, and builds GraphStyleContainer
 * objects that copy only the series colour map from a style model.
 */
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels;
using Assets.QuabeRix.Modules.Graphs.GraphCore.Style;
using Assets.Scripts.Graph.Style;
using DiveLogModels;

namespace Assets.QuabeRix.Modules.Graph.DiveGraph
{
    public class GraphStyleDataInitializer
    {
        public void InitStyleData()
        {
            GraphGridLineStyleData.Initialize();
            GraphSeriesColours.Initialize("SeriesKeyColours");
        }

        public GraphStyleContainer CreateGraphyStyleContainerFromSOs(GraphStyleModelSO graphStyleModelSO)
        {
            GraphStyleContainer soContainer = new GraphStyleContainer();
            // The scriptable object is cast to GraphStyleModel, and every container field other
            // than SeriesColourMap keeps its default value.
            GraphStyleModel soScriptable = (GraphStyleModel)graphStyleModelSO;
            soContainer.SeriesColourMap = soScriptable.SeriesColourMap;
            return soContainer;
        }

        public GraphStyleContainer CreateGraphStyleContainerFromObjects(GraphStyleModel graphStyleModel)
        {
            return new GraphStyleContainer()
            {
                SeriesColourMap = graphStyleModel.SeriesColourMap,
            };
        }
    }
}
