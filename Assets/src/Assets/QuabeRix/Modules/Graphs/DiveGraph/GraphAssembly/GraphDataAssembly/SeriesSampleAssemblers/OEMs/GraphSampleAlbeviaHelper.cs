using Assets.QuabeRix.Modules.Graphs.GraphCore.DataModels;
using Assets.QuabeRix.Modules.OEMs.Albevia.AlbeviaAlgorithm;
using Assets.QuabeRix.Modules.OEMs.Albevia.AlbeviaAlgorithm.Models;
using Assets.Scripts.FileFormats.Import.DiveLogParser.Utility;
using Castle.Core.Internal;
using CoreParserUtilities;
using DiveLogModels;
using CalraTo;
using static CalraTo.SettingDefinitions;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.GraphDataAssembly.SeriesSampleAssemblers.OEMs
{
	internal static class GraphSampleAlbeviaHelper
    {
        /// <summary>
        /// Molar volume at 0 degrees C and 1 atmosphere.
        /// </summary>
        const double _litersPerAirMole = 22.4;          //! 1 mole of air occupies 22.4 l at 0 deg C and 1 atmosphere.
        const double _ambientWaterTemp = 300;           //! 300K is 27 deg C

        //Fixed weights
        const double _oneLiterSaltWaterG = 1025;        //! 1025 grams means 1 kg = 1 liter.

        //Configurable weights
        const double _initialBladderVolume = 10;        //! Initial inflation of the bladder. Assume 10 liters
        /// <summary>
        /// Passed through to the model as its assumed breathing rate.
        /// </summary>
        const double _sacRate = 0.8928571428571429;
        const double _waterDensity = 1.03;
        const double _wetsuitBuoyancy = 0.91;           //! Assume a wetsuit (weighted against the body) is around 0.910 kg.
        const double _netBuoyancy = 470;                //! -10 gm to give 470gm net positive buoyancy (to make sure diver positions upright)
        
        /// <summary>
        /// A zero or negative interval cannot drive the model's time steps.
        /// </summary>
        public static bool CanProcessAlbeviaDives(int intervalSeconds)
        {
            return intervalSeconds > 0;
        }

        /// <summary>
        /// Seeds the model with the fixed assumptions above; call this before the first
        /// ProcessAlbeviaModeDataForSample.
        /// </summary>
        public static void InitAlbeviaModelWithAssumptions(AlbeviaModeData albeviaModeData, int intervalSeconds)
        {
			AlbeviaMode.Init(albeviaModeData, intervalSeconds, _initialBladderVolume, _sacRate, _wetsuitBuoyancy, _netBuoyancy, _oneLiterSaltWaterG);
        }

        /// <summary>
        /// Feeds one sample to the model; the series argument is not written to, and the result is
        /// always true.
        /// </summary>
        public static bool ProcessAlbeviaModeDataForSample(
                                    LineGraphGenericSeriesData seriesData,
                                    DiveLogSample sample,
                                    AlbeviaModeData albeviaModeData,
                                    DiveLogHeader diveLogHeader
                                    )
        {
			float tank0Pressure = GetTank0PressureInBar(sample);
			// The last argument 0 picks the target depth unit passed to ConvertDepth.
			float sampleDepth = UnitConverter.ConvertDepth(sample.Depth, diveLogHeader.DepthUnitSystem, 0);
			// Truncates to whole Celsius before adding 273.15, so 18.7 C becomes 291.15 K.
			float sampleWaterTempK = (int)UnitConverter.ConvertTemperature(ParsingUtil.CorrectByteForNegativeTemperature(sample.WaterTemperature), Settings.ToTemperatureUnits((LengthUnits)diveLogHeader.DepthUnitSystem), TemperatureUnits.Celsius) + 273.15f;
			AlbeviaMode.ProcessSample(albeviaModeData, (int)sample.TimeSinceStartInSeconds, sampleDepth, tank0Pressure, sampleWaterTempK);

            return true;
        }

        public static float GetTank0PressureInBar(DiveLogSample sample)
        {
            // Any tank message means the pressure reading is not usable.
            var sensor0Messages = Assets.Scripts.FileFormats.Import.DiveLogParser.Utility.DiveLogParserLocalizedUtil.ParseTankMessage_verbose(sample.WAISensor0Battery, sample.WAISensor0Pressure);
            if (sensor0Messages.IsNullOrEmpty())
                return UnitConverter.ConvertTankUnits(sample.WAISensor0Pressure, TankUnits.BAR);

            // -1 marks an unusable reading and is passed on to the model as is.
            return -1f;
        }
    }
}
