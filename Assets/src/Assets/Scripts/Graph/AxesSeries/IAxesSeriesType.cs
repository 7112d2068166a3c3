using DiveLogSeriesAxesEnum = Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.GraphSeriesType;

namespace Assets.Scripts.Graph.AxesSeries
{
    /// <summary>
    /// A part of the dive plot tied to one series type: whether it shows and whether it is always
    /// built.
    /// </summary>
    public interface IAxesSeriesType
    {
        DiveLogSeriesAxesEnum SeriesAxesType { get; }
        bool IsVisible { get; }
        bool IsRequired { get; }
    }
}
