/*
 * Provides a two-column dive list layout of dive number and summary text, with fixed English
 * headers instead of localized ones. Rows are keyed by the dive's Id and carry the number and the
 * summary in column order. Sorting flips Settings.sortSetting between ascending and descending for
 * the picked column, but unlike the full layout it stores no last column or direction and draws no
 * header caret.
 */
using I2.Loc;
using CalraTo;
using SLS.Widgets.Table;
using Assets.Scripts.UI.GUI.Desktop;
using UnityEngine;

namespace Assets.Scripts.UI.GUI
{
    public class DiveSummaryListColumnComponent: MonoBehaviour, DesktopDiveList.IColumnComponent
    {
        private const string CLMN_NAME_DIVE_NUMBER = "Dive #";
        private const string CLMN_NAME_SUMMARY = "Summary";

        public void SetColumns(Table table, string headerIconStr)
        {
            Column column = table.AddTextColumn(CLMN_NAME_DIVE_NUMBER, null, -1, -1);
            column.horAlignment = Column.HorAlignment.Left;
            column.headerIcon = headerIconStr;
            column = table.AddTextColumn(CLMN_NAME_SUMMARY, null, -1f, -1f);
            column.horAlignment = Column.HorAlignment.Left;
        }

        public Datum ComposeTableRow(DiveListTableData data)
        {
            Datum datum = Datum.Body(data.Id.ToString());
            datum.elements.Add(data.DiveNumber.ToString());
            datum.elements.Add(data.DiveSummary);
            return datum;
        }

        public void SortBySelectedColumn(Table table, Column sortColumn)
        {
            // Read before the change so each case can compare against it.
            SettingDefinitions.SORT_SETTINGS sortSetting = Settings.sortSetting;
            
            if (null == sortColumn)
                return;

            switch (sortColumn.idx)
            {
                case 0: //Dive number
                    Settings.sortSetting = (sortSetting == SettingDefinitions.SORT_SETTINGS.BY_ID_DES) ? SettingDefinitions.SORT_SETTINGS.BY_ID_ASC : SettingDefinitions.SORT_SETTINGS.BY_ID_DES;
                    break;
                case 1: //Summary
                    // The summary column sorts by date: if BY_DATE_DES was active it becomes
                    // BY_DATE_ASC, otherwise BY_DATE_DES.
                    Settings.sortSetting = (sortSetting == SettingDefinitions.SORT_SETTINGS.BY_DATE_DES) ? SettingDefinitions.SORT_SETTINGS.BY_DATE_ASC : SettingDefinitions.SORT_SETTINGS.BY_DATE_DES;
                    break;
                // Index 2 maps to location, and any other index falls back to the dive number
                // toggle.
                case 2:
                    Settings.sortSetting = (sortSetting == SettingDefinitions.SORT_SETTINGS.BY_LOCATION_DES) ? SettingDefinitions.SORT_SETTINGS.BY_LOCATION_ASC : SettingDefinitions.SORT_SETTINGS.BY_LOCATION_DES;
                    break;

                default:
                    Settings.sortSetting = (sortSetting == SettingDefinitions.SORT_SETTINGS.BY_ID_DES) ? SettingDefinitions.SORT_SETTINGS.BY_ID_ASC : SettingDefinitions.SORT_SETTINGS.BY_ID_DES;
                    break;
            }
        }
    }

}
