/*
 * Builds the same key-grouped columns as the plain categorizer. The difference is that each column
 * header is produced by HeadingStringSelector from that group's dive list, not taken from the key.
 * Column 0 still holds all logs under AllResultsHeading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DiveLogModels;

namespace Assets.Scripts.DiveLogStatistics.Common
{
    using DiveLog = DiveLog.DataModel.DiveLog;
    class GroupByCategorizerWithCustomHeaders : ICategorizer
    {
        public string AllResultsHeading;
        public Func<DiveLog, string> KeySelector;
        public Func<List<DiveLog>, string> HeadingStringSelector;

        public CategoryModel GetCategoryModel(List<DiveLog> diveLogs, string categoryName,
            bool includeEmptyGroups = false)
        {
            var diveLogsGroupedByColumn = diveLogs.GroupBy(KeySelector);
            var categoryModel = new CategoryModel
            {
                CategoryModeName = categoryName,
                ColumnHeaders = new List<string> { AllResultsHeading },
                DiveLogsByCategory = new List<List<DiveLog>> { diveLogs }
            };

            // The first pass fills only the dive lists. Headers are added afterwards, so index i
            // in ColumnHeaders and in DiveLogsByCategory must describe the same group.
            foreach (var group in diveLogsGroupedByColumn)
            {
                var groupedDives = group.ToList();
                if (groupedDives.Count <= 0 && !includeEmptyGroups) continue;
                categoryModel.DiveLogsByCategory.Add(groupedDives);
            }

            // This enumerates the lazy grouping a second time, so KeySelector runs again for every
            // log. Given a selector that returns the same key each time, the groups come back in
            // the same order, keeping each header aligned with its list.
            foreach (var group in diveLogsGroupedByColumn)
            {
                categoryModel.ColumnHeaders.Add(HeadingStringSelector(group.ToList()));
            }
            
            return categoryModel;
        }
    }
}
