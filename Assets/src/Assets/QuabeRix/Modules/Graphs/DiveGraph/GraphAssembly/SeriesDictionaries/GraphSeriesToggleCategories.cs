using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.SeriesDictionaries
{
    /// <summary>
    /// A Standard dive series type is one which everyone will have
    /// Deco    A dive which gets into deco, can be offered the deco series which isn't normally added
    /// Gas     A specific Gas is added to the series
    /// Pressure    A dive with a pressure curve added
    /// Rebreather A dive with a Constant Partial Pressure curve, or CO2 Concentrations
    /// </summary>
    internal static class GraphSeriesToggleCategories
    {
        /// <summary>
        /// Always-offered series. Each array below is one toggle group, and a series type listed in
        /// none of them belongs to no group.
        /// </summary>
        public static GraphSeriesType[] StandardSeriesTypes =
            {
                GraphSeriesType.Depth,
                GraphSeriesType.Ascent,
                GraphSeriesType.Temperature,
                GraphSeriesType.Events
            };

        /// <summary>
        /// Deco group, offered to dives that reach decompression as described above.
        /// </summary>
        public static GraphSeriesType[] DecoSeriesTypes =
            {
                GraphSeriesType.NDL,
                GraphSeriesType.Deco,
                GraphSeriesType.GF99
            };

        /// <summary>
        /// Gas group: gas mix partial pressures, density, CNS and switch markers.
        /// </summary>
        public static GraphSeriesType[] GasSeriesTypes =
            {
                GraphSeriesType.O2H2N2,
                GraphSeriesType.GasDensity,
                GraphSeriesType.Cns,
                GraphSeriesType.GasSwitches
            };

        /// <summary>
        /// CCR sits here with plain pressure because its label is the pressure label with a prefix.
        /// </summary>
        public static GraphSeriesType[] PressureSeriesTypes =
            {
                GraphSeriesType.Pressure,
                GraphSeriesType.Sac,
                GraphSeriesType.CCR
            };
        /// <summary>
        /// Rebreather group: O2 sensor millivolts and CO2.
        /// </summary>
        public static GraphSeriesType[] RebreatherSeriesTypes =
            {
                GraphSeriesType.O2Sensor,
                GraphSeriesType.CO2
            };

        /// <summary>
        /// Albevia group. AlbeviaPumpingStatus has a label but no toggle group here.
        /// </summary>
        public static GraphSeriesType[] AlbeviaSeriesTypes =
            {
                GraphSeriesType.AlbeviaBuoyancy,
                GraphSeriesType.AlbeviaPercentAir,
                GraphSeriesType.AlbeviaRMV
            };
    }
}
