/*
 * Builds a dive statistics table from the locally cached dive logs. Start loads the logs once, and
 * Initialize derives a filter map of categories (display mode, buddy, location), each mapping a
 * column label to a predicate over a dive log. Selecting a category rebuilds the columns: a
 * statistic name, an All column, then one column per value in that category. The add button
 * appends a row that aggregates a value over all dives and then over each category value's
 * matching dives, using the function chosen in the function dropdown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.Scripts.DiveLog.DataModel;
using Assets.Scripts.Persistence.LocalCache.SyncV2;
using Assets.Scripts.Utility;
using I2.Loc;
using MaterialUI;
using SLS.Widgets.Table;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.UI.GUI
{
    /// <summary>
    /// Pairs a row label with its aggregate cell strings.
    /// </summary>
    class StatisticsTableData
    {
        public string labelName;
        public string[] AggregateValues;
    }

    public class StatisticsTable : UnityEngine.MonoBehaviour {
        public Table table;
        public MaterialDropdown CategoryDropdown; //Select major category
        public MaterialDropdown StatDropdown; //Select statistic
        public MaterialDropdown FunctionDropdown; //Select function to apply
        public Button StatAddButton; //Adds a sample size of stats using the above parameters

        public void Start()
        {
            Initialize(LocalCacheToSyncableAdaptor.Instance.GetDiveLogList(null));
        }

        /// <summary>
        /// Returns the shown text of the current item; category item texts are used as filter map
        /// keys, so they must read exactly Mode, Buddy or Location or the lookup throws
        /// KeyNotFoundException.
        /// </summary>
        private string GetSelected(MaterialDropdown dropdown)
        {
            return dropdown.listItems[dropdown.currentlySelected].text.text;
        }

        /// <summary>
        /// Index 0 gives mode, 1 median, 2 average, 3 max, 4 min, and any other index falls back to
        /// mode. Max and min cast to float first, so 0.1 comes back as about 0.100000001.
        /// </summary>
        private Func<double[], double> selectionIndexToFunctionFilter(int index)
        {
            switch (index)
            {
                case 0: return StatisticsUtility.GetMode;
                case 1: return StatisticsUtility.GetMedian;
                case 2: return StatisticsUtility.GetAverage;
                case 3: return m => m.Select(d => (float) d).ToArray().Max();
                case 4: return m => m.Select(d => (float) d).ToArray().Min();
            }

            return StatisticsUtility.GetMode;
        }
        
        /// <summary>
        /// Resolves a statistic label to a DiveLog property by reflection: Dive Number gives the
        /// header property, Depth and Dive Length the footer property, and any other label the
        /// header. The model instance serves only the nameof expressions.
        /// </summary>
        private MemberInfo StatisticNameToDiveLogAttributeName(string selectedName)
        {
            var model = new Assets.Scripts.DiveLog.DataModel.DiveLog();
            switch (selectedName)
            {
                case "Dive Number":
                    return typeof(DiveLog.DataModel.DiveLog).GetProperty(nameof(model.DiveLogHeader));
                case "Depth":
                    return typeof(DiveLog.DataModel.DiveLog).GetProperty(nameof(model.DiveLogFooter));
                case "Dive Length":
                    return typeof(DiveLog.DataModel.DiveLog).GetProperty(nameof(model.DiveLogFooter));
            }
            return typeof(DiveLog.DataModel.DiveLog).GetProperty(nameof(model.DiveLogHeader));
        }

        /// <summary>
        /// The listeners capture this filter map and log list, so both stay fixed for the
        /// component's lifetime; the add button reads the category and function dropdowns again at
        /// each click. The last call lays out columns for the category selected at start.
        /// </summary>
        private void Initialize(List<DiveLog.DataModel.DiveLog> diveLogs)
        {
            var FilterMap = SetupFilterMap(diveLogs);
            CategoryDropdown.onItemSelected.AddListener(a => CategorySelect(CategoryDropdown, FilterMap[GetSelected(CategoryDropdown)], diveLogs));
            StatAddButton.onClick.AddListener(() => AddStatistic(StatDropdown, FilterMap[GetSelected(CategoryDropdown)], diveLogs, 
                selectionIndexToFunctionFilter(FunctionDropdown.currentlySelected)));
            RefreshStatistics(diveLogs, FilterMap[GetSelected(CategoryDropdown)]);
        }

        /// <summary>
        /// A null dropdown returns without touching the table.
        /// </summary>
        public void CategorySelect(MaterialDropdown dropDown, Dictionary<string, Func<DiveLog.DataModel.DiveLog, bool>> categorySelection, List<DiveLog.DataModel.DiveLog> diveLogs)
        {
            if (dropDown == null)
            {
                return;
            }

            RefreshStatistics(diveLogs, categorySelection);
        }

        /// <summary>
        /// The row label comes from the selected statistic's text, and the value aggregated is each
        /// log's header dive number.
        /// </summary>
        public void AddStatistic(MaterialDropdown dropDown, Dictionary<string, Func<DiveLog.DataModel.DiveLog, bool>> categorySelection,  List<DiveLog.DataModel.DiveLog> diveLogs, Func<double[], double> aggregateFunc)
        {
            if (dropDown == null)
            {
                return;
            }
            
            TestAddData(dropDown.listItems[dropDown.currentlySelected].text.text,categorySelection, diveLogs, log => log.DiveLogHeader.DiveNumber, aggregateFunc);
        }

        /// <summary>
        /// ResetTable clears the old layout first. The category columns follow the dictionary's
        /// enumeration order, the same order TestAddData uses to fill a row, so cells stay under
        /// their headers.
        /// </summary>
        public void RefreshStatistics(List<DiveLog.DataModel.DiveLog> diveLogs, Dictionary<string, Func<DiveLog.DataModel.DiveLog, bool>> categorySelection)
        {
            table.ResetTable();

            table.AddTextColumn(ScriptLocalization.dive_stats.statistic);
            table.AddTextColumn("All").horAlignment = Column.HorAlignment.Center;
            foreach (var kv in categorySelection)
            {
                table.AddTextColumn(kv.Key).horAlignment = Column.HorAlignment.Right;
            }
            
            // Registers the empty row and header click handlers defined below before rendering
            // starts.
            table.Initialize(OnTableSelected, null, false, OnHeaderClick);
            table.StartRenderEngine();            
        }

        /// <summary>
        /// Throws on a null or empty list, so callers skip a category value that matches no dive.
        /// </summary>
        public static T AggregateDiveLogSummary<T, TU>(List<DiveLog.DataModel.DiveLog> diveLogs, Func<DiveLog.DataModel.DiveLog, TU> selector, Func<TU[], T> aggregateFunc)
        {
            if (diveLogs == null || diveLogs.Count == 0)
            {
                throw new Exception("Dive List is null");
            }

            // Example: averaging dive numbers 3, 5 and 10 gives 18 / 3 = 6.
            var results = diveLogs.Select(selector).ToArray();
            return aggregateFunc(results);
        }

        /// <summary>
        /// Adds one predicate per distinct non-empty buddy and location, skipping repeats, so
        /// buddies A, A, B give two columns, A and B. Each lambda captures a variable declared
        /// inside its loop, so each predicate compares against its own value. The Mode category is
        /// fixed, with CC and BO sharing one column.
        /// </summary>
        private Dictionary<string, Dictionary<string, Func<DiveLog.DataModel.DiveLog, bool>>> SetupFilterMap(List<DiveLog.DataModel.DiveLog> diveLogs)
        {
            var buddyMap = new Dictionary<string, Func<DiveLog.DataModel.DiveLog, bool>>();
            foreach (var diveLog in diveLogs)
            {
                var buddy = diveLog.DiveLogDetails.Buddy.Value;
                if (!string.IsNullOrEmpty(buddy) && !buddyMap.ContainsKey(buddy))
                {
                    buddyMap.Add(buddy, log => log.DiveLogDetails.Buddy.Value == buddy);
                }
            }

            var locationMap = new Dictionary<string, Func<DiveLog.DataModel.DiveLog, bool>>();
            foreach (var diveLog in diveLogs)
            {
                var location = diveLog.DiveLogDetails.Location.Value;
                if (!string.IsNullOrEmpty(location) && !locationMap.ContainsKey(location))
                {
                    locationMap.Add(location, log => log.DiveLogDetails.Location.Value == location);
                }
            }
            
            return new Dictionary<string, Dictionary<string, Func<DiveLog.DataModel.DiveLog, bool>>>
            {
                {"Mode", new Dictionary<string, Func<DiveLog.DataModel.DiveLog, bool>>{
                    {"OC Rec", log => log.DiveLogHeader.DisplayMode == DiveMode.OC},
                    {"OC Tec", log => log.DiveLogHeader.DisplayMode == DiveMode.OC_Tec},
                    {"CC/BO", log => log.DiveLogHeader.DisplayMode == DiveMode.CC || log.DiveLogHeader.DisplayMode == DiveMode.BO},
                    {"Gauge", log => log.DiveLogHeader.DisplayMode == DiveMode.Gauge},
                    {"PPO2 Display", log => log.DiveLogHeader.DisplayMode == DiveMode.PPO2_Display},
                    {"SC/BO", log => log.DiveLogHeader.DisplayMode == DiveMode.SC},
                    {"Free Dive", log => log.DiveLogHeader.DisplayMode == DiveMode.Freedive},
                    {"Albevia", log => log.DiveLogHeader.DisplayMode == DiveMode.Albevia}}
                },
                {"Buddy", buddyMap},
                {"Location", locationMap}
            };
        } 
        
        /// <summary>
        /// Fills cells in column order: label, aggregate over all logs, then one cell per filter. A
        /// filter matching no dive gets an empty cell instead of a call that would throw, but an
        /// empty diveLogs still throws at the All cell. Example with average and filters OC Rec and
        /// Gauge, OC dives numbered 1 and 4 and no Gauge dives: cells are label, 2.5, 2.5, and
        /// empty.
        /// </summary>
        public void TestAddData<T, TU>(string primaryKey, Dictionary<string, Func<DiveLog.DataModel.DiveLog, bool>> filterMap, List<DiveLog.DataModel.DiveLog> diveLogs, Func<DiveLog.DataModel.DiveLog, TU> selector,
            Func<TU[], T> aggregateFunc)
        {
            var dataRow = Datum.Body(primaryKey);
            dataRow.elements.Add(primaryKey);
            dataRow.elements.Add(AggregateDiveLogSummary(diveLogs, selector, aggregateFunc).ToString());
            foreach (var kv in filterMap)
            {
                var filteredLogs = diveLogs.Where(kv.Value).ToList();
                dataRow.elements.Add(filteredLogs.Count == 0 ? "" : AggregateDiveLogSummary(filteredLogs, selector,aggregateFunc).ToString());
            }
            table.data.Add(dataRow, true);
        }

        /// <summary>
        /// Builds a seven-cell row keyed by Id. Depth is converted from meters and formatted with
        /// "#.#", so 12.34 shows as 12.3 and 0 as an empty number before the unit; length 3725
        /// seconds shows as 01:02:05.
        /// </summary>
        protected Datum ComposeTableRow(DiveListTableData data) {
            var diveLogTableRow = Datum.Body(data.Id.ToString());
            diveLogTableRow.elements.Add(data.DiveNumber.ToString() ?? "");
            diveLogTableRow.elements.Add(data.Date.ToString("dddd, dd MMMM yyyy HH:mm:ss"));
            diveLogTableRow.elements.Add(data.SerialNumber);
            diveLogTableRow.elements.Add(data.Location);
            diveLogTableRow.elements.Add(data.Site);
            diveLogTableRow.elements.Add(UnitConverter.FromMeters(data.Depth).ToString("#.#") + " " + Settings.FriendlyLengthUnit);
            var ts = TimeSpan.FromSeconds(data.DiveLengthSeconds);
            diveLogTableRow.elements.Add(ts.ToString());
            return diveLogTableRow;
        }
        
        /// <summary>
        /// Row clicks have no effect.
        /// </summary>
        public void OnTableSelected(PointerEventData pointerEventData, Datum datum, Column column)
        {
        }

        public void OnHeaderClick(Column column, PointerEventData e){}
    }
}
