namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels
{
    /// <summary>Tag types the graph makes itself, numbered clear of the device and OEM tag types.</summary>
    public enum DiveGraphTagTypes : uint
    {
        CustomTag = 200
    }
}
