/*
 * Splits a sorted list of dive logs into feed groups keyed on each log's dive date. Year groups
 * are taken first and their logs removed from a working copy. Month groups are then built from
 * what is left, and week groups from what remains after that. The result lists week groups, then
 * month groups, then year groups. FeedListRangeTools does the grouping and removal, driven by the
 * window ranges passed in.
 */
using Assets.QuabeRix.Modules.CardFeedDiveLogs.View;
using DiveLogModels;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Assets.QuabeRix.Modules.CardFeedDiveLogs
{
    public class DiveLogGroupTools
    {
        List<List<DiveLog>> GetFeedWindowRanges(List<DiveLog> sortedDiveLogs, DiveFeedWindowRanges ranges)
        {
            // The copy is what gets trimmed, so the caller's list is left unchanged.
            List<DiveLog> logs = new List<DiveLog>(sortedDiveLogs);

            List<List<DiveLog>> yearGroups = GetGroups(logs, ranges.YearWindow, GroupFunctionYear);

            // remove items from logs that belong to the year groups...
            FeedListRangeTools.RemoveItemsFromListByGroups(logs, yearGroups);

            List<List<DiveLog>> monthGroups = GetGroups(logs, ranges.MonthWindow, GroupFunctionMonth);

            // remove items that belong to these groups...
            FeedListRangeTools.RemoveItemsFromListByGroups(logs, monthGroups);

            // Week groups are not removed from the copy because no later step reads it.
            List<List<DiveLog>> weekGroups = GetGroups(logs, ranges.WeekWindow, GroupFunctionWeek);

            List<List<DiveLog>> feedItems = new List<List<DiveLog>>();
            feedItems.AddRange(weekGroups);
            feedItems.AddRange(monthGroups);
            feedItems.AddRange(yearGroups);

            return feedItems;
        }

        List<List<T>> GetGroups<T>(List<T> sortedDiveLogs, FeedWindowRange range, Func<T, int> groupFunction)
        {
            return FeedListRangeTools.CalculateGroups(sortedDiveLogs, range, groupFunction).ToList();
        }

        (DateTime, DateTime) GetFirstAndLastDateFromGroup(List<DiveLog> list)
        {
            // Assumes a non-empty group; First and Last throw on an empty list.
            DateTime firstDate = list.First().DiveLogDetails.DiveDate;
            DateTime lastDate = list.Last().DiveLogDetails.DiveDate;

            return (firstDate, lastDate);
        }

        static int ConcatInt2(int x, int y)
        {
            // Appends y's decimal digits to x. Examples: (2023, 7) gives 2023 * 10 + 7 = 20237,
            // and (2023, 12) gives 2023 * 100 + 12 = 202312. The key only has to be equal within a
            // group, since GroupBy keeps groups in first-seen order rather than sorting by key.
            return (int)(x * (Math.Pow(10, y.ToString().Length))) + y;
        }

        public static int GroupFunctionWeek(DiveLog log)
        {
            // Uses the current culture's calendar with Monday as the first day, and week 1 is the
            // week that holds January 1.
            int weekOfYear = CultureInfo.CurrentCulture.Calendar.GetWeekOfYear(
                        log.DiveLogDetails.DiveDate,
                        CalendarWeekRule.FirstDay,
                        DayOfWeek.Monday
                    );
            return ConcatInt2(log.DiveLogDetails.DiveDate.Year, weekOfYear);
        }

        public static int GroupFunctionMonth(DiveLog log)
        {
            return ConcatInt2(log.DiveLogDetails.DiveDate.Year, log.DiveLogDetails.DiveDate.Month);
        }

        public static int GroupFunctionYear(DiveLog log)
        {
            // The year alone is the key, so every dive in a calendar year shares one group.
            return log.DiveLogDetails.DiveDate.Year;
        }

    }
}
