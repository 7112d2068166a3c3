namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.Interaction.GraphUserInput
{
    /// <summary>
    /// Graph actions that keys and on-screen buttons send.
    /// </summary>
    public enum GraphUserInputActions
    {
        Reset,
        ZoomIn,
        ZoomOut,
        MoveUp,
        MoveRight,
        MoveDown,
        MoveLeft
    }
}
