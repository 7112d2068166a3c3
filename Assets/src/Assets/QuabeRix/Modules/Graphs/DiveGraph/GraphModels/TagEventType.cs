namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels
{
    /// <summary>Tag types of the markers added when dives are merged, numbered clear of the other tag types.</summary>
    public enum TagEventType : uint
    {
        DiveCommenced = 300
    }
}
