/*
 * Provides static wrappers over LINQ for maximum, minimum, average, median, sum, mode and counts.
 * Most pass their input straight to LINQ, so Max, Min, the IEnumerable average and the mode
 * methods throw on an empty array. The hand-written float and int averages and GetMedian return 0
 * for empty input, and Sum returns 0. String counts come back as text, while long counts come back
 * as numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Assets.Scripts.Utility
{
    public class StatisticsUtility
    {
        public static double GetMax(double[] numbers)
        {
            return numbers.Max();
        }

        public static float GetMax(float[] numbers)
        {
            return numbers.Max();
        }

        public static int GetMax(int[] numbers)
        {
            return numbers.Max();
        }

        public static T GetMax<T>(T[] numbers)
        {
            // Uses the generic LINQ Max with the default comparer. For reference types, an empty
            // array returns null instead of throwing, and a type with no ordering throws at
            // runtime.
            return numbers.Max();
        }

        public static double GetMin(double[] numbers)
        {
            return numbers.Min();
        }

        public static double GetAverage(IEnumerable<double> source)
        {
            return source.Average();
        }

        public static float GetAverage(float[] source)
        {
            var count = source.Count();

            if (count == 0)
            {
                return 0;
            }

            var sum = 0f;

            for (var i = 0; i < count; i++)
            {
                // ElementAt on an array indexes directly, so this loop is a plain running sum.
                sum += source.ElementAt(i);
            }

            return sum / count;
        }

        public static int GetAverage(int[] source)
        {
            var count = source.Count();

            if (count == 0)
            {
                return 0;
            }

            var sum = 0f;

            for (var i = 0; i < count; i++)
            {
                sum += source.ElementAt(i);
            }

            // The float sum is cast to int before dividing, so the division is integer and
            // truncates: {1, 2} gives 1, not 1.5.
            int average = (int)sum / count;

            return average;
        }

        public static double GetMedian<T>(IEnumerable<T> source)
        {
            // Quick 'n dirty check to see if T is a nullable type
            if (Nullable.GetUnderlyingType(typeof(T)) != null)
            {
                // Remove the null values.
                source = source.Where(x => x != null);
            }

            var count = source.Count();

            if (count == 0)
            {
                return 0;
            }

            source = source.OrderBy(n => n);
            var midpoint = count / 2;

            if (count % 2 == 0)
            {
                return (Convert.ToDouble(source.ElementAt(midpoint - 1)) + Convert.ToDouble(source.ElementAt(midpoint))) / 2;
            }
            return Convert.ToDouble(source.ElementAt(midpoint));
        }

        public static double GetSum(double[] source)
        {
            return source.Sum();
        }

        public static float GetSum(float[] source)
        {
            return source.Sum();
        }

        public static int GetSum(int[] source)
        {
            return source.Sum();
        }

        public static double GetMode(double[] source)
        {
            var d = source.GroupBy(v => v);
            var max = d.Max(g => g.Count());

            // Ties go to the value that first appears earliest, because GroupBy keeps source
            // order: {2, 1, 1, 2} returns 2.
            return Convert.ToDouble(d.First(g => g.Count() == max).Key);
        }

        public static float GetMode(float[] source)
        {
            var d = source.GroupBy(v => v);
            var max = d.Max(g => g.Count());

            return d.First(g => g.Count() == max).Key;
        }

        public static int GetMode(int[] source)
        {
            var d = source.GroupBy(v => v);
            var max = d.Max(g => g.Count());

            return d.First(g => g.Count() == max).Key;
        }

        public static string GetStringMode(string[] source)
        {
            var d = source.GroupBy(v => v);
            var max = d.Max(g => g.Count());

            return d.First(g => g.Count() == max).Key;
        }

        public static string GetCountDistinct(string[] source)
        {
            // Counts distinct values by grouping with case-sensitive string equality, so {"a",
            // "b", "A", "a"} gives "3".
            return source.GroupBy(v => v).Count().ToString();
        }

        public static long GetCountDistinct(long[] source)
        {
            return source.GroupBy(v => v).Count();
        }

        public static long GetCount(long[] source)
        {
            return source.Length;
        }

        public static string GetCount(string[] source)
        {
            return source.Length.ToString();
        }
    }
}
