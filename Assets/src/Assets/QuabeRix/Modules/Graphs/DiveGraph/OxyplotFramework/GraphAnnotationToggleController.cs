/*
 * Hides and restores graph annotations by series type, keeping removed annotations in per-type
 * caches until they are shown again. Standard annotation series are matched to an annotation by
 * its YAxisKey, and milestone series by converting its Tag to a series type. SetDefaultAnnotations
 * removes every annotation whose type preference is off, and ToggleAnnotationType later puts
 * cached ones back or removes more. Hidden annotations exist only in this instance's dictionaries,
 * so the same controller must handle both the removal and the restore.
 */
using System.Collections.Generic;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.Interaction.GraphInfoPanel.Utils;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.SeriesDictionaries;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels;
using Castle.Core.Internal;
using OxyPlot;
using OxyPlot.Annotations;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.OxyplotFramework
{
    public class GraphAnnotationToggleController
    {
        /// <summary>
        /// One list per standard annotation type, holding the annotations taken off the plot while
        /// that type is hidden.
        /// </summary>
        private Dictionary<GraphSeriesType, List<Annotation>> _seriesAnnotations = new Dictionary<GraphSeriesType, List<Annotation>>();
        private Dictionary<GraphSeriesType, List<Annotation>> _milestoneAnnotations = new Dictionary<GraphSeriesType, List<Annotation>>();

        /// <summary>
        /// Pre-creates an empty list for each type in the two category lists so later indexing by
        /// type finds a key; Dictionary.Add throws if a list names the same type twice.
        /// </summary>
        public GraphAnnotationToggleController()
        {
            foreach (var seriesType in GraphSeriesCategoryResolver.StandardAnnotationSeries)
            {
                this._seriesAnnotations.Add(seriesType, new List<Annotation>());
            }

            foreach (var seriesType in GraphSeriesCategoryResolver.MilestoneAnnotationSeries)
            {
                this._milestoneAnnotations.Add(seriesType, new List<Annotation>());
            }
        }

        /// <summary>
        /// Only annotations already on plotModel are hidden; ones added afterwards are not
        /// affected, and types whose preference is on are left untouched.
        /// </summary>
        public void SetDefaultAnnotations(PlotModel plotModel)
        {
            foreach (var seriesType in GraphSeriesCategoryResolver.StandardAnnotationSeries)
            {
                if (!GraphPreferences.GetGraphTogglePreference(seriesType))
                {
                    this.CacheAndRemoveSeriesAnnotations(plotModel, seriesType);
                }
            }

            foreach (var seriesType in GraphSeriesCategoryResolver.MilestoneAnnotationSeries)
            {
                if (!GraphPreferences.GetGraphTogglePreference(seriesType))
                {
                    this.CacheAndRemoveMilestoneAnnotations(plotModel, seriesType);
                }
            }
        }

        public void ToggleAnnotationType(ref PlotModel plotModel, GraphSeriesType seriesType, bool toggleIsActive)
        {
            // Both caches are tried because a type may belong to either category; each helper
            // returns early for types outside its own.
            if (toggleIsActive)
            {
                this.AddAnnotationsToPlotModel(this._seriesAnnotations, plotModel, seriesType);
                this.AddAnnotationsToPlotModel(this._milestoneAnnotations, plotModel, seriesType);
            }
            else
            {
                this.CacheAndRemoveSeriesAnnotations(plotModel, seriesType);
                this.CacheAndRemoveMilestoneAnnotations(plotModel, seriesType);
            }
        }

        private void AddAnnotationsToPlotModel(Dictionary<GraphSeriesType, List<Annotation>> annotationDictionary, PlotModel plotModel, GraphSeriesType seriesType)
        {
            if (!annotationDictionary.ContainsKey(seriesType))
            {
                return;
            }

            // Nothing is cached, for instance when the type was never hidden, so the plot is left
            // as it is.
            if (annotationDictionary[seriesType].IsNullOrEmpty())
            {
                return;
            }

            foreach (var seriesAnnotation in annotationDictionary[seriesType])
            {
                plotModel.Annotations.Add(seriesAnnotation);
            }

            // Emptying the cache after re-adding stops a second toggle-on from adding the same
            // annotations twice.
            annotationDictionary[seriesType].Clear();
        }

        private void CacheAndRemoveSeriesAnnotations(PlotModel plotModel, GraphSeriesType seriesType)
        {
            if (!GraphSeriesCategoryResolver.StandardAnnotationSeries.Contains(seriesType))
            {
                return;
            }

            // Clearing first means the cache holds only what this call takes off the plot.
            this._seriesAnnotations[seriesType].Clear();

            // Walking backwards lets RemoveAt(i) drop an item without shifting the indices still
            // to be visited; cached items end up in reverse plot order and are appended in that
            // order when restored.
            for (int i = plotModel.Annotations.Count - 1; i >= 0; i--)
            {
                var annotation = plotModel.Annotations[i];

                if (annotation.YAxisKey == GraphSeriesDictionaries.GraphKeys[seriesType])
                {
                    this._seriesAnnotations[seriesType].Add(annotation);
                    plotModel.Annotations.RemoveAt(i);
                }
            }
        }

        private void CacheAndRemoveMilestoneAnnotations(PlotModel plotModel, GraphSeriesType seriesType)
        {
            if (!GraphSeriesCategoryResolver.MilestoneAnnotationSeries.Contains(seriesType))
            {
                return;
            }

            this._milestoneAnnotations[seriesType].Clear();

            for (int i = plotModel.Annotations.Count - 1; i >= 0; i--)
            {
                var annotation = plotModel.Annotations[i];

                // Milestone annotations are recognised by their Tag rather than by their axis key.
                var annSeriesType = GraphInfoPanelSeriesUtil.ConvertTagToSeriesType(annotation.Tag);

                if (annSeriesType == seriesType)
                {
                    this._milestoneAnnotations[seriesType].Add(annotation);
                    plotModel.Annotations.RemoveAt(i);
                }
            }
        }
    }
}
