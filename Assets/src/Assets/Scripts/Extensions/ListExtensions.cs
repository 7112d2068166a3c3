/*
 * Splits a list into consecutive sublists of at most batchSize items, each a new list from
 * GetRange; 5 items by 2 give 2, 2 and 1.
 */
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Extensions
{
    public static class ListExtensions
    {
        public static IEnumerable<List<T>> Batch<T>(
        this List<T> list, int batchSize)
        {
            for (var i = 0; i < list.Count; i += batchSize)
                yield return list.GetRange(
                  i, Math.Min(batchSize, list.Count - i));
        }
    }

}
