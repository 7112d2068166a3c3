namespace Assets.Scripts.Graph
{
    /// <summary>Grid styles by their Settings.GraphGridStyleState index (0 hidden, 1 visible lines).</summary>
    public static class DiveLogGridStyle
    {
        public const int LINES = 1;
    }
}
