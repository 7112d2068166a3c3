/*
 * Builds the sorted rows for the dive list table. ProcessRefreshListProc pulls filtered dive logs
 * from the local cache and turns each into a row through DesktopDiveList.PackageDiveLogAsTableRow,
 * using the dive computer service and dive site repository. It then sorts the rows with
 * SortBySettings, which sorts the given list in place using CompareDiveListTableData. That
 * comparer picks one row field and a direction from the sort setting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Persistence;
using Assets.Scripts.Persistence.LocalCache;
using Assets.Scripts.UI.GUI;
using Assets.Scripts.UI.GUI.Desktop;
using Assets.QuabeRix.Modules.Location.LocationCore.Geolocations.DiveSites;
using DiveLogModels;
using QuabeRix.Modules.DiveComputer.Persistence;
using static CalraTo.SettingDefinitions;
using UnityEngine;
using Object = System.Object;
using CustomDiveComputerService = QuabeRix.Modules.DiveComputer.Persistence.CustomDiveComputerService;

public class DiveListUtil
{
    public static List<DiveListTableData> ProcessRefreshListProc(ILocalCache localCache, CustomDiveComputerService customDiveComputerService,DiveSiteRepository diveSiteRepository, SORT_SETTINGS sortSettings, Func<DiveLog, bool> filterFunc)
    {
        var diveListTableDatas = localCache.GetDiveLogList(filterFunc)
            .Select(log => DesktopDiveList.PackageDiveLogAsTableRow(log,customDiveComputerService,diveSiteRepository))
            .ToList();
        // SortBySettings hands back the same list it sorted. The extra ToList only wraps that
        // result in a new list.
        return SortBySettings(sortSettings,diveListTableDatas).ToList();
    }

    public static IEnumerable<DiveListTableData> SortBySettings(SORT_SETTINGS setting, List<DiveListTableData> diveListTableData)
    {
        // List.Sort is not stable, so rows with equal keys can come out in any order.
        diveListTableData.Sort((p1,p2)=>CompareDiveListTableData(p1,p2,setting));
        return diveListTableData;
    }

    public static int CompareDiveListTableData(DiveListTableData p1, DiveListTableData p2, SORT_SETTINGS setting)
    {
        // Ascending cases compare p1 with p2. Descending cases swap the operands, which reverses
        // the order without negating the result.
        switch (setting)
        {
            case SORT_SETTINGS.DEPTH_ASC:
                return p1.Depth.CompareTo(p2.Depth);
            case SORT_SETTINGS.DEPTH_DES:
                return p2.Depth.CompareTo(p1.Depth);
            case SORT_SETTINGS.DATE_ASC:
                return p1.Date.CompareTo(p2.Date);
            case SORT_SETTINGS.DATE_DES:
                return p2.Date.CompareTo(p1.Date);
            // Both device settings sort by ComputerInfo. If p1's value is null, the ?? compares ""
            // with p2's value ordinally. For example, p1 null and p2 "Abc" gives a negative
            // result, and p1 "Abc" with p2 null gives a positive one from CompareTo, so nulls come
            // before non-empty text.
            case SORT_SETTINGS.DEVICE_AND_SERIAL_ASC:
            case SORT_SETTINGS.COMPUTER_ASC:
                return p1.ComputerInfo?.CompareTo(p2.ComputerInfo) ?? string.Compare("", p2.ComputerInfo, StringComparison.Ordinal);
            // This mirrors the ascending case with the operands swapped, so nulls sort after
            // non-empty text.
            case SORT_SETTINGS.COMPUTER_DES:
            case SORT_SETTINGS.DEVICE_AND_SERIAL_DES:
                return p2.ComputerInfo?.CompareTo(p1.ComputerInfo) ?? string.Compare("", p1.ComputerInfo, StringComparison.Ordinal);
            case SORT_SETTINGS.DIVE_LENGTH_ASC:
                return p1.DiveLengthSeconds.CompareTo(p2.DiveLengthSeconds);
            case SORT_SETTINGS.DIVE_LENGTH_DES:
                return p2.DiveLengthSeconds.CompareTo(p1.DiveLengthSeconds);
            // DiveType and Location use the same null fallback as ComputerInfo.
            case SORT_SETTINGS.DIVE_TYPE_ASC:
                return p1.DiveType?.CompareTo(p2.DiveType) ?? string.Compare("", p2.DiveType, StringComparison.Ordinal);
            case SORT_SETTINGS.DIVE_TYPE_DES:
                return p2.DiveType?.CompareTo(p1.DiveType) ?? string.Compare("", p1.DiveType, StringComparison.Ordinal);
            case SORT_SETTINGS.LOCATION_ASC:
                return p1.Location?.CompareTo(p2.Location) ?? string.Compare("", p2.Location, StringComparison.Ordinal);
            case SORT_SETTINGS.LOCATION_DES:
                return p2.Location?.CompareTo(p1.Location) ?? string.Compare("", p1.Location, StringComparison.Ordinal);
            // Trip-number settings sort on DiveNumber.
            case SORT_SETTINGS.TRIP_NUMBER_ASC:
                return p1.DiveNumber.CompareTo(p2.DiveNumber);
            case SORT_SETTINGS.TRIP_NUMBER_DES:
                return p2.DiveNumber.CompareTo(p1.DiveNumber);
            // Any other setting falls back to ascending DiveNumber, the same result as
            // TRIP_NUMBER_ASC.
            default:
                return p1.DiveNumber.CompareTo(p2.DiveNumber);
        }
    }
}
