/*
 * Builds the mobile statistics rows from nine fixed aggregate definitions, which are the desktop
 * set without the total dives count row. Each definition becomes one row, in the order listed,
 * with one cell per dive log group of the category model, through
 * StatisticsRowModelFactory.CreateRow. Type, property and function strings must match
 * DiveLogAggregatorFactory's switches and lookup keys, or the row shows '--' or building it
 * throws.
 */
using System.Collections.Generic;

namespace Assets.Scripts.DiveLogStatistics.Common
{

    public class MobileStatisticRowsFactory : IStatisticRowsFactory
    {
        public List<StatisticRowModel> CreateDefaultRows(CategoryModel categoryModel)
        {
            var aggregateModels = new List<AggregateModel>();

            // Summed dive time stays in seconds until the DiveLength formatter renders it.
            aggregateModels.Add(new AggregateModel
            {
                PropertyType = "Numeric",
                PropertyName = "DiveLength",
                AggregateFunctionName = "Sum",
                DisplayName = I2.Loc.ScriptLocalization.dive_list.total_underwater_time

            });

            // Depths are converted into the current length unit per log before the maximum is
            // taken.
            aggregateModels.Add(new AggregateModel
            {
                PropertyType = "Numeric",
                PropertyName = "MaxDepth",
                AggregateFunctionName = "Max",
                DisplayName = I2.Loc.ScriptLocalization.dive_list.deepest_dive
            });

            // Average of the converted max depths across a group's logs, shown with the same depth
            // formatter as the deepest dive.
            aggregateModels.Add(new AggregateModel
            {
                PropertyType = "Numeric",
                PropertyName = "MaxDepth",
                AggregateFunctionName = "Average",
                DisplayName = I2.Loc.ScriptLocalization.dive_details.average_max_depth
            });

            aggregateModels.Add(new AggregateModel
            {
                PropertyType = "Numeric",
                PropertyName = "DiveLength",
                AggregateFunctionName = "Max",
                DisplayName = I2.Loc.ScriptLocalization.dive_list.longest_dive
            });

            aggregateModels.Add(new AggregateModel
            {
                PropertyType = "Numeric",
                PropertyName = "DiveLength",
                AggregateFunctionName = "Average",
                DisplayName = I2.Loc.ScriptLocalization.dive_details.average_dive_time
            });

            // Location and Site rows go through the string aggregators, and their results are
            // wrapped in the value colour.
            aggregateModels.Add(new AggregateModel
            {
                PropertyType = "String",
                PropertyName = "Location",
                AggregateFunctionName = "StringMode",
                DisplayName = I2.Loc.ScriptLocalization.dive_list.most_visited_location
            });

            aggregateModels.Add(new AggregateModel
            {
                PropertyType = "String",
                PropertyName = "Location",
                AggregateFunctionName = "CountDistinct",
                DisplayName = I2.Loc.ScriptLocalization.dive_list.unique_locations
            });

            aggregateModels.Add(new AggregateModel
            {
                PropertyType = "String",
                PropertyName = "Site",
                AggregateFunctionName = "StringMode",
                DisplayName = I2.Loc.ScriptLocalization.dive_list.most_visited_site
            });

            aggregateModels.Add(new AggregateModel
            {
                PropertyType = "String",
                PropertyName = "Site",
                AggregateFunctionName = "CountDistinct",
                DisplayName = I2.Loc.ScriptLocalization.dive_list.unique_sites
            });

            // Each CreateRow call builds a fresh aggregator and reduces every category group, so
            // the work grows with the number of rows times the number of groups.
            var statisticRowModels = new List<StatisticRowModel>();
            foreach (var modelSelectedAggregateModel in aggregateModels)
            {
                statisticRowModels.Add(StatisticsRowModelFactory.CreateRow(categoryModel.DiveLogsByCategory, modelSelectedAggregateModel));
            }

            return statisticRowModels;
        }
    }
}
