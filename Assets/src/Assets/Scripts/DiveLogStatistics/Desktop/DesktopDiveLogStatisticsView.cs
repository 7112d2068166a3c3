using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.DiveLogStatistics.Common;
using Assets.Scripts.Persistence.LocalCache;
using Assets.Scripts.UI.ViewState;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.DiveLogStatistics.Desktop
{
    /// <summary>
    /// The desktop statistics panel: a category dropdown, and a table with one row a statistic and
    /// one column a group of the chosen category.
    /// </summary>
    public class DesktopDiveLogStatisticsView : MonoBehaviour, IDiveLogStatisticsView
    {
        public Dropdown CategoryDropdown;
        public Text Table;

        private DiveLogStatisticsController _controller;

        public void Initialize(List<string> categoryOptionKeys, DiveLogStatisticsController controller,
            ILocalCache localCache, SelectionState selectionState)
        {
            _controller = controller;
            CategoryDropdown.ClearOptions();
            // The terms are looked up as the mobile view does; a key without a term shows as it is.
            CategoryDropdown.AddOptions(categoryOptionKeys
                .Select(key => LocalizationManager.GetTranslation("dive_stats/" + key.ToLower().Replace(" ", "_").Replace("/", "_")) ?? key)
                .ToList());
            CategoryDropdown.onValueChanged.AddListener(index => _controller.OnCategorySelected(index));
            _controller.OnCategorySelected(CategoryDropdown.value);
        }

        public void Render(DiveLogStatisticsWindowModel model)
        {
            var lines = new List<string> { "\t" + string.Join("\t", model.CategoryModel.ColumnHeaders) };
            lines.AddRange(model.StatisticsRowModels.Select(row => row.StatisticName + "\t" + string.Join("\t", row.Cells)));
            Table.text = string.Join("\n", lines);
        }

        public bool IsVisible()
        {
            return gameObject.activeInHierarchy;
        }
    }
}
