/*
 * Sorts a list of dive logs in place, using the comparator that DiveLogSortMap stores for a
 * SORT_SETTINGS value. Each comparator compares one field of the log, such as dive number, date,
 * depth, dive time, serial number or site name. Any setting missing from the map falls back to
 * oldest first and writes a debug log entry.
 */
using static CalraTo.SettingDefinitions;
using System;
using System.Collections.Generic;
using System.Globalization;
using DiveLogModels;
using ExtendedCoreParserUtilities;

namespace Assets.QuabeRix.Modules.CardFeedDiveLogs
{
    public static class DiveLogListSorting
    {
        /// <summary>
        /// The comparators sort ascending; a descending entry (highest, newest, greatest, longest
        /// first, or a "reverse") swaps its arguments rather than negating the result.
        /// </summary>
        static readonly Dictionary<SORT_SETTINGS, Func<DiveLog, DiveLog, int>> DiveLogSortMap = new Dictionary<SORT_SETTINGS, Func<DiveLog, DiveLog, int>>
        {
            {SORT_SETTINGS.DIVE_NUMBER_HIGHEST_FIRST, (a, b) => DiveLogSortMethodDiveNumber(b, a)},
            {SORT_SETTINGS.DIVE_NUMBER_LOWEST_FIRST, DiveLogSortMethodDiveNumber},
            {SORT_SETTINGS.NEWEST_FIRST, (a, b) => DiveLogSortMethodDate(b, a)},
            {SORT_SETTINGS.OLDEST_FIRST, DiveLogSortMethodDate},
            {SORT_SETTINGS.DEPTH_GREATEST_FIRST, (a, b) => DiveLogSortMethodDepth(b, a)},
            {SORT_SETTINGS.DEPTH_LEAST_FIRST, DiveLogSortMethodDepth},
            {SORT_SETTINGS.LENGTH_LONGEST_FIRST, (a, b) => DiveLogSortMethodLength(b, a)},
            {SORT_SETTINGS.LENGTH_SHORTEST_FIRST, DiveLogSortMethodLength},
            {SORT_SETTINGS.COMPUTER, DiveLogSortMethodComputer},
            {SORT_SETTINGS.COMPUTER_REV, (a, b) => DiveLogSortMethodComputer(b, a)},
            {SORT_SETTINGS.SORT_SITE1, DiveLogSortMethodSite},
            {SORT_SETTINGS.SORT_SITE2, (a, b) => DiveLogSortMethodSite(b, a)}
        };

        static int DiveLogSortMethodDiveNumber(DiveLog a, DiveLog b)
        {
            // If a dive number fails to parse, the out value stays 0, so such dives sort as dive
            // 0.
            int.TryParse(DiveLogMetaDataResolver.GetDiveNumber(a), out int _aDiveNumber);
            int.TryParse(DiveLogMetaDataResolver.GetDiveNumber(b), out int _bDiveNumber);

            return _aDiveNumber.CompareTo(_bDiveNumber);
        }

        static int DiveLogSortMethodDate(DiveLog a, DiveLog b)
        {
            return a.DiveLogDetails.DiveDate.CompareTo(b.DiveLogDetails.DiveDate);
        }

        static int DiveLogSortMethodDepth(DiveLog a, DiveLog b)
        {
            // Depth is parsed with the invariant culture and NumberStyles.Any; text that fails to
            // parse counts as depth 0.
            float.TryParse(a.DiveLogDetails.Depth, NumberStyles.Any, CultureInfo.InvariantCulture, out float aDepth);
            float.TryParse(b.DiveLogDetails.Depth, NumberStyles.Any, CultureInfo.InvariantCulture, out float bDepth);

            return aDepth.CompareTo(bDepth);
        }

        static int DiveLogSortMethodSite(DiveLog a, DiveLog b)
        {
            // Culture-aware and case-insensitive; string.Compare places a null site value before
            // any non-null one.
            return string.Compare(a.DiveLogDetails.Site.Value, b.DiveLogDetails.Site.Value, StringComparison.CurrentCultureIgnoreCase);
        }

        static int DiveLogSortMethodLength(DiveLog a, DiveLog b)
        {
            return a.DiveLogFooter.DiveTimeInSeconds.CompareTo(b.DiveLogFooter.DiveTimeInSeconds);
        }

        static int DiveLogSortMethodComputer(DiveLog a, DiveLog b)
        {
            return a.DiveLogDetails.SerialNumber.CompareTo(b.DiveLogDetails.SerialNumber);
        }

        /// <summary>
        /// With no setting given, the list is sorted by dive number, lowest first.
        /// </summary>
        public static List<DiveLog> Sort(List<DiveLog> list, SORT_SETTINGS sortSetting = SORT_SETTINGS.DIVE_NUMBER_LOWEST_FIRST)
        {
            // A setting that is not in the map would make the lookup below throw, so it is
            // replaced with OLDEST_FIRST first.
            if (!DiveLogSortMap.ContainsKey(sortSetting))
            {
                sortSetting = SORT_SETTINGS.OLDEST_FIRST;
                UnityEngine.Debug.Log("KEY NOT IN DICTIONARY, LETS NOT SILENTLY FAIL THIS AND THING ITS SORTING");
            }

            Func<DiveLog, DiveLog, int> fn = DiveLogSortMap[sortSetting];

            // List.Sort is not stable, so logs with equal keys may come out in any order.
            list.Sort((a, b) => fn(a, b));

            // This is the same list instance that was passed in, now reordered.
            return list;
        }
    }
}
