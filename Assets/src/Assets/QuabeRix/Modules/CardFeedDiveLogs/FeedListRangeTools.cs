/*
 * Groups a list by an integer key and merges small groups into a neighbour. Groups smaller than
 * the window's minimum are merged into the next later group in list order. The result can be
 * capped at the window's total count. Callers can then strip the grouped items from a working
 * list.
 */
using Assets.QuabeRix.Modules.CardFeedDiveLogs.View;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Assets.QuabeRix.Modules.CardFeedDiveLogs
{
    public class FeedListRangeTools
    {
        public static void RemoveItemsFromListByGroups<T>(
            List<T> targetedListToRemove,
            IEnumerable<List<T>> itemGroupsToRemove)
        {
            foreach (List<T> group in itemGroupsToRemove)
            {
                // Removal uses equality through List.Contains, checking each group once for every
                // remaining item.
                targetedListToRemove.RemoveAll(x => group.Contains(x));
            }
        }

        public static List<List<T>> CalculateGroups<T>(
            List<T> list,
            FeedWindowRange windowRangeSettings,
            Func<T, int> groupByFunc)
        {
            // GroupBy keeps first-occurrence order; reversing it lets the merge walk from the end
            // of the list towards the start.
            IEnumerable<IGrouping<int, T>> reversedGroupList = list.GroupBy(groupByFunc).Reverse();
            List<List<T>> groups = new List<List<T>>();

            foreach (IGrouping<int, T> group in reversedGroupList)
            {
                // The first group visited is always kept, even if it is small. Any later small
                // group is put in front of the group added last. Example, with a minimum of 3 and
                // group sizes in list order [5, 1, 4]: the groups are visited as 4, 1, 5, which
                // gives [[1+4], [5]].
                if ((group.Count() >= windowRangeSettings.MinimumNumberForValidWindow) || !groups.Any())
                {
                    groups.Add(group.ToList());
                }
                else
                {
                    groups.Last().InsertRange(0, group);
                }
            }
            // Restores list order, so the example above ends as [[5], [1+4]].
            groups.Reverse();
            // A negative TotalWindows means no cap. Otherwise only the first groups in list order
            // are kept, and a cap of 0 gives an empty list.
            if (windowRangeSettings.TotalWindows < 0)
            {
                return groups;
            }
            return groups.Take(windowRangeSettings.TotalWindows).ToList();
        }
    }
}
