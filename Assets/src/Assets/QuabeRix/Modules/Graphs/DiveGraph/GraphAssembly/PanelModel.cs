namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly
{
    /// <summary>
    /// The dive computer's panel; PanelMode is the dive mode a log records as DisplayMode.
    /// </summary>
    public class PanelModel
    {
        public enum PanelMode
        {
            Normal = 0,
            Bailout = 1,
            Lightmode = 2,
            ExplorationCCR = 3,
            Endmode = 4,
            Apnea = 5,
            Bailmask = 6,
            Freemode = 7
        }
    }
}
