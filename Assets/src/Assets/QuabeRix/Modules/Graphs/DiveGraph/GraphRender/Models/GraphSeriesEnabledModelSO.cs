/*
 * Stores the enabled graph series types as a flag mask that can be edited in the inspector, and
 * exposes them as BitFlags<GraphSeriesType>. The hidden BitFlags field is rebuilt from the mask by
 * Init. Init runs on Awake and again on every implicit conversion, so later mask edits are picked
 * up.
 */
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphRender.Models
{
    [CreateAssetMenu(menuName = "Tordefen/UI/Graph/EnabledSeriesAxes")]
    public class GraphSeriesEnabledModelSO : ScriptableObject
    {
        [EnumMask] public GraphSeriesType EnabledSeriesAxesSetting;

        [HideInInspector] public BitFlags<GraphSeriesType> EnabledSeriesAxes;


        public void Awake()
        {
            Init();
        }

        public void Init()
        {
            EnabledSeriesAxes = new BitFlags<GraphSeriesType>(EnabledSeriesAxesSetting);    
        }

        public static implicit operator BitFlags<GraphSeriesType>(GraphSeriesEnabledModelSO rhs)
        {
            // A null asset logs an error and converts to null instead of throwing.
            if (rhs == null)
            {
                Debug.LogError("GraphStyleModeSO: Attempted use of the object reference. Null reference.");
                return null;                
            } 
            
            rhs.Init();
            
            return rhs.EnabledSeriesAxes;
        }
    }
}
