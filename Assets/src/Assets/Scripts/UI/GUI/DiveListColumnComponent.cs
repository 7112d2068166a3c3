/*
 * Builds the seven-column dive list table, fills one row per dive, and switches the global sort
 * setting when a column header is picked. Column position ties the methods together: SetColumns
 * adds the columns in a fixed order, ComposeTableRow appends cell strings in that same order after
 * the row id, and SortBySelectedColumn and ResetColumnNames both switch on the column's idx with
 * the same 0 to 6 mapping. After a sort change, every localized header is restored and then only
 * the sorted column gets a caret suffix, so carets never pile up.
 */
using I2.Loc;
using SLS.Widgets.Table;
using Assets.Scripts.UI.GUI.Desktop;
using Assets.Scripts.UI.Helpers;
using Assets.Scripts.Utility;
using UnityEngine;
using CalraTo;

namespace Assets.Scripts.UI.GUI
{
    public class DiveListColumnComponent : MonoBehaviour, DesktopDiveList.IColumnComponent
    {
        /// <summary>
        /// Only the dive number column gets the header icon and right alignment, and all the others
        /// are left aligned. Adding, removing or reordering a column here must be matched in
        /// ComposeTableRow, in both idx switches below and in ResetColumnNames.
        /// </summary>
        public void SetColumns(Table table, string headerIconStr)
        {
            Column column = table.AddTextColumn(ScriptLocalization.dive_details.dive_num_hash, null, 60f, 100f);
            column.horAlignment = Column.HorAlignment.Right;
            column.headerIcon = headerIconStr;
            table.AddTextColumn(ScriptLocalization.dive_stats.date_time, null, 120f, 220f).horAlignment = Column.HorAlignment.Left;
            table.AddTextColumn(ScriptLocalization.dive_details.dive_computer, null, 120f, 220f).horAlignment = Column.HorAlignment.Left;
            table.AddTextColumn(ScriptLocalization.dive_list.dive_type, null, 100f, 140f).horAlignment = Column.HorAlignment.Left;
            table.AddTextColumn(ScriptLocalization.dive_details.location, null, 200f, 1000f).horAlignment = Column.HorAlignment.Left;
            column = table.AddTextColumn(ScriptLocalization.dive_details.max_depth, null, 80f, 120f);
            column.horAlignment = Column.HorAlignment.Left;
            column = table.AddTextColumn(ScriptLocalization.common.duration, null, 80f, 120f);
            column.horAlignment = Column.HorAlignment.Left;
            column.footerValue = "";
        }

        public Datum ComposeTableRow(DiveListTableData data)
        {
            // The row is keyed by the dive's Id, and its elements are appended in the same order
            // as the columns added in SetColumns.
            Datum datum = Datum.Body(data.Id.ToString());
            datum.elements.Add(data.DiveNumber.ToString());
            datum.elements.Add(UnitFormatter.FormatDateTimeString(data.Date, Settings.TimeFormat, Settings.DateFormat));
            datum.elements.Add(data.ComputerInfo);
            datum.elements.Add(data.DiveType);
            datum.elements.Add(data.Location);
            // Depth is passed to FromMeters, which converts it to the user's length unit before
            // the unit label is appended; with the "#.#" pattern, 12.34 prints as 12.3 and 12.0
            // prints as 12, with no trailing zero.
            datum.elements.Add(string.Format("{0} {1}", UnitConverter.FromMeters(data.Depth, Settings.LengthUnit).ToString("#.#"), SettingDefinitions.FriendlyLengthUnit(Settings.LengthUnit)));
            // Whole seconds become a TimeSpan whose default text is hours:minutes:seconds, so 3725
            // gives 01:02:05; a dive of a day or more gets a day prefix, so 90061 gives
            // 1.01:01:01.
            System.TimeSpan ts = System.TimeSpan.FromSeconds(data.DiveLengthSeconds);
            datum.elements.Add(ts.ToString());
            return datum;
        }

