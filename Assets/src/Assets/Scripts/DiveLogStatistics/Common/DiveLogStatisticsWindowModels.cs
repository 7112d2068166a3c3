/*
 * Holds the plain data passed from the controller to the view, plus the factory that fills one
 * statistics row. A CategoryModel pairs column headers with dive log groups by position; CreateRow
 * builds one aggregator for an AggregateModel and applies it to each group, so a row's Cells line
 * up with those headers.
 */
using System.Collections.Generic;
using DiveLogModels;
using Assets.Scripts.Utility;

namespace Assets.Scripts.DiveLogStatistics.Common
{
    using DiveLog = DiveLog.DataModel.DiveLog;
    public class CategoryModel
    {
        public List<string> ColumnHeaders { get; set; }
        public string CategoryModeName;
        /// <summary>
        /// As ModeCategorizer builds it, index 0 holds all logs and each later entry matches
        /// ColumnHeaders at the same position.
        /// </summary>
        public List<List<DiveLog>> DiveLogsByCategory;
    }

    public class DiveLogStatisticsWindowModel
    {
        public int UnfilteredDiveLogCount { get; set; }
        public List<DiveLog> DiveLogs { get; set; }
        public CategoryModel CategoryModel { get; set; }
        public List<StatisticRowModel> StatisticsRowModels { get; set; }
    }

    public class StatisticRowModel
    {
        public string StatisticName { get; set; }
        public List<string> Cells;
        public string PrimaryKey { get; set; }
    }

    public class AggregateModel
    {
        public string PropertyType;
        public string PropertyName;
        public string AggregateFunctionName;
        public string DisplayName { get; set; }
    }

    public static class StatisticsRowModelFactory
    {
        public static StatisticRowModel CreateRow(List<List<DiveLog>> diveLogsByCategory,
            AggregateModel modelSelectedAggregateModel)
        {
            var statisticRowModel = new StatisticRowModel();
            // The key is the property name followed by the function name, for example 'MaxDepth'
            // and 'Average' give 'MaxDepthAverage', so two rows collide only if both parts match.
            statisticRowModel.PrimaryKey = modelSelectedAggregateModel.PropertyName + modelSelectedAggregateModel.AggregateFunctionName;
            statisticRowModel.StatisticName = modelSelectedAggregateModel.DisplayName;
            var cellValues = new List<string>();

            // One aggregator is built per row and reused for every group, so an unknown function
            // name throws here before any cell is computed.
            DiveLogAggregatorFactory.IDiveLogAggregator anyAggregator = DiveLogAggregatorFactory.GetAggregatorFrom(modelSelectedAggregateModel);

            foreach (var diveLogs in diveLogsByCategory)
            {
                string cellValue = anyAggregator.Aggregate(diveLogs);

                cellValues.Add(cellValue);
            }
            statisticRowModel.Cells = cellValues;
            return statisticRowModel;
        }
    }

}
