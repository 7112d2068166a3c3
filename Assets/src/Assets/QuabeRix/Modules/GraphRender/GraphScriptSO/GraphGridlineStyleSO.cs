/*
 * Holds gridline style, thickness and colour values set in the Unity editor, and converts them
 * implicitly into a DiveLogGridLineModel for the plot.
 */
using Assets.Scripts.Graph;
using Assets.Scripts.Graph.Styles;
using OxyPlot;
using UnityEngine;

namespace Assets.QuabeRix.Modules.GraphRender.GraphScriptSO
{
    /// <summary>
    /// <para>An Object which holds all the data required 
    /// to display the gridlines properly</para>
    /// </summary>
    [CreateAssetMenu(menuName = "Tordefen/UI/Graph/Graph Grid Style Model")]
    public class GraphGridlineStyleSO : ScriptableObject
    {
        public LineStyle MajorGridLineStyle;
        public LineStyle MinorGridLineStyle;
        /// <summary>
        /// Passed through to the model unchanged, with no range check.
        /// </summary>
        public double MajorGridLineThickness;
        public double MinorGridLineThickness;

        /// <summary>
        /// Kept as Unity Color so they can be picked in the inspector; the conversion turns them
        /// into OxyColor.
        /// </summary>
        public Color MajorGridLineColour;
        public Color MinorGridLineColour;

        /// <summary>
        /// Styles and thicknesses are copied field for field, while the two colours are grouped
        /// into a separate DiveLogGridLineColourModel.
        /// </summary>
        public static implicit operator DiveLogGridLineModel(GraphGridlineStyleSO rhs)
        {
            return new DiveLogGridLineModel
            {
                MajorGridLineStyle = rhs.MajorGridLineStyle,
                MinorGridLineStyle = rhs.MinorGridLineStyle,
                MajorGridLineThickness = rhs.MajorGridLineThickness,
                MinorGridLineThickness = rhs.MinorGridLineThickness,
                Colour = new DiveLogGridLineColourModel
                {
                    MajorGridLineColour = rhs.MajorGridLineColour.ConvertToOxyColour(),
                    MinorGridLineColour = rhs.MinorGridLineColour.ConvertToOxyColour(),
                },
            };
        }
    }
}
