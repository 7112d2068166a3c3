/*
 * Builds the vertical milestone line annotations for the dive graph: one at the time of each
 * dive's maximum value, and pressure markers at two-thirds, one-half and one-third of each tank's
 * peak pressure. AssembleMilestoneData walks every dive container and every milestone series type.
 * It sends each type to GetMaxValueMilestone or GetPressureMilestones depending on which category
 * set it belongs to. Both helpers return nothing when the container lacks that series or it has
 * the wrong data type. Which markers appear is read from GraphPreferences on every call, so a
 * preference change takes effect the next time the annotations are assembled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.UI.GUI.LanguageSource;
using Assets.QuabeRix.Modules.Graphs.GraphCore.DataModels;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.SeriesDictionaries;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.SeriesModels;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.OxyplotFramework.OxyplotUtils;
using Assets.QuabeRix.Modules.Graphs.GraphCore;
using Castle.Core.Internal;
using I2.Loc;
using OxyPlot;
using OxyPlot.Annotations;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.GraphDataAssembly.AnnotationSampleAssemblers
{
    public static class GraphMilestoneAssembler
    {
        /// <summary>
        /// Returns a map from each milestone series type to its annotations, merged across all dive
        /// containers in input order. A type with no milestones still has an entry, holding an
        /// empty list.
        /// </summary>
        public static Dictionary<GraphSeriesType, List<LineAnnotation>> AssembleMilestoneData
            (List<GraphableDataContainer> graphableData, GraphStyleContainer styleContainer)
        {
            var lineSeriesDict = new Dictionary<GraphSeriesType, List<LineAnnotation>>();
            // Every key is added before the loops run, so the dictionary indexer further down
            // cannot throw for these types.
            foreach (var type in GraphSeriesCategoryResolver.MilestoneAnnotationSeries)
            {
                lineSeriesDict.Add(type, new List<LineAnnotation>());
            }

            foreach (var container in graphableData)
            {
                foreach (var lineSeriesType in GraphSeriesCategoryResolver.MilestoneAnnotationSeries)
                {
                    // A milestone type that is in neither the generic nor the pressure set gets no
                    // annotations, and its list stays empty.
                    if (GraphSeriesCategoryResolver.GenericDataSeries.Contains(lineSeriesType))
                    {
                        var maxValueAnnotation = GetMaxValueMilestone(
                            styleContainer, container, lineSeriesType, ScriptLocalization.dive_details.max_depth);
                        if (maxValueAnnotation != null)
                        {
                            lineSeriesDict[lineSeriesType].Add(maxValueAnnotation);
                        }
                    }
                    else if (GraphSeriesCategoryResolver.PressureDataSeries.Contains(lineSeriesType))
                    {

                        var pressureAnnotations =
                            GetPressureMilestones(styleContainer, container, lineSeriesType);

                        // A null result, from a missing series or data that is not pressure data,
                        // is skipped the same way as an empty list.
                        if (!pressureAnnotations.IsNullOrEmpty())
                        {
                            lineSeriesDict[lineSeriesType].AddRange(pressureAnnotations);
                        }
                    }
                }
            }

            return lineSeriesDict;
        }

        /// <summary>
        /// Returns null when the max-depth preference is off, the series is absent or of another
        /// data type, or it has fewer than three samples. Otherwise it returns one annotation for
        /// the series maximum.
        /// </summary>
        private static LineAnnotation GetMaxValueMilestone(
            GraphStyleContainer styleContainer, GraphableDataContainer dataContainer,
            GraphSeriesType seriesType, string message)
        {
            if (!GraphPreferences.GetMaxDepthMilestonePreference())
            {
                return null;
            }

            if (!dataContainer.GraphableData.ContainsKey(seriesType))
            {
                return null;
            }

            var sampleData = dataContainer.GraphableData[seriesType] as LineGraphGenericSeriesData;
            if (sampleData == null)
            {
                return null;
            }

            if (sampleData.SamplePoints.IsNullOrEmpty() || sampleData.SamplePoints.Count < 3)
            {
                return null;
            }

            // The line is placed at the x (time) of MaxValue and sized using the series' own
            // largest time point. The colour lookup goes through GraphColourKeys and then
            // SeriesColourMap, and both dictionary lookups throw if a key is missing.
            var annotation = OxyplotLineAnnotationCreator.CreateLineAnnotation(sampleData.MaxValue.x, sampleData.LargestTimePoint);
            annotation.SetAnnotationDetails(GraphSeriesType.Milestones, message, dataContainer.DiveNumber);
            annotation.Tag = seriesType;
            annotation.Color = styleContainer.SeriesColourMap[
                GraphSeriesDictionaries.GraphColourKeys[seriesType]];
            return annotation;
        }

        /// <summary>
        /// Gives up to three annotations per tank that has samples. Every annotation uses the
        /// largest time point found across all tanks, rather than the tank's own end. It returns
        /// null only when the series is missing or is not GraphPressureData.
        /// </summary>
        private static List<LineAnnotation> GetPressureMilestones
            (GraphStyleContainer styleContainer, GraphableDataContainer dataContainer, 
                GraphSeriesType seriesType)
        {
            if (!dataContainer.GraphableData.ContainsKey(seriesType))
            {
                return null;
            }

            var sampleData = dataContainer.GraphableData[seriesType] as GraphPressureData;
            if (sampleData == null)
            {
                return null;
            }

            List<LineAnnotation> annotations = new List<LineAnnotation>();

            var largestTimePoint = GetLargestTimePointFromTanks(sampleData);
            // The index i is used in three places: TankInfo, PressureSeriesTankSubtypes for the
            // colour, and the series subtype list for the label. These lists must line up by
            // position, and each must be at least as long as TankInfo.
            for (int i = 0; i <  sampleData.TankInfo.Count; i++)
            {
                var tank = sampleData.TankInfo[i];
                if (tank.SamplePoints.IsNullOrEmpty())
                {
                    continue;
                }

                var milestonesForTank = GetPressureMilestonesFromTank(tank);
                var tankColour = DiveGraphOxyPlotLineSeriesUtils.GetColourForSubseries(seriesType,
                    GraphSeriesCategoryResolver.PressureSeriesTankSubtypes[i], styleContainer);

                var tankLabel = GetTankLabelForSeries(seriesType, i);

                // A component is at least zero only when GetPressureMilestonesFromTank found a
                // crossing, because the -1000 starting value marks "not found".
                if (GraphPreferences.GetTwoThirdsPressureMilestonePreference() && milestonesForTank.x >= 0)
                {
                    string msg = "2/3 " + tankLabel;
                    var twoThirdsAnnotation =
                        OxyplotLineAnnotationCreator.CreateLineAnnotation(
                            milestonesForTank.x, largestTimePoint);
                    twoThirdsAnnotation.SetAnnotationDetails(GraphSeriesType.Milestones, msg, dataContainer.DiveNumber);
                    twoThirdsAnnotation.Tag = seriesType;
                    twoThirdsAnnotation.Color = tankColour;
                    annotations.Add(twoThirdsAnnotation);
                }

                if (GraphPreferences.GetHalfPressureMilestonePreference() && milestonesForTank.y >= 0)
                {
                    string msg = "1/2 " + tankLabel;
                    var halfAnnotation =
                        OxyplotLineAnnotationCreator.CreateLineAnnotation(
                            milestonesForTank.y, largestTimePoint);
                    halfAnnotation.SetAnnotationDetails(GraphSeriesType.Milestones, msg, dataContainer.DiveNumber);
                    halfAnnotation.Tag = seriesType;
                    halfAnnotation.Color = tankColour;
                    annotations.Add(halfAnnotation);
                }

                if (GraphPreferences.GetOneThirdPressureMilestonePreference() && milestonesForTank.z >= 0)
                {
                    string msg = "1/3 " + tankLabel;
                    var thirdAnnotation =
                        OxyplotLineAnnotationCreator.CreateLineAnnotation(
                            milestonesForTank.z, largestTimePoint);
                    thirdAnnotation.SetAnnotationDetails(GraphSeriesType.Milestones, msg, dataContainer.DiveNumber);
                    thirdAnnotation.Tag = seriesType;
                    thirdAnnotation.Color = tankColour;
                    annotations.Add(thirdAnnotation);
                }
            }

            return annotations;
        }

        /// <summary>
        /// Returns the times at which pressure passed two-thirds (x), one-half (y) and one-third
        /// (z) of the tank's peak. For a peak of 200, the targets are half = 100, third =
        /// round(66.67) = 67 and two-thirds = round(200 - 67) = 133.
        /// </summary>
        private static Vector3 GetPressureMilestonesFromTank(GraphValidPointsData tank)
        {
            var milestones = new Vector3(-1000, -1000, -1000);

            var maxValue = tank.SamplePoints.Max(value => value.y);

            var halfPressureValue = Mathf.Round(maxValue / 2);
            var thirdPressureValue = Mathf.Round(maxValue / 3);
            var twoThirdPressureValue = Mathf.Round(maxValue - thirdPressureValue);

            // The drop from the previous sample is used as the tolerance. Readings of 140 then 132
            // give a delta of 8, and |132 - 133| = 1 < 8, so x takes that sample's time. When
            // pressure is flat or rising, delta is zero or less, so nothing can match. Later
            // matches overwrite earlier ones, so the last crossing wins.
            for (int i = 1; i < tank.SamplePoints.Count; i++)
            {
                var delta = tank.SamplePoints[i - 1].y - tank.SamplePoints[i].y;

                var curValue = tank.SamplePoints[i].y;
                if (Mathf.Abs(curValue - twoThirdPressureValue) < delta)
                {
                    milestones.x = tank.SamplePoints[i].x;
                }
                // Because of the else-if, a sample that matches the half target cannot also set
                // the one-third time in the same step. The two-thirds check is independent of
                // both.
                if (Mathf.Abs(curValue - halfPressureValue) < delta)
                {
                    milestones.y = tank.SamplePoints[i].x;
                }
                else if (Mathf.Abs(curValue - thirdPressureValue) < delta)
                {
                    milestones.z = tank.SamplePoints[i].x;
                }
            }

            return milestones;
        }

        /// <summary>
        /// Returns the largest LargestTimePoint among tanks that have samples. It is 0 when there
        /// are no such tanks.
        /// </summary>
        private static float GetLargestTimePointFromTanks(GraphPressureData sampleData)
        {
            var timePoint = 0f;
            for (int i = 0; i < sampleData.TankInfo.Count; i++)
            {
                var graphValidPoints = sampleData.TankInfo[i];
                if (!graphValidPoints.SamplePoints.IsNullOrEmpty())
                {
                    timePoint = graphValidPoints.LargestTimePoint > timePoint ? graphValidPoints.LargestTimePoint : timePoint;
                }
            }

            return timePoint;
        }

        /// <summary>
        /// Looks up the subtype at the tank's index, then its localisation key. CCR series take
        /// their key from CcrLabels instead, and that dictionary must contain the subtype.
        /// </summary>
        private static string GetTankLabelForSeries(GraphSeriesType seriesType, int tankIndex)
        {
            var tankSubtype = GraphSeriesCategoryResolver.GetSeriesSubtypeForSeries(seriesType)[tankIndex];
            var translationKey = GraphSeriesLocalizations.SeriesSubtypeLabelLocalizations[tankSubtype];
            if (seriesType == GraphSeriesType.CCR)
            {
                translationKey = GraphSeriesLocalizations.CcrLabels[tankSubtype];
            }
            return LocalizeHelper.Get(translationKey);
        }
    }
}
