/*
 * A Unity asset that holds graph style choices in Unity-friendly fields and converts them into the
 * GraphStyleModel it carries. Init converts each colour, the font size, the time axis step count
 * and the margins into that model. Init runs on Awake and again on every implicit conversion to
 * GraphStyleModel, so callers get values rebuilt from the asset's current fields. A null asset
 * logs an error and converts to null.
 */
using Assets.Scripts.Graph.Styles.Scriptables;
using Assets.Scripts.Graph.Styles;
using OxyPlot;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Graphs.GraphCore.Style
{
    [CreateAssetMenu(menuName = "Contoso/UI/Graph/Graph Style Model")]
    public class GraphStyleModelSO : ScriptableObject
    {
        [SerializeField]
        public GraphStyleModel GraphStyleModel;

        public List<ColourItem> UDefaultColours;
        public KeyColourList UnitySeriesColourMap;
        public ColourItem UTextColor;
        public ColourItem UBackgroundColor;
        public double DefaultFontSize;
        public int DefaultTimeAxisSteps;
        [Tooltip("Left, Top, Right, Bottom")]
        [SerializeField] private Vector4 PlotMargins;

        public void Awake()
        {
            Init();
        }

        public void Init()
        {
            GraphStyleModel.DefaultColours = UDefaultColours.Select(item => StyleUtils.ConvertToOxyColour(item.Colour)).ToList();
            // ToDictionary throws on duplicate keys, so each key may appear only once in the
            // colour list.
            GraphStyleModel.SeriesColourMap = UnitySeriesColourMap.Colours.ToDictionary(item => item.Key, item => StyleUtils.ConvertToOxyColour(item.Colour));
            GraphStyleModel.TextColour = StyleUtils.ConvertToOxyColour(UTextColor.Colour);
            GraphStyleModel.BackgroundColor = UBackgroundColor.Colour;
            GraphStyleModel.BackgroundOxyColor = StyleUtils.ConvertToOxyColour(UBackgroundColor.Colour);
            GraphStyleModel.DefaultFontSize = DefaultFontSize;
            GraphStyleModel.TimeIntervalLength = DefaultTimeAxisSteps;
            GraphStyleModel.PlotMargins = ConvertToOxyThickness(PlotMargins);
        }

        public static implicit operator GraphStyleModel(GraphStyleModelSO rhs)
        {
            if (rhs == null)
            {
                Debug.LogError("GraphStyleModeSO: Attempted use of the object reference. Null reference.");
                return null;
            }

            // Running Init again picks up field edits made after Awake. The returned model is the
            // asset's own instance, so changes to it are shared and get overwritten by the next
            // conversion.
            rhs.Init();
            return rhs.GraphStyleModel;
        }

        private static OxyThickness ConvertToOxyThickness(Vector4 margins)
        {
            // Vector4 x, y, z and w map to left, top, right and bottom.
            return new OxyThickness(margins.x, margins.y, margins.z, margins.w);
        }
    }
}
