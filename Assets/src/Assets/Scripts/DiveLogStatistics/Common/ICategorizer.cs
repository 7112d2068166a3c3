using System.Collections.Generic;
using DiveLogModels;

namespace Assets.Scripts.DiveLogStatistics.Common
{
    using DiveLog = DiveLog.DataModel.DiveLog;
    /// <summary>
    /// Sorts dive logs into the groups of one statistics category, for example by dive mode or by
    /// year.
    /// </summary>
    public interface ICategorizer
    {
        CategoryModel GetCategoryModel(List<DiveLog> diveLogs, string categoryName, bool includeEmptyGroups = false);
    }
}
