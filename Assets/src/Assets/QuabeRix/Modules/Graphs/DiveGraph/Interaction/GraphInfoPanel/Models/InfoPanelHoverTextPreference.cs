namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.Interaction.GraphInfoPanel.Models
{
    /// <summary>
    /// What the info panel shows; the order is the display menu's toggle order.
    /// </summary>
    public enum InfoPanelHoverTextPreference
    {
        AllInfo = 0,
        HoverOnly = 1,
        None = 2
    }
}
