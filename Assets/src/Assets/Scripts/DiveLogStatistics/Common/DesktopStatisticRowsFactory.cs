/*
 * Builds the desktop statistics table from ten fixed aggregate definitions, each naming a property
 * type, a property and an aggregate function. Every definition becomes one row, in the order
 * listed, with one cell per dive log group of the given category model. The three strings must
 * match what DiveLogAggregatorFactory handles: an unknown type or property renders '--' in every
 * cell, while an unknown function name throws KeyNotFoundException when the row is built.
 */
using System.Collections.Generic;

namespace Assets.Scripts.DiveLogStatistics.Common
{
   
    public class DesktopStatisticRowsFactory : IStatisticRowsFactory
    {
        public List<StatisticRowModel> CreateDefaultRows(CategoryModel categoryModel)
        {
            var aggregateModels = new List<AggregateModel>();

            // Dive lengths are summed in seconds; the DiveLength formatter in the aggregator
            // factory turns the total into readable time.
            aggregateModels.Add(new AggregateModel
            {
                PropertyType = "Numeric",
                PropertyName = "DiveLength",
                AggregateFunctionName = "Sum",
                DisplayName = I2.Loc.ScriptLocalization.dive_list.total_underwater_time
            });

            // The aggregator factory maps 'DiveLogDetailsId' to each log's DiveNumber value and
            // passes those strings to the string Count function.
            aggregateModels.Add(new AggregateModel
            {
                PropertyType = "String",
                PropertyName = "DiveLogDetailsId",
                AggregateFunctionName = "Count",
                DisplayName = I2.Loc.ScriptLocalization.dive_stats.total_dives
            });

            // Each log's max depth is converted into the current length unit before the maximum is
            // taken, so logs recorded in different units compare correctly.
            aggregateModels.Add(new AggregateModel
            {
                PropertyType = "Numeric",
                PropertyName = "MaxDepth",
                AggregateFunctionName = "Max",
                DisplayName = I2.Loc.ScriptLocalization.dive_list.deepest_dive
            });

            // Same property as the deepest-dive row; the row PrimaryKey joins property and
            // function names, so 'MaxDepthMax' and 'MaxDepthAverage' stay distinct.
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

            // StringMode and CountDistinct exist only in the string lookup table, so these rows
            // need PropertyType 'String'; under 'Numeric' the lookup would throw.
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
            var statisticRowModels = new List<StatisticRowModel>();

            // All rows run over the same DiveLogsByCategory list, so every row has the same cell
            // count and the same column order as the category's groups.
            foreach (var modelSelectedAggregateModel in aggregateModels)
            {
                statisticRowModels.Add(StatisticsRowModelFactory.CreateRow(categoryModel.DiveLogsByCategory, modelSelectedAggregateModel));
            }

            return statisticRowModels;
        }
    }
}
