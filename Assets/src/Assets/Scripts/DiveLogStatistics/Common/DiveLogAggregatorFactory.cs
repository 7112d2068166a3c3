/*
 * Turns an aggregate definition into an object that reduces a list of dive logs to one display
 * string. GetAggregatorFrom dispatches on the property type and then the property name, building a
 * GenericAggregator whose delegates run in order: extract one value per log, reduce the array with
 * a function looked up by name, then format the result. Unknown types or property names yield a
 * DefaultAggregator showing '--', while an unknown function name throws from the dictionary
 * indexer. The lookup tables are public static dictionaries, so any change to them affects every
 * aggregator built afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.UI;
using Assets.Scripts.Utility;
using DiveLogModels;
using CalraTo;

namespace Assets.Scripts.DiveLogStatistics.Common
{
    using DiveLog = DiveLog.DataModel.DiveLog;
    public static class DiveLogAggregatorFactory
    {
        /// <summary>
        /// Keys are matched case-sensitively against AggregateFunctionName; because the indexer
        /// runs in the aggregator's initializer, a missing key throws when the aggregator is built,
        /// not when it aggregates.
        /// </summary>
        public static Dictionary<string, Func<double[], double>> NumericAggregatorLookup = new Dictionary<string, Func<double[], double>>
        {
            { "Max", StatisticsUtility.GetMax },
            { "Min", StatisticsUtility.GetMin },
            { "Average", StatisticsUtility.GetAverage },
            { "Mode", StatisticsUtility.GetMode },
            { "Sum", StatisticsUtility.GetSum }
        };

        /// <summary>
        /// String reducers return strings, so counts arrive as text; 'StringMode' is a separate key
        /// from the numeric 'Mode'.
        /// </summary>
        public static Dictionary<string, Func<string[], string>> StringAggregatorLookup = new Dictionary<string, Func<string[], string>>()
        {
            { "Count", StatisticsUtility.GetCount },
            { "CountDistinct", StatisticsUtility.GetCountDistinct },
            { "StringMode", StatisticsUtility.GetStringMode }
        };

        /// <summary>
        /// Single operation each statistics cell goes through: one category group of logs in, one
        /// display string out.
        /// </summary>
        public interface IDiveLogAggregator
        {
            string Aggregate(List<DiveLog> diveLogs);
        }

        /// <summary>
        /// The extractor and reducer delegates must be assigned before Aggregate runs, or invoking
        /// them throws NullReferenceException; FormatAggregate may be left null.
        /// </summary>
        public class GenericAggregator<T> : IDiveLogAggregator
        {
            public Func<List<DiveLog>, T[]> GetAggregateProperties;
            public Func<T[], T> GetAggregateValue;
            public Func<T, string> FormatAggregate;
            public string Aggregate(List<DiveLog> diveLogs)
            {
                var availableValues = GetAggregateProperties(diveLogs);
                // An empty group, such as a category with no dives or a SacRate extraction that
                // kept no values, shows the not-applicable text instead of reducing an empty
                // array.
                if (!availableValues.Any())
                {
                    return I2.Loc.ScriptLocalization.dive_computer.not_applicable_abbreviation;
                }

                T aggregateResult = GetAggregateValue(availableValues);
                // For T = double this test is always false because a value type is never null, so
                // only a null string from a string reducer reaches this branch.
                if (aggregateResult == null)
                {
                    //this can happen if we get an invalid value from one of our parsers
                    return I2.Loc.ScriptLocalization.dive_computer.not_applicable_abbreviation;
                }

                // Without a formatter the reduced value's ToString is returned without any
                // colouring.
                if (FormatAggregate != null)
                {
                    return FormatAggregate(aggregateResult);
                }

                return aggregateResult.ToString();
            }
        }

        /// <summary>
        /// Dispatch uses exact, case-sensitive strings; for example a PropertyType of 'numeric' in
        /// lower case falls to the default and renders '--'.
        /// </summary>
        public static IDiveLogAggregator GetAggregatorFrom(AggregateModel modelSelectedAggregateModel)
        {
            switch (modelSelectedAggregateModel.PropertyType)
            {
                case "Numeric":
                    return GetNumericAggregatorFrom(modelSelectedAggregateModel);
                case "String":
                    return GetStringAggregatorFrom(modelSelectedAggregateModel);
                default:
                    return new DefaultAggregator();
            }
        }

        private static IDiveLogAggregator GetStringAggregatorFrom(AggregateModel modelSelectedAggregateModel)
        {
            Func<List<DiveLog>, string[]> aggProperties;

            // Each supported string property becomes a per-log selector; 'DiveLogDetailsId'
            // selects the DiveNumber value.
            switch (modelSelectedAggregateModel.PropertyName)
            {
                case "Location":
                    aggProperties = GenerateGetAggregatePropertiesFrom(diveLog => diveLog.DiveLogDetails.Location.Value);
                    break;
                case "Site":
                    aggProperties = GenerateGetAggregatePropertiesFrom(diveLog => diveLog.DiveLogDetails.Site.Value);
                    break;
                case "DiveLogDetailsId":
                    aggProperties = GenerateGetAggregatePropertiesFrom(diveLog => diveLog.DiveLogDetails.DiveNumber.Value);
                    break;
                default:
                    return new DefaultAggregator();
            }


            // String results are wrapped by ApplyValueColour for display.
            return new GenericAggregator<string>()
            {
                GetAggregateProperties = aggProperties,
                GetAggregateValue = StringAggregatorLookup[modelSelectedAggregateModel.AggregateFunctionName],
                FormatAggregate = UIStandards.ApplyValueColour
            };
        }

        private static IDiveLogAggregator GetNumericAggregatorFrom(AggregateModel modelSelectedAggregateModel)
        {


            // The conversion lambda reads Settings.LengthUnit on every call, while the depth
            // formatter is chosen once from its value when this aggregator is built.
            if (modelSelectedAggregateModel.PropertyName == "MaxDepth")
            {
                Func<List<DiveLog>, double[]> aggProperties = GenerateGetAggregatePropertiesFrom<double>(diveLog =>
                    UnitConverter.ConvertDepth(diveLog.DiveLogFooter.MaxDiveDepth, diveLog.DiveLogHeader.DepthUnitSystem, (int)Settings.LengthUnit));

                return new GenericAggregator<double>()
                {
                    GetAggregateProperties = aggProperties,
                    GetAggregateValue = NumericAggregatorLookup[modelSelectedAggregateModel.AggregateFunctionName],
                    FormatAggregate = UnitFormatter.GetFriendlyDepthWithUIStandardsFrom(Settings.LengthUnit)
                };
            }

            // Dive times stay in seconds through the reducer; only the formatter turns the sum,
            // maximum or average into readable time.
            if (modelSelectedAggregateModel.PropertyName == "DiveLength")
            {
                Func<List<DiveLog>, double[]> aggProperties = GenerateGetAggregatePropertiesFrom<double>(diveLog =>
                    diveLog.DiveLogFooter.DiveTimeInSeconds);

                return new GenericAggregator<double>()
                {
                    GetAggregateProperties = aggProperties,
                    GetAggregateValue = NumericAggregatorLookup[modelSelectedAggregateModel.AggregateFunctionName],
                    FormatAggregate = UnitFormatter.FriendlyTimeFromSecondsWithUIStandards
                };
            }

            // Parses the text SAC value per log and keeps only values that parse and are above
            // zero; for example '12.3' contributes 12.3, while '0', '-1.5' and 'abc' are left out.
            if (modelSelectedAggregateModel.PropertyName == "SacRate")
            {
                Func<List<DiveLog>, double[]> aggProperties = diveLogs => diveLogs.Where(diveLog =>
                {
                    double sacRate;
                    // double.TryParse without a culture argument follows the current culture's
                    // number format.
                    return double.TryParse(diveLog.DiveLogDetails.AverageSAC.Value, out sacRate) && sacRate > 0;
                }).Select(diveLog =>
                {
                    double sacRate;
                    // This second parse repeats the one in Where, so its 0 fallback is not reached
                    // for logs that passed the filter.
                    return !double.TryParse(diveLog.DiveLogDetails.AverageSAC.Value, out sacRate) ? 0 : sacRate;
                }).ToArray();

                // The formatter prints two decimals followed by a PSI/min label in the units
                // colour; for example 14.5 becomes '14.50 ' plus 'PSI/min'.
                return new GenericAggregator<double>()
                {
                    GetAggregateProperties = aggProperties,
                    GetAggregateValue = NumericAggregatorLookup[modelSelectedAggregateModel.AggregateFunctionName],
                    FormatAggregate = sacRate => $"{UIStandards.ApplyValueColour($"{sacRate:0.00} ")}{UIStandards.ApplyUnitsColour("PSI/min")}"
                };
            }

            // Any other numeric property name renders '--' in every cell.
            return new DefaultAggregator();
        }

        /// <summary>
        /// Returns a deferred extractor: the selector runs only when Aggregate calls it, once per
        /// log, giving an array in the same order as the input list.
        /// </summary>
        private static Func<List<DiveLog>, T[]> GenerateGetAggregatePropertiesFrom<T>(Func<DiveLog, T> propertySelectorFunc)
        {
            return (List<DiveLog> diveLogs) => diveLogs.Select(propertySelectorFunc).ToArray();
        }
    }

    /// <summary>
    /// Fallback for unsupported definitions; it ignores its input, so every cell of such a row
    /// reads '--' whatever the group holds.
    /// </summary>
    public class DefaultAggregator : DiveLogAggregatorFactory.IDiveLogAggregator
    {
        public string Aggregate(List<DiveLog> diveLogs)
        {
            return "--";
        }
    }
}
