/*
 * Flattens the hit data into the panel's multiline text. Dive numbers are gathered in a first pass
 * because whether any line shows its dive ID depends on all lines together.
 */
using System.Collections.Generic;
using System.Text;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.Interaction.GraphInfoPanel.Models;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.Interaction.GraphInfoPanel.Utils;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.Interaction.GraphInfoPanel.PanelInfoAssembly
{
    /// <summary>
    /// Writes the panel text: one line per collected entry in panel order, each followed by its
    /// stretch statistics when there are any and by its dive number when several dives are shown.
    /// </summary>
    internal static class DiveGraphInfoPanelStringAssembler
    {
        public static string GetInfoPanelStringForGraph(Dictionary<GraphSeriesType, List<InfoPanelDataObject>> graphLineData)
        {
            if (graphLineData == null)
            {
                return "";
            }

            // Collects distinct non-empty dive numbers. Lines without one don't count, so one
            // numbered dive plus unnumbered lines still hides the IDs.
            var diveNumbers = new HashSet<string>();
            foreach (var lines in graphLineData.Values)
                foreach (var line in lines)
                    if (!string.IsNullOrEmpty(line.DiveNumber)) diveNumbers.Add(line.DiveNumber);

            var text = new StringBuilder();
            foreach (var lines in graphLineData.Values)
            {
                foreach (var line in lines)
                {
                    text.Append(line.FinalDisplayContent);
                    if (!string.IsNullOrEmpty(line.StatsData))
                    {
                        // Statistics go on their own indented line under the entry.
                        text.Append("\n" + GraphInfoPanelFormatUtil.GetPanelIndentSpacer() + line.StatsData);
                    }

                    if (diveNumbers.Count > 1)
                    {
                        // Added only when at least two different dives appear, e.g. an overlay of
                        // two dives.
                        text.Append(GraphInfoPanelFormatUtil.GetFormattedDiveID(line.DiveNumber, line.FinalDisplayContent));
                    }

                    text.Append("\n");
                }
            }

            // Drops the newline after the last entry; an empty dictionary yields an empty string.
            return text.ToString().TrimEnd('\n');
        }
    }
}
