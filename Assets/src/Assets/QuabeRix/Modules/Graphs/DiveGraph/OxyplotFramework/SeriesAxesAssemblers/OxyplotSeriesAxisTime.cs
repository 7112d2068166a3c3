/*
 * Creates or updates the bottom time axis of a plot, identified by the time axis key and the
 * SWTimeAxis type. A new axis is set up once with position, zoom, pan, colours, grid lines and
 * tick interval length. Later calls only widen its range through the shared interval update, and a
 * separate call can hide its labels and ticks.
 */
using Assets.QuabeRix.Modules.Graphs.GraphCore;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.OxyplotFramework.SeriesAxesAssemblers
{
    public static class OxyplotSeriesAxisTime
    {
        public static void UpdatePlotModelTimeAxis(PlotModel plotModel, float maxIntervalInSeconds, double timeIntervalLength)
        {
            // Below one second the method logs and returns, leaving any existing axis untouched.
            if (maxIntervalInSeconds < 1)
            {
                Debug.Log("maxIntervalInSeconds is too low in OxyplotSeriesAxisTime and will throw an oxyplot range error. See comments for instructions.");
                return;
            }
            SWTimeAxis existingAxis = GetExistingTimeAxis(plotModel);
            if (existingAxis != null)
            {
                // An existing axis keeps its own interval length, since timeIntervalLength is only
                // used when the axis is created.
                UpdateAxisIntervals(existingAxis, maxIntervalInSeconds);
                return;
            }
            SWTimeAxis timeAxis = new SWTimeAxis
            {
                Position = AxisPosition.Bottom,
                Title = "",
                Key = OxyplotGraphConstants.XAxisKeyTime, 
                AxisTickToLabelDistance = OxyplotGraphConstants.AxisTickToLabelDistance * 1.5,
            };

            UpdateAxisIntervals(timeAxis, maxIntervalInSeconds);

            timeAxis.StartPosition = 0;
            timeAxis.EndPosition = 1;
            timeAxis.IsZoomEnabled = true;
            timeAxis.IsPanEnabled = true;

            OxyplotLinearAxisUtil.FormatAxisColours(timeAxis, plotModel.TextColor);
            OxyplotLinearAxisUtil.FormatAxisGridLines(timeAxis, GraphPreferences.GetGraphGridPreference());
            timeAxis.IsAxisVisible = true;
            timeAxis.Tag = GraphSeriesType.Time;
            timeAxis.IntervalLength = timeIntervalLength;
            plotModel.Axes.Add(timeAxis);
        }

        private static SWTimeAxis GetExistingTimeAxis(PlotModel plotModel)
        {
            foreach (Axis axis in plotModel.Axes)
            {
                if (axis.Key == OxyplotGraphConstants.XAxisKeyTime)
                {
                    // An axis with the time key but another type is skipped, so a new SWTimeAxis
                    // would be added beside it.
                    SWTimeAxis existing = axis as SWTimeAxis;
                    if (existing != null)
                    {
                        return existing;
                    }
                }
            }

            return null;
        }

        private static void UpdateAxisIntervals(SWTimeAxis timeAxis, float maxIntervalInSeconds)
        {
            int bigSecondsTreshold = 300;
            int roundClosestTo = 60;
            // Above 300 seconds the length is rounded with a step of 60 seconds before the buffer
            // is added.
            if (maxIntervalInSeconds > bigSecondsTreshold)
            {
                maxIntervalInSeconds = (float) OxyplotLinearAxisUtil.CreateRoundedValue(maxIntervalInSeconds, roundClosestTo);
            }

            // A 1% margin is added at both ends. For 200 seconds the buffer is 2, giving a range
            // of -2 to 202, which also becomes the absolute limits for panning and zooming.
            float buffer = maxIntervalInSeconds * 0.01f;
            float newMax = maxIntervalInSeconds + buffer;
            // The range only grows. A shorter dive added later never shrinks the axis. While
            // Maximum is still unset, the first call always applies.
            if (double.IsNaN(timeAxis.Maximum) || newMax > timeAxis.Maximum)
            {
                timeAxis.Minimum = -buffer;
                timeAxis.Maximum = newMax;
                timeAxis.AbsoluteMinimum = -buffer;
                timeAxis.AbsoluteMaximum = newMax;
                // Long dives also cap zooming out at the full buffered range.
                if (maxIntervalInSeconds > bigSecondsTreshold)
                {
                    timeAxis.MinimumRange = 0;
                    timeAxis.MaximumRange = newMax;
                }
            }
        }



        public static void HideTimeAxisLabels(PlotModel plotModel)
        {
            SWTimeAxis timeAxis = GetExistingTimeAxis(plotModel);
            if (timeAxis == null)
            {
                return;
            }

            // Only the text and tick lines become transparent, so the axis itself stays visible
            // and keeps its range.
            timeAxis.TextColor = OxyColors.Transparent;
            timeAxis.TicklineColor = OxyColors.Transparent;
        }

    }
}
