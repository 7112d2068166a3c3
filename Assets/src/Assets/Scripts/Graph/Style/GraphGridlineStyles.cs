using System.Collections.Generic;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphRender.Models;
using Assets.Scripts.DataObjectStore;

namespace Assets.Scripts.Graph.Style
{
    /// <summary>
    /// The grid line styles asset that GraphGridLineStyleData imports: one style per grid display type
    /// (Settings.GraphGridStyleState), stored under that index.
    /// </summary>
    public class GraphGridlineStyles : ScriptableBase
    {
        public List<GraphGridlineStyleSO> Styles = new List<GraphGridlineStyleSO>();

        public override void DataStorePopulate(Dictionary<object, object> storage)
        {
            for (int i = 0; i < Styles.Count; i++)
            {
                storage[i] = (DiveLogGridLineModel)Styles[i];
            }
        }
    }
}
