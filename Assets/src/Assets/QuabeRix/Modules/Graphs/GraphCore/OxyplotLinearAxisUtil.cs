using OxyPlot;
using OxyPlot.Axes;
using Axis = OxyPlot.Axes.Axis;

namespace Assets.QuabeRix.Modules.Graphs.GraphCore
{
    internal static class OxyplotLinearAxisUtil
    {
        /// <summary>
        /// Returns a hidden, non-zoomable, non-pannable right axis with its range already padded by
        /// UpdateAxisRange.
        /// </summary>
        public static LinearAxis CreateStandardLinearAxis(string title, string key, string unit, float maxValue,
            float minValue = 0f)
        {
            LinearAxis newAxis = new LinearAxis()
            {
                Title = title,
                Key = key,
                Unit = unit,
                AxisTitleDistance = OxyplotGraphConstants.AxisTitleDistance,
                AxisTickToLabelDistance = OxyplotGraphConstants.AxisTickToLabelDistance,
                Position = AxisPosition.Right,
                StartPosition = 0.0,
                EndPosition = 1.0,
                IsAxisVisible = false,
                IsZoomEnabled = false,
                IsPanEnabled = false,
            };

            UpdateAxisRange(newAxis, maxValue, minValue);

            return newAxis;
        }

        public static void FormatAxisColours(LinearAxis axis, OxyColor targetColor)
        {
            axis.AxislineColor = targetColor;
            axis.TicklineColor = targetColor;
            axis.TitleColor = targetColor;
            axis.TextColor = targetColor;
        }

        /// <summary>
        /// Without minor lines, both grid styles are None, so only the axis line and colours apply.
        /// Major thickness and colours are still copied in both cases.
        /// </summary>
        public static void FormatAxisGridLines(Axis axis, bool withMinorLines)
        {
            Assets.Scripts.Graph.DiveLogGridLineModel gridLineModel = Assets.Scripts.Graph.Style.GraphGridLineStyleData.Get(Assets.Scripts.Graph.DiveLogGridStyle.LINES);

            if (withMinorLines)
            {
                axis.MajorGridlineStyle = gridLineModel.MajorGridLineStyle;
                axis.MinorGridlineStyle = gridLineModel.MinorGridLineStyle;
                axis.MinorGridlineThickness = gridLineModel.MinorGridLineThickness;
            }
            else
            {
                axis.MajorGridlineStyle = LineStyle.None;
                axis.MinorGridlineStyle = LineStyle.None;
                axis.MinorGridlineThickness = 0;
            }

            axis.MajorGridlineThickness = gridLineModel.MajorGridLineThickness;
            axis.MajorGridlineColor = gridLineModel.Colour.MajorGridLineColour;
            axis.MinorGridlineColor = gridLineModel.Colour.MinorGridLineColour;
            axis.AxislineStyle = LineStyle.Automatic;
            axis.AxislineThickness = OxyplotGraphConstants.DEFAULT_AXIS_THICKNESS;
        }

        /// <summary>
        /// Widens an axis to fit new data and never shrinks it. Example: max 100, min 0 gives
        /// padding 5, Maximum 105, Minimum -5, MaximumRange 110. The step is then set from 100 *
        /// 1.1 - 0 = 110, so 22.
        /// </summary>
        public static void UpdateAxisRange(Axis axis, float maxValue, float minValue = 0f)
        {
            // For a non-LinearAxis this is null, and SetAxisStep then leaves the step as it was.
            LinearAxis linearAxis = axis as LinearAxis;

            //Calculates values needed for the range
            //The range value extends by 5% at the top and bottom of the actual data, to add padding
            float range = maxValue - minValue;
            float originalPadding = range * 0.05f;
            range += originalPadding * 2;

            //Checks for initialisation of the Axis Values
            if (double.IsNaN(axis.Maximum) || double.IsPositiveInfinity(axis.MaximumRange))
            {
                axis.Maximum = maxValue + originalPadding;
                axis.MaximumRange = range;
                axis.Minimum = minValue - originalPadding;

                //The step value creates the demarcations on the axis, creating 5 gridlines in this case
                SetAxisStep(linearAxis, maxValue * 1.1f - minValue);
                return;
            }

            // MaximumRange only grows, so earlier series keep their full span.
            if (axis.MaximumRange < range)
            {
                axis.MaximumRange = range;
            }

            bool resetStep = false;

            //If the new value is greater than the previous max, then the graph will be extended upwards with our original padding
            if (axis.Maximum < maxValue)
            {
                axis.Maximum = maxValue + originalPadding;
                resetStep = true;
            }

            //If the new value is lower than the previous min, then the graph will be extended downwards with our original padding
            if (axis.Minimum > minValue)
            {
                axis.Minimum = minValue - originalPadding;
                resetStep = true;
            }

            // MaximumRange must also cover the union of all series' bounds.
            if (axis.MaximumRange < axis.Maximum - axis.Minimum)
            {
                axis.MaximumRange = axis.Maximum - axis.Minimum;
            }

            if (resetStep)
            {
                // Here the step comes from the padded bounds already on the axis, not from the raw
                // values used on first setup.
                SetAxisStep(linearAxis, axis.Maximum * 1.1f - axis.Minimum);
            }
        }

        //Creates an actual step value based on the input value, creating a reasonable step value for the axis so that the graph's smoothing isn't affected
        public static void SetAxisStep(Axis axis, double axisRange, int stepCount = 5)
        {
            if (axis == null)
            {
                return;
            }

            if (stepCount == 0)
            {
                axis.MajorStep = double.NaN;
                return;
            }

            double step = System.Math.Abs(axisRange) / stepCount;

            // Skips NaN or infinite ranges so the axis keeps its previous step.
            if (double.IsNaN(step) || double.IsInfinity(step))
            {
                return;
            }

            if (step < 1)
            {
                step = System.Math.Round(step * 2, System.MidpointRounding.AwayFromZero) / 2;
            }

            if (step > 1)
            {
                step = System.Math.Ceiling(step);
            }

            //Error variance of not going over 100 - this is in particular useful for the depth graph, where a step of 50 gives us a reasonable amount of Y axis points
            if (step > 100)
            {
                step = CreateRoundedValue(step, 50);
            }


            // A zero or negative result, from rounding down or a negative stepCount, would be an
            // unusable step.
            if (step <= 0)
            {
                return;
            }

            axis.MajorStep = step;
        }

        /// <summary>
        /// Rounds up to the next multiple of target: 130 with 50 gives 50 - 30 + 130 = 150. Exact
        /// multiples return unchanged.
        /// </summary>
        public static double CreateRoundedValue(double toRound, int target)
        {
            if (toRound % target == 0)
            {
                return toRound;
            }
            return target - (toRound % target) + toRound;
        }
    }
}
