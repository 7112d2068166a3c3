using System;

namespace OxyPlot.Axes
{
    /// <summary>
    /// Linear axis over seconds since the start of a dive. Labels read as minutes and seconds
    /// (m:ss), or hours, minutes and seconds (h:mm:ss) from one hour on, and the steps are whole
    /// seconds or minutes.
    /// </summary>
    public class SWTimeAxis : LinearAxis
    {
        private static readonly double[] Steps =
            { 1, 2, 5, 10, 15, 30, 60, 120, 300, 600, 900, 1800, 3600, 7200, 10800, 21600 };

        protected override double CalculateActualInterval(double availableSize, double maxIntervalSize)
        {
            var range = Math.Abs(ActualMaximum - ActualMinimum);
            var maxIntervals = Math.Max(availableSize / maxIntervalSize, 1);
            foreach (var step in Steps)
            {
                if (range / step <= maxIntervals)
                {
                    return step;
                }
            }

            return base.CalculateActualInterval(availableSize, maxIntervalSize);
        }

        protected override string FormatValueOverride(double x)
        {
            var span = TimeSpan.FromSeconds(Math.Round(Math.Abs(x)));
            var sign = x < -0.5 ? "-" : "";
            return span.TotalHours >= 1
                ? $"{sign}{(int)span.TotalHours}:{span.Minutes:00}:{span.Seconds:00}"
                : $"{sign}{span.Minutes}:{span.Seconds:00}";
        }
    }
}
