namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels
{
    /// <summary>
    /// Which line of a series type that draws several lines: a gas of ppO2/He/N2, an O2 sensor or a
    /// tank.
    /// </summary>
    public enum GraphSeriesSubtype
    {
        None,
        O2,
        He,
        N2,
        O2_Sensor1,
        O2_Sensor2,
        O2_Sensor3,
        Tank_1,
        Tank_2,
        Tank_3,
        Tank_4
    }
}
