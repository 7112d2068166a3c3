/*
 * Groups dive logs by a string key and builds a CategoryModel. Its first column holds every log
 * under AllResultsHeading, and one column per distinct key follows, ordered by key descending
 * instead of in first-seen order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DiveLogModels;

namespace Assets.Scripts.DiveLogStatistics.Common
{
    using DiveLog = DiveLog.DataModel.DiveLog;
    class GroupBySortedCategorizer : ICategorizer
    {
        public string AllResultsHeading;
        public Func<DiveLog, string> KeySelector;

        public CategoryModel GetCategoryModel(List<DiveLog> diveLogs, string categoryName, bool includeEmptyGroups = false)
        {
            var grouping = diveLogs.GroupBy(KeySelector);
            var categorizeModel = new CategoryModel
            {
                CategoryModeName = categoryName,
                ColumnHeaders = new List<string> { AllResultsHeading },
                DiveLogsByCategory = new List<List<DiveLog>> { diveLogs }
            };
            // Descending order on the string key puts the newest first, and works because months
            // are zero-padded. Example: "2023-10" comes before "2023-09".
            foreach (var group in grouping.OrderByDescending(grouping => grouping.Key))
            {
                var groupedDives = group.ToList();
                if (groupedDives.Count <= 0 && !includeEmptyGroups) continue;
                // The header and its dive list are added together, so index i in ColumnHeaders
                // always names index i in DiveLogsByCategory.
                categorizeModel.ColumnHeaders.Add(group.Key);
                categorizeModel.DiveLogsByCategory.Add(groupedDives);
            }
            return categorizeModel;
        }
    }
}
