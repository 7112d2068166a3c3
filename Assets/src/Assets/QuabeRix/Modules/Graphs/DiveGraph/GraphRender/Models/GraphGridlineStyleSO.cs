/*
 * A Unity asset that holds the major and minor gridline styles, thicknesses and colours for the
 * dive graph. An implicit conversion turns it into a DiveLogGridLineModel, so the asset can be
 * passed wherever that model is expected. Line styles and thicknesses are copied across as they
 * stand. Both Unity colours go through StyleUtils to become OxyPlot colours.
 */
using Assets.Scripts.Graph;
using Assets.Scripts.Graph.Styles;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels;
using OxyPlot;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphRender.Models
{
    [CreateAssetMenu(menuName = "Tordefen/UI/Graph/Graph Grid Style Model")]
    public class GraphGridlineStyleSO : ScriptableObject
    {
        public LineStyle MajorGridLineStyle;
        public LineStyle MinorGridLineStyle;
        public double MajorGridLineThickness;
        public double MinorGridLineThickness;
        public Color MajorGridLineColour;
        public Color MinorGridLineColour;

        public static implicit operator DiveLogGridLineModel(GraphGridlineStyleSO rhs)
        {
            DiveLogGridLineModel newStyle = new DiveLogGridLineModel()
            {
                MajorGridLineStyle = rhs.MajorGridLineStyle,
                MinorGridLineStyle = rhs.MinorGridLineStyle,
                MajorGridLineThickness = rhs.MajorGridLineThickness,
                MinorGridLineThickness = rhs.MinorGridLineThickness,
                Colour = new DiveLogGridLineColourModel()
                {
                    MajorGridLineColour = StyleUtils.ConvertToOxyColour(rhs.MajorGridLineColour),
                    MinorGridLineColour = StyleUtils.ConvertToOxyColour(rhs.MinorGridLineColour)
                }                
            };
            return newStyle;
        }
    }
}
