/*
 * Converts a Unity colour to an OxyPlot colour by scaling each 0..1 channel, alpha included, to a
 * byte.
 */
using OxyPlot;
using UnityEngine;

namespace Assets.Scripts.Graph.Styles
{
    public static class StyleUtils
    {
        /// <summary>
        /// Unity colour channels run 0..1; OxyPlot's run 0..255.
        /// </summary>
        public static OxyColor ConvertToOxyColour(this Color colour)
        {
            return OxyColor.FromArgb(ToByte(colour.a), ToByte(colour.r), ToByte(colour.g), ToByte(colour.b));
        }

        private static byte ToByte(float channel)
        {
            // Clamping comes before scaling, so an out-of-range channel such as 1.2 gives 255 and
            // never overflows the byte.
            return (byte)Mathf.RoundToInt(Mathf.Clamp01(channel) * 255f);
        }
    }
}
