/*
 * Converts a fraction to a whole percent, e.g. 0.256f gives 26.
 */
using System;

namespace Assets.Scripts.Extensions
{
    public static class FloatExtensions
    {
        public static int ToIntPercent(this float value) => (int)Math.Round(value * 100);
    }
}
