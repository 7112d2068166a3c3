namespace Assets.QuabeRix.Modules.Graph.DiveGraph.GraphModels
{
    /// <summary>
    /// What a drag on the graph does; the order is the analysis menu's toggle order.
    /// </summary>
    public enum GraphInteractionType
    {
        Hover = 0,
        Selection = 1
    }
}
