/*
 * Builds rich-text fragments for info panel lines by wrapping text in colour tags built from the
 * shared constants.
 */
using System;
using OxyPlot;
using OxyPlot.Annotations;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.Interaction.GraphInfoPanel.Utils
{
    public static class GraphInfoPanelFormatUtil
    {
        /// <summary>
        /// Returns "" for a null dive number; otherwise dataString must be non-null. The suffix
        /// takes the highlight colour when dataString already contains it, so "12" with plain data
        /// gives "&lt;color=#BBBBBB&gt;   (#12)&lt;/color&gt;".
        /// </summary>
        public static string GetFormattedDiveID(string diveNumber, string dataString)
        {
            if (diveNumber == null)
            {
                return "";
            }

            var prefixColour = dataString.Contains(GraphInfoPanelConstants.HIGHLIGHT_FORMAT_HEX) ? GraphInfoPanelConstants.HIGHLIGHT_FORMAT_HEX : GraphInfoPanelConstants.STANDARD_FORMAT_HEX;

            var formattedDiveNumber = "   (#" + diveNumber + ")";
            formattedDiveNumber = String.Format(GraphInfoPanelConstants.FORMAT_STRING_COLOUR, prefixColour, formattedDiveNumber);
            return formattedDiveNumber;
        }

        public static string FormatString(string stringToFormat)
        {
            // Wraps the text in the cyan units colour.
            return String.Format(GraphInfoPanelConstants.FORMAT_STRING_COLOUR, GraphInfoPanelConstants.UNITS_COLOUR_STRING, stringToFormat);
        }

        /// <summary>
        /// Any annotation type other than Horizontal gets the " | " bar and Horizontal gets " - ",
        /// both in the line's colour with alpha dropped.
        /// </summary>
        public static string GetVerticalEventIcon(OxyColor lineColour, LineAnnotationType annotationType)
        {
            var formattedIcon = String.Format(GraphInfoPanelConstants.FORMAT_STRING_COLOUR, GraphInfoPanelColourUtil.OxyColourToHex(lineColour), " | ");
            if (annotationType == LineAnnotationType.Horizontal)
            {
                formattedIcon = String.Format(GraphInfoPanelConstants.FORMAT_STRING_COLOUR, GraphInfoPanelColourUtil.OxyColourToHex(lineColour), " - "); // can use ㅡ
            }
            return formattedIcon;
        }

        public static string GetPanelIndentSpacer()
        {
            return "           "; // help with UI position warping
        }
    }
}
