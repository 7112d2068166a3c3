namespace Assets.Scripts.Graph.AxesSeries
{
    /// <summary>
    /// Builds one part of the dive plot: Init, AssembleSeries, AddSample for each sample record,
    /// then CompleteAxes.
    /// </summary>
    public interface IDiveLogPlotSeriesBuilder : IAxesSeriesType
    {
        void Init(DiveLogContextModel context);
        void AssembleSeries(DiveLogContextModel context);
        void AddSample(DiveLogContextModel context, DiveLogRecord record, float interval);
        void CompleteAxes(DiveLogContextModel context);
        new bool IsVisible { get; set; }
    }
}
