/*
 * Holds the maximum pressure and previous gas time, and gives each of four tanks its own
 * GraphValidPointsData, created up front so that none is null.
 */
namespace Assets.QuabeRix.Modules.Graph.Models.SeriesModels
{
    public class GraphPressureData
    {
        public float MaxPressure;
        public float PreviousGasTime;

        public GraphValidPointsData Tank0Info = new GraphValidPointsData();
        public GraphValidPointsData Tank1Info = new GraphValidPointsData();
        public GraphValidPointsData Tank2Info = new GraphValidPointsData();
        public GraphValidPointsData Tank3Info = new GraphValidPointsData();

    }
}
