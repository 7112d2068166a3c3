/*
 * A mutable holder for one line of the graph info panel: the value at the hit, hover and
 * annotation flags, messages, and text pieces, where each string starts empty.
 */
using System.Collections.Generic;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.Interaction.GraphInfoPanel.Models
{
    public class InfoPanelDataObject
    {
        public double HitPointValue;

        public bool IsHoveredOver;
        
        public bool IsAnnotation;
        
        public List<string> HitPointMessages = new List<string>();
        
        public string DiveNumber = "";

        public string FinalDisplayContent = "";

        /// <summary>
        /// GraphTrackerHitDataManager writes the average or max/min text for this line here.
        /// </summary>
        public string StatsData = "";
    }
}
