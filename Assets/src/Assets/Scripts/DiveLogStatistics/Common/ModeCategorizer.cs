/*
 * Groups dive logs by the header's DisplayMode value into eight fixed groups and builds a
 * CategoryModel whose first column holds all logs under AllResultsHeading, followed by one column
 * per group. The heading list and the selector list are parallel and matched by index, so
 * reordering one without the other mislabels columns. Unless empty groups are requested, groups
 * with no logs are dropped together with their headings.
 */
using System.Collections.Generic;
using DiveLogModels;

namespace Assets.Scripts.DiveLogStatistics.Common
{
    using DiveLog = DiveLog.DataModel.DiveLog;
    class ModeCategorizer : ICategorizer
    {

        /// <summary>
        /// Labels the all-logs column; it is added as-is, even if never assigned.
        /// </summary>
        public string AllResultsHeading;

        public CategoryModel GetCategoryModel(List<DiveLog> diveLogs, string categoryName, bool includeEmptyGroups = false)
        {
            var heading = new List<string>{"OC Rec", "OC Tec", "CC/BO", "Gauge", "PPO2 Display", "SC/BO", "Free Dive", "Albevia"};

            var diveLogsByCategory = new List<List<DiveLog>>
            {
                CategoryFactoryUtility.GetListOfDiveLogsAccordingToSelector(diveLogs, (log) => log.DiveLogHeader.DisplayMode == 6, includeEmptyGroups),
                CategoryFactoryUtility.GetListOfDiveLogsAccordingToSelector(diveLogs, (log) => log.DiveLogHeader.DisplayMode == 1, includeEmptyGroups),
                CategoryFactoryUtility.GetListOfDiveLogsAccordingToSelector(diveLogs, (log) => log.DiveLogHeader.DisplayMode == 0 || log.DiveLogHeader.DisplayMode == 5, includeEmptyGroups),
                CategoryFactoryUtility.GetListOfDiveLogsAccordingToSelector(diveLogs, (log) => log.DiveLogHeader.DisplayMode == 2, includeEmptyGroups),
                CategoryFactoryUtility.GetListOfDiveLogsAccordingToSelector(diveLogs, (log) => log.DiveLogHeader.DisplayMode == 3, includeEmptyGroups),
                CategoryFactoryUtility.GetListOfDiveLogsAccordingToSelector(diveLogs, (log) => log.DiveLogHeader.DisplayMode == 4, includeEmptyGroups),
                CategoryFactoryUtility.GetListOfDiveLogsAccordingToSelector(diveLogs, (log) => log.DiveLogHeader.DisplayMode == 7, includeEmptyGroups),
                CategoryFactoryUtility.GetListOfDiveLogsAccordingToSelector(diveLogs, (log) => log.DiveLogHeader.DisplayMode == 12, includeEmptyGroups)
            };

            var categoryModel = new CategoryModel()
            {
                CategoryModeName = categoryName,
                ColumnHeaders = new List<string>(),
                DiveLogsByCategory = new List<List<DiveLog>>()
            };

            categoryModel.ColumnHeaders.Add(AllResultsHeading);
            // The all-logs column is the input list itself, not a copy, and is added even when
            // that list is empty.
            categoryModel.DiveLogsByCategory.Add(diveLogs);

            for (var i = 0; i < diveLogsByCategory.Count; i++)
            {
                // Example: logs with modes 6, 6, 2, 9, 9 and no empty groups give headers
                // AllResultsHeading, 'OC Rec' and 'Gauge' with sizes 5, 2 and 1; the mode 9 logs
                // appear only in the first column.
                if (includeEmptyGroups || diveLogsByCategory[i].Count > 0)
                {
                    categoryModel.ColumnHeaders.Add(heading[i]);
                    categoryModel.DiveLogsByCategory.Add(diveLogsByCategory[i]);
                }
            }

            return categoryModel;
        }
    }
}
