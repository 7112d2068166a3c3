namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels
{
    /// <summary>
    /// How several dives share the graph; the value is the index of the display menu's toggle.
    /// </summary>
    public enum GraphDisplayType
    {
        Standard = 0,
        Sequential = 1,
        Range = 2,
        SingleLineGraph = 3
    }
}
