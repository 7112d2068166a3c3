using System.Collections.Generic;

namespace Assets.Scripts.DiveLogStatistics.Common
{
    /// <summary>
    /// Makes the statistic rows a platform shows for a category's groups.
    /// </summary>
    public interface IStatisticRowsFactory
    {
        List<StatisticRowModel> CreateDefaultRows(CategoryModel categoryModel);
    }
}
