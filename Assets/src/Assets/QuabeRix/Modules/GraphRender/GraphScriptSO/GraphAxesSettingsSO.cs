/*
 * Turns an editor-built list of per-axis display assets into a GraphAxesSettings whose
 * AxesVisibilityStatus dictionary is keyed by each entry's axis. During the conversion each
 * asset's Unity colours are written, as OxyColor values, into its own AxisDisplaySettings, and
 * that AxisDisplaySettings becomes the dictionary value.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Graph.Styles;
using Assets.QuabeRix.Modules.Graph.Models;
using OxyPlot;
using UnityEngine;
namespace Assets.QuabeRix.Modules.GraphRender.GraphScriptSO
{
    /// <summary>
    /// <para>An Object which holds all the data required 
    /// to display the Axis properly</para>
    /// </summary>
    [CreateAssetMenu(menuName = "Tordefen/UI/Graph/Graph Axes Settings", fileName = "SO_GraphAxesSettings_")]
    public class GraphAxesSettingsSO : ScriptableObject
    {
        public List<GraphAxesDisplaySettingSO> AxesSettings;
        public OxyColor tempcolour;


        /// <summary>
        /// Each call rewrites the four colour fields on every referenced asset's
        /// AxisDisplaySettings before storing it, so the assets carry the converted values
        /// afterwards.
        /// </summary>
        public static implicit operator GraphAxesSettings(GraphAxesSettingsSO rhs)
        {
            return new GraphAxesSettings
            {
                AxesVisibilityStatus = rhs.AxesSettings.ToDictionary(item => item.AxisDisplaySettings.Axis, item =>
                {
                    item.AxisDisplaySettings.TitleColour = item.TitleColour.Colour.ConvertToOxyColour();
                    item.AxisDisplaySettings.TextColour = item.TextColour.Colour.ConvertToOxyColour();
                    item.AxisDisplaySettings.AxislineColour = item.AxislineColour.Colour.ConvertToOxyColour();
                    item.AxisDisplaySettings.TicklineColour = item.TicklineColour.Colour.ConvertToOxyColour();
                    return item.AxisDisplaySettings;
                })
            };
        }
    }
}