        public void SortBySelectedColumn(Table table, Column sortColumn)
        {
            // The previous setting is read before anything changes, so each case can tell whether
            // this column was already sorted descending.
            SettingDefinitions.SORT_SETTINGS lastSortSetting = Settings.sortSetting;
            
            if (null == sortColumn)
                return;

            bool isAscending;
            switch (sortColumn.idx)
            {
                case 0: //Dive number
                    // Every case uses the same toggle: if this column's descending setting was
                    // active it switches to ascending, otherwise it goes to descending. So the
                    // first click on a new column sorts descending (from BY_DATE_ASC, clicking
                    // dive number gives BY_ID_DES), and a second click on dive number gives
                    // BY_ID_ASC.
                    Settings.sortSetting = (lastSortSetting == SettingDefinitions.SORT_SETTINGS.BY_ID_DES) ? SettingDefinitions.SORT_SETTINGS.BY_ID_ASC : SettingDefinitions.SORT_SETTINGS.BY_ID_DES;
                    isAscending = Settings.sortSetting == SettingDefinitions.SORT_SETTINGS.BY_ID_ASC;
                    break;
                case 1: //Date
                    Settings.sortSetting = (lastSortSetting == SettingDefinitions.SORT_SETTINGS.BY_DATE_DES) ? SettingDefinitions.SORT_SETTINGS.BY_DATE_ASC : SettingDefinitions.SORT_SETTINGS.BY_DATE_DES;
                    isAscending = Settings.sortSetting == SettingDefinitions.SORT_SETTINGS.BY_DATE_ASC;
                    break;
                case 2: //Computer name
                    Settings.sortSetting = (lastSortSetting == SettingDefinitions.SORT_SETTINGS.BY_COMP_NAME_DES) ? SettingDefinitions.SORT_SETTINGS.BY_COMP_NAME_ASC : SettingDefinitions.SORT_SETTINGS.BY_COMP_NAME_DES;
                    isAscending = Settings.sortSetting == SettingDefinitions.SORT_SETTINGS.BY_COMP_NAME_ASC;
                    break;
                case 3: //Dive Type
                    Settings.sortSetting = (lastSortSetting == SettingDefinitions.SORT_SETTINGS.BY_DIVE_TYPE_DES) ? SettingDefinitions.SORT_SETTINGS.BY_DIVE_TYPE_ASC : SettingDefinitions.SORT_SETTINGS.BY_DIVE_TYPE_DES;
                    isAscending = Settings.sortSetting == SettingDefinitions.SORT_SETTINGS.BY_DIVE_TYPE_ASC;
                    break;
                case 4: //Site name
                    Settings.sortSetting = (lastSortSetting == SettingDefinitions.SORT_SETTINGS.BY_LOCATION_DES) ? SettingDefinitions.SORT_SETTINGS.BY_LOCATION_ASC : SettingDefinitions.SORT_SETTINGS.BY_LOCATION_DES;
                    isAscending = Settings.sortSetting == SettingDefinitions.SORT_SETTINGS.BY_LOCATION_ASC;
                    break;
                case 5: //Max depth
                    Settings.sortSetting = (lastSortSetting == SettingDefinitions.SORT_SETTINGS.BY_MAX_DEPTH_DES) ? SettingDefinitions.SORT_SETTINGS.BY_MAX_DEPTH_ASC : SettingDefinitions.SORT_SETTINGS.BY_MAX_DEPTH_DES;
                    isAscending = Settings.sortSetting == SettingDefinitions.SORT_SETTINGS.BY_MAX_DEPTH_ASC;
                    break;
                case 6: //Duration
                    Settings.sortSetting = (lastSortSetting == SettingDefinitions.SORT_SETTINGS.BY_DURATION_DES) ? SettingDefinitions.SORT_SETTINGS.BY_DURATION_ASC : SettingDefinitions.SORT_SETTINGS.BY_DURATION_DES;
                    isAscending = Settings.sortSetting == SettingDefinitions.SORT_SETTINGS.BY_DURATION_ASC;
                    break;

                // Any idx outside 0 to 6 is handled like the dive number column.
                default:
                    Settings.sortSetting = (lastSortSetting == SettingDefinitions.SORT_SETTINGS.BY_ID_DES) ? SettingDefinitions.SORT_SETTINGS.BY_ID_ASC : SettingDefinitions.SORT_SETTINGS.BY_ID_DES;
                    isAscending = Settings.sortSetting == SettingDefinitions.SORT_SETTINGS.BY_ID_ASC;
                    break;
            }
            if (lastSortSetting != Settings.sortSetting)
            {
                // The chosen column index and direction are stored next to sortSetting. This
                // method reorders no rows itself; it only changes settings and header text.
                Settings.LastDiveTableSortColumnIdxSet = sortColumn.idx;
                Settings.LastDiveTableSortColumnDirectionWasAscending = isAscending;

                SetHeaderCaretForColumn(table, sortColumn, isAscending);
            }
        }

        /// <summary>
        /// Public and static so the caret can be drawn from stored settings without an instance. It
        /// resets all headers first, because appending to a header that already has a caret would
        /// add a second one.
        /// </summary>
        public static void SetHeaderCaretForColumn(Table table, Column sortColumn, bool isAscending)
        {
            ResetColumnNames(table);
            // Ascending is shown with the down-pointing caret and descending with the up-pointing
            // one.
            string caret = isAscending
                ? " ▾"
                : " ▴";

            sortColumn.headerValue = sortColumn.headerValue + caret;
        }

        /// <summary>
        /// Restores every header to its plain localized text by idx, which also strips any caret; a
        /// column with an idx above 6 keeps whatever header it has.
        /// </summary>
        public static void ResetColumnNames(Table table)
        {
            foreach (var col in table.columns)
            {
                switch (col.idx)
                {
                    case 0: //Dive number
                        col.headerValue = ScriptLocalization.dive_details.dive_num_hash;
                        break;
                    case 1: //Date
                        col.headerValue = ScriptLocalization.dive_stats.date_time;
                        break;
                    case 2: //Computer name
                        col.headerValue = ScriptLocalization.dive_details.dive_computer;
                        break;
                    case 3: //Dive Type
                        col.headerValue = ScriptLocalization.dive_list.dive_type;
                        break;
                    case 4: //Site name
                        col.headerValue = ScriptLocalization.dive_details.location;
                        break;
                    case 5: //Max depth
                        col.headerValue = ScriptLocalization.dive_details.max_depth;
                        break;
                    case 6: //Duration
                        col.headerValue = ScriptLocalization.common.duration;
                        break;
                    default:
                        break;
                }
            }
        }
    }

}
