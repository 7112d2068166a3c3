/*
 * Maps an event's tag type number to the colour used for its marker in an OxyPlot graph.
 */
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels;
using Assets.QuabeRix.Modules.OEMs.Albevia;
using OxyPlot;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.OxyplotFramework.AnnotationAxesAssemblers
{
    public static class OxyplotTagEventColours
    {
        /// <summary>
        /// Six Albevia tag types and the custom tag, which DiveGraphDataConverter puts on its
        /// sequential dive markers, get fixed colours. Every other value falls through to blue.
        /// </summary>
        public static OxyColor TagTypeToColour(uint tagType)
        {
            switch (tagType)
            {
                // Albevia and custom tag values share one switch, so C# requires their numeric
                // values to be distinct.
                case (uint)AlbeviaTagTypes.StartOfDive:
                    return OxyColors.Aquamarine;

                case (uint)AlbeviaTagTypes.EndOfDive:
                    return OxyColors.White;

                case (uint)AlbeviaTagTypes.EnterWater:
                    return OxyColors.Red;

                case (uint)AlbeviaTagTypes.ExitWater:
                    return OxyColors.Green;

                case (uint)AlbeviaTagTypes.BottomLand:
                    return OxyColors.Yellow;

                case (uint)AlbeviaTagTypes.SurfacingEvent:
                    return OxyColors.DarkRed;

                case (uint)DiveGraphTagTypes.CustomTag:
                    return OxyColors.DarkViolet;

                default:
                    return OxyColors.Blue;
            }
        }
    }
}
