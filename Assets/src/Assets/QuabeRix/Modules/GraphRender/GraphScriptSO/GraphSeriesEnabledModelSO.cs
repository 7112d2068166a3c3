using Assets.QuabeRix.Modules.Graph.Models;
using GraphSeriesType = Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.GraphSeriesType;
using UnityEngine;
namespace Assets.QuabeRix.Modules.GraphRender.GraphScriptSO
{
    /// <summary>
    /// Provides an editable flag enum for creation and use of graph views in unity. 
    /// 
    /// This will generate an editable asset in the Unity editor which can then be 
    /// used to define the set of available Graph Series for an instance 
    /// </summary>
    [CreateAssetMenu(menuName = "Tordefen/UI/Graph/EnabledSeriesAxes")]
    public class GraphSeriesEnabledModelSO : ScriptableObject
    {
        /// <summary>
        /// Edited in the inspector as a flag set; EnabledSeriesAxes is rebuilt from it.
        /// </summary>
        [EnumMask]
        public GraphSeriesType EnabledSeriesAxesSetting;

        /// <summary>
        /// Hidden because it is derived and is rebuilt from EnabledSeriesAxesSetting by Init.
        /// </summary>
        [HideInInspector]
        public BitFlags<GraphSeriesType> EnabledSeriesAxes;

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
            EnabledSeriesAxes = new BitFlags<GraphSeriesType>(EnabledSeriesAxesSetting);
        }

        /// <summary>
        /// A null asset is logged and gives null instead of throwing, so callers have to handle a
        /// null result.
        /// </summary>
        public static implicit operator BitFlags<GraphSeriesType>(GraphSeriesEnabledModelSO rhs)
        {
            if (rhs == null)
            {
                Debug.LogError("GraphStyleModeSO: Attempted use of the object reference. Null reference.");
                return null;
            }

            // Rebuilt on every conversion so changes made in the editor after Awake are picked up.
            rhs.Init();

            return rhs.EnabledSeriesAxes;
        }
    }
}
