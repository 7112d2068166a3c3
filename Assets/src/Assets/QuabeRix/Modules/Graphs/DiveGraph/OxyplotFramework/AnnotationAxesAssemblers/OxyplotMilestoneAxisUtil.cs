/*
 * Copies every prepared milestone line annotation onto a plot model, then adds one annotation axis
 * for them. The axis is keyed through the Milestones series type and labelled with the fixed text
 * "Milestone".
 */
using System.Collections.Generic;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.OxyplotFramework.AnnotationAxesAssemblers;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.SeriesModels;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.OxyplotFramework.OxyplotUtils;
using Castle.Core.Internal;
using OxyPlot;
using OxyPlot.Annotations;
using OxyPlot.Axes;


namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.OxyplotFramework.AnnotationAxesAssemblers
{
    public static class OxyplotMilestoneAxisUtil
    {
        public static void AddMilestoneDataToPlotModel(PlotModel plotModel,
            Dictionary<GraphSeriesType, List<LineAnnotation>> milestoneData)
        {
            // A null or empty dictionary returns before the axis is added, so no milestone axis
            // appears. A dictionary whose lists are all empty still gets the axis.
            if (milestoneData.IsNullOrEmpty())
            {
                return;
            }

            foreach (List<LineAnnotation> annotationList in milestoneData.Values)
            {
                // Null or empty lists for one series type are skipped without affecting the other
                // lists.
                if (annotationList.IsNullOrEmpty())
                {
                    continue;
                }

                foreach (LineAnnotation lineAnnotation in annotationList)
                {
                    plotModel.Annotations.Add(lineAnnotation);
                }
            }

            LinearAxis axis = DiveGraphOxyplotLineAnnotationCreator.CreateLinearAnnotationAxis(
                GraphSeriesType.Milestones,
                "Milestone");
            plotModel.Axes.Add(axis);
        }
    }
}
