/*
 * Splits dive logs into columns by a string key. Column 0 always holds the full input list under
 * AllResultsHeading. Each distinct key then adds one header and one list, in the order GroupBy
 * first meets that key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DiveLogModels;

namespace Assets.Scripts.DiveLogStatistics.Common
{
    using DiveLog = DiveLog.DataModel.DiveLog;
    class GroupByCategorizer : ICategorizer
    {
        public string AllResultsHeading;
        public Func<DiveLog, string> KeySelector;

        public CategoryModel GetCategoryModel(List<DiveLog> diveLogs, string categoryName, bool includeEmptyGroups = false)
        {
            // KeySelector must be set before this call. GroupBy is lazy, so the selector runs
            // during the foreach, once for each log.
            var grouping = diveLogs.GroupBy(KeySelector);
            var categoryModel = new CategoryModel
            {
                CategoryModeName = categoryName,
                ColumnHeaders = new List<string> { AllResultsHeading },
                DiveLogsByCategory = new List<List<DiveLog>> { diveLogs }
            };
            foreach (var group in grouping)
            {
                var groupedDives = group.ToList();
                if (groupedDives.Count <= 0 && !includeEmptyGroups) continue;
                categoryModel.ColumnHeaders.Add(group.Key);
                categoryModel.DiveLogsByCategory.Add(groupedDives);
            }
            return categoryModel;
        }

    }
}
