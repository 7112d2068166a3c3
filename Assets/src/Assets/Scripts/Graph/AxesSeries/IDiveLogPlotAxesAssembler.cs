namespace Assets.Scripts.Graph.AxesSeries
{
    /// <summary>
    /// Adds its axis to the context's plot once the samples are in.
    /// </summary>
    public interface IDiveLogPlotAxesAssembler : IAxesSeriesType
    {
        void AssembleAxis(DiveLogContextModel context, float maxIntervalInSeconds);
    }
}
