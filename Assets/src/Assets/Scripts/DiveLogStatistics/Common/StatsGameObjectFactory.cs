/*
 * Sets up one instantiated category panel: it names it, parents it under the given transform with
 * zero local position and unit scale, and fills its StatCategoryView with the title, a dive-count
 * text and the statistic values for the given column index.
 */
using UnityEngine;
using Assets.Scripts.DiveLogStatistics.Mobile;

namespace Assets.Scripts.DiveLogStatistics.Common
{
    internal class StatsGameObjectFactory
    {
        public static void CreateCategory(GameObject statCategory, Transform statsCategoryParent, string category, DiveLogStatisticsWindowModel model, int categoryIndex)
        {
            statCategory.name = "stats_" + category;
            statCategory.transform.SetParent(statsCategoryParent);
            statCategory.transform.localPosition = Vector3.zero;
            statCategory.transform.localScale = Vector3.one;
            statCategory.transform.SetAsLastSibling();
            var view = statCategory.GetComponent<StatCategoryView>();
            view.SetCategoryTitle(category);
            // Column 0 compares the dives shown with all cached dives; other columns compare that
            // group's size with the dives shown, for example 4 of 20.
            if (categoryIndex == 0)
            {
                view.SetNumOfDivesSelectedText(model.DiveLogs.Count, model.UnfilteredDiveLogCount);
            }
            else
            {
                view.SetNumOfDivesSelectedText(model.CategoryModel.DiveLogsByCategory[categoryIndex].Count, model.DiveLogs.Count);
            }
            view.SetLabelsAndValues(model.StatisticsRowModels, categoryIndex);
        }
    }
}
