/*
 * Resolves a series type to its graph key and passes it to the generic line annotation creator.
 * This way annotations and their annotation axis for one series type carry the same key.
 */
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.SeriesDictionaries;
using Assets.QuabeRix.Modules.Graphs.GraphCore;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels;
using OxyPlot.Annotations;
using OxyPlot.Axes;


namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.OxyplotFramework.OxyplotUtils
{
    public static class DiveGraphOxyplotLineAnnotationCreator
    {
        public static void SetAnnotationDetails(LineAnnotation annotation, GraphSeriesType seriesType, string message, string diveNumber)
        {
            // The direct GraphKeys lookup throws KeyNotFoundException for a series type that has
            // no key.
            string key = GraphSeriesDictionaries.GraphKeys[seriesType];
            OxyplotLineAnnotationCreator.SetAnnotationDetails(annotation, message, key, seriesType, diveNumber);
        }

        public static LinearAxis CreateLinearAnnotationAxis(GraphSeriesType seriesType, string label)
        {
            return OxyplotLineAnnotationCreator.CreateLinearAnnotationAxis(GraphSeriesDictionaries.GraphKeys[seriesType], label);
        }
    }
}
