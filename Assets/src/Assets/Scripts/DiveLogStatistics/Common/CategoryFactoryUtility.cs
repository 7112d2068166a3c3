/*
 * Filters a dive log list with a predicate into a new list; ModeCategorizer uses it to build one
 * category group per selector.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DiveLogModels;

namespace Assets.Scripts.DiveLogStatistics.Common
{
    using DiveLog = DiveLog.DataModel.DiveLog;
    public static class CategoryFactoryUtility
    {
        public static List<DiveLog> GetListOfDiveLogsAccordingToSelector(List<DiveLog> diveLogs, Func<DiveLog, bool> selectorFunc, bool includeEmptyGroups = false)
        {
            // ToList makes each group its own list, and an input with no matches yields an empty
            // list rather than null.
            var temp = diveLogs.Where(selectorFunc).ToList();

            if (includeEmptyGroups && !temp.Any())
            {
                return new List<DiveLog>();
            }
            return temp;
        }
    }
}
