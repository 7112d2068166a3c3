/*
 * Bounds-checked reads from lists and fixed-size chunking of arrays. TryGetValue turns a null list
 * or an index outside 0..Count-1 into a false result with the type's default value, and
 * TryGetValueWithDefault builds on it to hand back a caller-chosen fallback instead.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Extensions
{
    public static class ArrayExtensions
    {
        /// <summary>
        /// Returns true when index is negative or not below Count, so TryGetValue treats a true
        /// result as the failing case.
        /// </summary>
        private static bool InRange<TValue>(this IList<TValue> list, int index) => index < 0 || index >= list.Count;

        public static bool TryGetValue<TValue>(this IList<TValue> list, int index, out TValue outValue)
        {
            // If index is out of range, set out value to default type (null or zero) and return false
            if (list is null || InRange(list, index))
            {
                outValue = default;
                return false;
            }

            outValue = list[index];
            return true;
        }

        public static TValue TryGetValueWithDefault<TValue>(this IList<TValue> list, int index, TValue defaultValue)
        {
            // If index is out of range, return default
            return list.TryGetValue(index, out TValue value) 
                ? value
                : defaultValue;
        }

        /// <summary>
        /// Yields copies of consecutive slices, with the remainder in the last one; e.g. 10 items
        /// with batchSize 4 give lengths 4, 4 and 2.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<T[]> Batch<T>(this T[] array, int batchSize)
        {
            for (var i = 0; i < array.Length; i += batchSize)
            {
                var currentBatchSize = System.Math.Min(batchSize, array.Length - i);
                var batch = new T[currentBatchSize];
                System.Array.Copy(array, i, batch, 0, currentBatchSize);
                yield return batch;
            }
        }
    }
}
