namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.Interaction.GraphInfoPanel.Models
{
    /// <summary>
    /// Where the info panels stand: None follows the pointer; the order is the display menu's
    /// toggle order (free, left, right).
    /// </summary>
    public enum GraphPanelPositionPreference
    {
        None = 0,
        Left = 1,
        Right = 2
    }
}
