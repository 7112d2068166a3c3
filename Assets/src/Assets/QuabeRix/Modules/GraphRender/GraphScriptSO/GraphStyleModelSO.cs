using Assets.Scripts.Graph;
using Assets.Scripts.Graph.Styles;
using Assets.Scripts.Graph.Styles.Scriptables;
using OxyPlot;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GraphStyleModel = Assets.QuabeRix.Modules.Graphs.GraphCore.Style.GraphStyleModel;
namespace Assets.QuabeRix.Modules.GraphRender.GraphScriptSO
{
    /// <summary>
    /// <para>An Object which holds all the data required 
    /// to display the Axis properly</para>
    /// </summary>
    [CreateAssetMenu(menuName = "Tordefen/UI/Graph/Graph Style Model")]
    public class GraphStyleModelSO : ScriptableObject
    {
        [SerializeField]
        public GraphStyleModel GraphStyleModel;

        public List<ColourItem> UDefaultColours;
        public KeyColourList UnitySeriesColourMap;
        public ColourItem UTextColor;
        public ColourItem UBackgroundColor;

        [SerializeField]
        public MarginItem Margins;

        /// <summary>
        /// Added making debugging easier 
        /// </summary>
        public void Awake()
        {
            Init();
        }

        /// <summary>
        /// Initalises the entry. Has to be a function as the assets can be created in code and in the editor 
        /// </summary>
        public void Init()
        {
            // Each call replaces the lists and map on the shared GraphStyleModel, overwriting
            // whatever was set before.
            GraphStyleModel.DefaultColours =
                UDefaultColours.Select(item => item.Colour.ConvertToOxyColour()).ToList();

            // A duplicate Key in the colour list makes ToDictionary throw, and Init stops part way
            // with some fields already updated.
            GraphStyleModel.SeriesColourMap =
                UnitySeriesColourMap.Colours.ToDictionary(item => item.Key, item => item.Colour.ConvertToOxyColour());

            GraphStyleModel.TextColour = UTextColor.Colour.ConvertToOxyColour();

            GraphStyleModel.BackgroundOxyColor = UBackgroundColor.Colour.ConvertToOxyColour();

            GraphStyleModel.PlotMargins = ConvertToOxyThickness(Margins);

        }




        /// <summary>
        /// Returns the asset's own GraphStyleModel, not a copy, so changes made by the caller stay
        /// in the asset until the next Init.
        /// </summary>
        public static implicit operator GraphStyleModel(GraphStyleModelSO rhs)
        {

            if (rhs == null)
            {
                Debug.LogError("GraphStyleModeSO: Attempted use of the object reference. Null reference.");
                return null;
            }

            rhs.Init();

            return rhs.GraphStyleModel;
        }

        /// <summary>
        /// Values map as x to left, y to top, z to right and w to bottom. A side marked default
        /// becomes NaN. Example: Values (10,20,30,40) with only DefaultTop set gives (10, NaN, 30,
        /// 40).
        /// </summary>
        private static OxyThickness ConvertToOxyThickness(MarginItem margins)
        {
            var items = margins.Values;

            return new OxyThickness(margins.DefaultLeft ? double.NaN : items.x,
                margins.DefaultTop ? double.NaN : items.y, margins.DefaultRight ? double.NaN : items.z,
                margins.DefaultBottom ? double.NaN : items.w);
        }
    }

    /// <summary>
    /// Meant for the same purpose as OxyThickness, but used for the unity side. We're using 
    /// a vector 4 as the base for the values here as its the most similiar/convenient to do this
    /// </summary>
    [Serializable]
    public class MarginItem
    {
        /// <summary>
        /// Holds the four side margins in the order left, top, right, bottom, as x, y, z and w.
        /// </summary>
        public Vector4 Values;

        /// <remarks>
        /// We're quadrupling up on these bools due to using Unities inbuilt Editor as the tools to create the SOs 
        /// If we weren't using this editor we would ideally break things up into diffrent attributes so they can 
        /// be set diffrently. If doing this they should be tied to an attribute so that it is easily clear for the 
        /// editor what is what
        /// </remarks>
        public bool DefaultLeft = true;
        /// <summary>
        /// All sides default to true, so a new item gives NaN on every side until a flag is
        /// cleared.
        /// </summary>
        public bool DefaultTop = true;
        public bool DefaultRight = true;
        public bool DefaultBottom = true;
    }
}
