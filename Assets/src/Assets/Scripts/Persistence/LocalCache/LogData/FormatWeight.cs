/*
 * Ranks log data formats by a fixed weight, where a lower weight sorts first. The instance Compare
 * orders LogDataSyncItem values for sorting, and the static Compare tells which of two format
 * strings ranks first.
 */
using System.Collections.Generic;
using Assets.Scripts.Communication.Cloud;

namespace Assets.Scripts.Persistence.LocalCache.LogData
{
    public class FormatWeight:IComparer<LogDataSyncItem>
    {
        public enum WeightResult
        {
            Equals,
            Left,
            Right
        }
        
        private static readonly Dictionary<string, int> Weight = new Dictionary<string, int>()
        {
            {"sw-pnf", 0},
            {"sw-predator", 1},
            {"sw-clouddb", 2},
            {"uddf", 3},
        };

        /// <summary>
        /// Looks both formats up directly, so each item's format must be one of the four listed;
        /// for example, sw-pnf (0) against uddf (3) gives -3, placing sw-pnf first.
        /// </summary>
        public int Compare(LogDataSyncItem x, LogDataSyncItem y)
        {
            return Weight[x.format] - Weight[y.format];
        }
        
        public static int GetWeight(string format)
        {
            if (string.IsNullOrEmpty(format))
            {
                // Null, empty and unlisted formats all get int.MaxValue, so they rank after every
                // listed format and equal to each other.
                return int.MaxValue;
            }
            int weight;
            if (!Weight.TryGetValue(format, out weight))
            {
                return int.MaxValue;
            }
            return weight;
        }

        /// <summary>
        /// For "sw-predator" against "uddf" the weights are 1 and 3, so the result is Left.
        /// </summary>
        public static WeightResult Compare(string formatLeft, string formatRight)
        {
            int weightLeft = GetWeight(formatLeft);
            int weightRight = GetWeight(formatRight);
            if(weightLeft==weightRight)
            {
                return WeightResult.Equals;
            }
            else if (weightLeft < weightRight)
            {
                return WeightResult.Left;
            }
            else
            {
                return WeightResult.Right;
            }
        }
    }
}
