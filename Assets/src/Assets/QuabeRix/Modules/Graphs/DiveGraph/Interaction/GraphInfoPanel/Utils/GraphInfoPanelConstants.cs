/*
 * Holds the shared rich-text colour template, the one-decimal number format and the hex colours
 * for info panel text; the units colour is cyan as #RRGGBB, computed once.
 */
using OxyPlot;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.Interaction.GraphInfoPanel.Utils
{
    public static class GraphInfoPanelConstants
    {
        public const string FORMAT_STRING_COLOUR = "<color={0}>{1}</color>";
        public const string NUMBER_FORMAT_STRING = "0.0";
        public const string STANDARD_FORMAT_HEX = "#BBBBBB";
        public const string HIGHLIGHT_FORMAT_HEX = "#FDFDFD";
        public static string UNITS_COLOUR_STRING = GraphInfoPanelColourUtil.OxyColourToHex(OxyColors.Cyan);
    }
}
