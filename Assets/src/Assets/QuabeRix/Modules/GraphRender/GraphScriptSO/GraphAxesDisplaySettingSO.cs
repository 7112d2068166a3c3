using UnityEngine;
namespace Assets.QuabeRix.Modules.GraphRender.GraphScriptSO
{
    /// <summary>
    /// <para>An Object which holds all the data required 
    /// to display the Axis properly</para>
    /// </summary>
    [CreateAssetMenu(menuName = "Tordefen/UI/Graph/Graph Axes Setting", fileName = "SO_GraphAxesSetting_")]
    public class GraphAxesDisplaySettingSO : ScriptableObject
    {
        /// <summary>
        /// The Axis field of these settings becomes the dictionary key when the asset list is
        /// converted.
        /// </summary>
        public AxisDisplaySettings AxisDisplaySettings;
        /// <summary>
        /// Colours are kept as editor items and copied into AxisDisplaySettings as plot colours
        /// only on conversion.
        /// </summary>
        public Assets.Scripts.Graph.Styles.Scriptables.ColourItem TitleColour;
        public Assets.Scripts.Graph.Styles.Scriptables.ColourItem TextColour;
        public Assets.Scripts.Graph.Styles.Scriptables.ColourItem AxislineColour;
        public Assets.Scripts.Graph.Styles.Scriptables.ColourItem TicklineColour;
    }
}
