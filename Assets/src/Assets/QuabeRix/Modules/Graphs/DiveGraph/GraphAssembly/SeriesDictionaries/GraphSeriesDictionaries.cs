/*
 * Holds the static lookup tables that give each GraphSeriesType what the dive graph needs for it:
 * an axis unit label, a series key, a colour key, a sample assembler that builds its data points
 * and an axis assembler that plots it with OxyPlot. Only the unit table depends on user settings.
 * SeriesAxisUnits builds it on first read and rebuilds it whenever the stored labels no longer
 * match the current length, temperature, tank, weight or volume units. The other tables are filled
 * once, when the class is first used. A lookup by indexer for a type a table lacks throws
 * KeyNotFoundException, while TryGetValue returns false instead.
 */
using Assets.Scripts.Utility;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.GraphDataAssembly.AnnotationSampleAssemblers;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.GraphDataAssembly.AnnotationSampleAssemblers.OEMs;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.GraphDataAssembly.SeriesSampleAssemblers;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.GraphDataAssembly.SeriesSampleAssemblers.OEMs;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.OxyplotFramework.AnnotationAxesAssemblers;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.OxyplotFramework.SeriesAxesAssemblers;
using Castle.Core.Internal;
using CalraTo;
using System.Collections.Generic;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.SeriesDictionaries
{
    /// <summary>
    /// Because the class is static, each table here is one shared instance for the whole app
    /// domain. The readonly fields guard only the references, so an entry added or replaced by any
    /// caller is seen by all.
    /// </summary>
    static class GraphSeriesDictionaries
    {
        #region Axis Units
        /// <summary>
        /// Cache behind SeriesAxisUnits. It stays null until the first read, and when settings
        /// change it is replaced with a new table rather than edited.
        /// </summary>
        private static Dictionary<GraphSeriesType, string> _seriesAxisUnits;
        /// <summary>
        /// Each read runs ShouldUpdateAxisUnits, which queries the current settings and builds five
        /// label strings, so the check costs a little on every access even when nothing has
        /// changed.
        /// </summary>
        public static Dictionary<GraphSeriesType, string> SeriesAxisUnits
        {
            get
            {
                // A rebuild assigns a new dictionary, so a caller that kept the earlier reference
                // still sees the old labels; read the property again after a unit setting changes.
                if (ShouldUpdateAxisUnits())
                {
                    _seriesAxisUnits = UpdateAxisUnitDictionary();
                }

                // Until the next rebuild, every reader gets this same instance.
                return _seriesAxisUnits;
            }
        }

        private static bool ShouldUpdateAxisUnits()
        {
            // IsNullOrEmpty, an extension from Castle.Core.Internal, catches the first read, when
            // the field is still null, so the indexers below never run against a missing table.
            if (_seriesAxisUnits.IsNullOrEmpty())
            {
                return true;
            }

            // The indexers below throw KeyNotFoundException unless UpdateAxisUnitDictionary adds
            // Depth, Temperature, Pressure, AlbeviaBuoyancy and AlbeviaRMV. Ascent shares the length
            // unit checked here, and Sac and CCR share the tank unit checked for Pressure, so they
            // need no checks of their own.
            if (_seriesAxisUnits[GraphSeriesType.Depth] != SettingDefinitions.FriendlyLengthUnit(Settings.LengthUnit))
            {
                return true;
            }

            if (_seriesAxisUnits[GraphSeriesType.Temperature] != SettingDefinitions.FriendlyTemperatureUnit(Settings.TemperatureUnit))
            {
                return true;
            }

            if (_seriesAxisUnits[GraphSeriesType.Pressure] != SettingDefinitions.FriendlyTankUnit(Settings.TankUnit))
            {
                return true;
            }

            // The expected label is built exactly as UpdateAxisUnitDictionary builds it, with the
            // same " F" suffix. If the two expressions drifted apart, this check would fail on
            // every read and the table would be rebuilt each time.
            if(_seriesAxisUnits[GraphSeriesType.AlbeviaBuoyancy] != UnitFormatter.GetWeightUnitString((int)Settings.WeightUnit) + " F")
            {
                return true;
            }

            // The ?? "" matches the entry's own fallback: when the formatter returns null the
            // table holds "", and comparing that with a bare null would report a change on every
            // read.
            if(_seriesAxisUnits[GraphSeriesType.AlbeviaRMV] != (UnitFormatter.GetVolumeFlowUnitString((int)Settings.VolumeUnit) ?? ""))
            {
                return true;
            }

            // All five labels still match the current settings, so the cached table is returned as
            // it is.
            return false;
        }

        /// <summary>
        /// Builds a fresh table from the current settings. AlbeviaPumpingStatus, Deco, Events,
        /// GasSwitches and Milestones have no unit label here. Ascent and Sac combine a unit with
        /// the localized minutes abbreviation, for example a length unit "m" giving "m/" followed
        /// by that abbreviation.
        /// </summary>
        private static Dictionary<GraphSeriesType, string> UpdateAxisUnitDictionary()
        {
            // The collection initializer calls Add for each pair, which throws ArgumentException
            // on a repeated key, so each series type may appear only once. The same holds for the
            // static tables below, where the throw surfaces as a TypeInitializationException on
            // first use of the class.
            return new Dictionary<GraphSeriesType, string>()
            {
                { GraphSeriesType.Ascent, SettingDefinitions.FriendlyLengthUnit(Settings.LengthUnit) + "/"+I2.Loc.ScriptLocalization.dive_computer.minutes_abbreviation},
                { GraphSeriesType.AlbeviaBuoyancy, UnitFormatter.GetWeightUnitString((int)Settings.WeightUnit) + " F"},
                { GraphSeriesType.AlbeviaPercentAir, "%" },
                { GraphSeriesType.AlbeviaRMV, UnitFormatter.GetVolumeFlowUnitString((int)Settings.VolumeUnit) ?? "" },
                { GraphSeriesType.Cns, "%" },
                { GraphSeriesType.CO2, "mbar" },
                { GraphSeriesType.Depth, SettingDefinitions.FriendlyLengthUnit(Settings.LengthUnit) },
                { GraphSeriesType.GasDensity, "g/l" },
                { GraphSeriesType.GF99, "%" },
                { GraphSeriesType.NDL, I2.Loc.ScriptLocalization.dive_computer.minutes_abbreviation},
                { GraphSeriesType.O2H2N2, "ATA"},
                { GraphSeriesType.O2Sensor, "mV"},
                { GraphSeriesType.Pressure, SettingDefinitions.FriendlyTankUnit(Settings.TankUnit)},
                { GraphSeriesType.Sac, SettingDefinitions.FriendlyTankUnit(Settings.TankUnit)+ "/" +I2.Loc.ScriptLocalization.dive_computer.minutes_abbreviation},
                { GraphSeriesType.Temperature, SettingDefinitions.FriendlyTemperatureUnit(Settings.TemperatureUnit)},
                { GraphSeriesType.CCR, SettingDefinitions.FriendlyTankUnit(Settings.TankUnit)},
            };
        }
        #endregion

        #region Graph Series Keys
        /// <summary>
        /// Series key for each type, covering the same 21 types as the colour table. The strings do
        /// not always match the enum names: GasSwitches gives "GasMixes", O2H2N2 gives "Gas" and
        /// CCR gives "XCCR", so look them up here rather than deriving them from the enum.
        /// </summary>
        public static readonly Dictionary<GraphSeriesType, string> GraphKeys = new Dictionary<GraphSeriesType, string>()
        {
            { GraphSeriesType.Ascent, "Ascent"},
            { GraphSeriesType.AlbeviaBuoyancy, "AlbeviaBuoyancy"},
            { GraphSeriesType.AlbeviaPercentAir, "AlbeviaPercentAir"},
            { GraphSeriesType.AlbeviaPumpingStatus, "AlbeviaPumpingStatus"},
            { GraphSeriesType.AlbeviaRMV, "AlbeviaRMV"},
            { GraphSeriesType.Cns, "CNS"},
            { GraphSeriesType.CO2, "CO2"},
            { GraphSeriesType.Deco, "Deco"},
            { GraphSeriesType.Depth, "Depth"},
            { GraphSeriesType.Events, "Events"},
            { GraphSeriesType.GasDensity, "GasDensity"},
            { GraphSeriesType.GasSwitches, "GasMixes"},
            { GraphSeriesType.GF99, "GF99"},
            { GraphSeriesType.NDL, "NDL"},
            { GraphSeriesType.O2H2N2, "Gas"},
            { GraphSeriesType.O2Sensor, "O2"},
            { GraphSeriesType.Pressure, "Pressure"},
            { GraphSeriesType.Sac, "SAC"},
            { GraphSeriesType.Temperature, "Temperature"},
            { GraphSeriesType.CCR, "XCCR"},
            { GraphSeriesType.Milestones, "Milestones"}
        };
        #endregion

        #region Graph Series Colour Keys
        /// <summary>
        /// AlbeviaPumpingStatus shares the "albeviaBuoyancy" colour key with AlbeviaBuoyancy.
        /// </summary>
        public static readonly Dictionary<GraphSeriesType, string> GraphColourKeys = new Dictionary<GraphSeriesType, string>()
        {
            {GraphSeriesType.Milestones, "annotation" },
            { GraphSeriesType.Ascent, "ascent_fill_neg"},
            { GraphSeriesType.AlbeviaBuoyancy, "albeviaBuoyancy"},
            { GraphSeriesType.AlbeviaPercentAir, "albeviaPercentAir"},
            { GraphSeriesType.AlbeviaPumpingStatus, "albeviaBuoyancy"},
            { GraphSeriesType.AlbeviaRMV, "albeviaRMV"},
            { GraphSeriesType.Cns, "cns"},
            { GraphSeriesType.CO2, "co2"},
            { GraphSeriesType.Deco, "deco_fill"},
            { GraphSeriesType.Depth, "depth"},
            { GraphSeriesType.Events, "events"},
            { GraphSeriesType.GasDensity, "gasdensity"},
            { GraphSeriesType.GasSwitches, "gas_switches" },
            { GraphSeriesType.GF99, "gf"},
            { GraphSeriesType.NDL, "ndl"},
            { GraphSeriesType.O2H2N2, "o2hen2"},
            { GraphSeriesType.O2Sensor, "O2Mv_high"},
            { GraphSeriesType.Pressure, "t0_pressure"},
            { GraphSeriesType.Sac, "sac"},
            { GraphSeriesType.Temperature, "temp"},
            {GraphSeriesType.CCR, "t0_xccr_pressure" }
        };
        #endregion

        /// <summary>
        /// One assembler instance per series type builds that type's data points; each is created
        /// when the class initializes and reused for every graph. Milestones is the only type in
        /// the key tables with no assembler here, so asking for it by indexer throws
        /// KeyNotFoundException.
        /// </summary>
        public static readonly Dictionary<GraphSeriesType, ICreateGraphDataPoints> GraphSeriesSampleAssemblers = new Dictionary<GraphSeriesType, ICreateGraphDataPoints>()
        {
             { GraphSeriesType.Ascent, new GraphSampleAscent() },
             { GraphSeriesType.AlbeviaBuoyancy, new GraphSampleAlbeviaBuoyancy() },
             { GraphSeriesType.AlbeviaPercentAir, new GraphSampleAlbeviaPercentAir() },
             { GraphSeriesType.AlbeviaRMV, new GraphSampleAlbeviaRMV() },
             { GraphSeriesType.AlbeviaPumpingStatus, new GraphAlbeviaPumpingStatus() },
             { GraphSeriesType.Cns, new GraphSampleCNS() },
             { GraphSeriesType.CO2, new GraphSampleCO2() },
             { GraphSeriesType.Deco, new GraphSampleDeco() },
             { GraphSeriesType.Depth, new GraphSampleDepth() },
             { GraphSeriesType.Events, new GraphSampleEvents() },
             { GraphSeriesType.GasDensity, new GraphSampleGasDensity() },
             { GraphSeriesType.GasSwitches, new GraphSampleGasSwitches() },
             { GraphSeriesType.GF99, new GraphSampleGF99() },
             { GraphSeriesType.NDL, new GraphSampleNDL() },
             { GraphSeriesType.O2H2N2, new GraphSampleO2HeN2() },
             { GraphSeriesType.O2Sensor, new GraphSampleO2mv() },
             { GraphSeriesType.Pressure, new GraphSamplePressure() },
             { GraphSeriesType.Sac, new GraphSampleSac() },
             { GraphSeriesType.Temperature, new GraphSampleTemp() },
             { GraphSeriesType.CCR, new GraphSampleCCR() }
        };


        /// <summary>
        /// AlbeviaBuoyancy, AlbeviaPercentAir and AlbeviaRMV use the valid-points axis. CCR reuses the
        /// pressure axis assembler. Every entry is a separate instance, created once and shared.
        /// Milestones has no entry.
        /// </summary>
        public static readonly Dictionary<GraphSeriesType, IPlotWithOxyPlot> GraphSeriesAxesAssmeblers = new Dictionary<GraphSeriesType, IPlotWithOxyPlot>()
        {
            { GraphSeriesType.Ascent, new OxyplotSeriesAxisAscent() },
            { GraphSeriesType.AlbeviaBuoyancy, new GraphAssembly.OxyplotFramework.SeriesAxesAssemblers.OxyplotValidPointsAxis() },
            { GraphSeriesType.AlbeviaPercentAir, new GraphAssembly.OxyplotFramework.SeriesAxesAssemblers.OxyplotValidPointsAxis() },
            { GraphSeriesType.AlbeviaRMV, new GraphAssembly.OxyplotFramework.SeriesAxesAssemblers.OxyplotValidPointsAxis() },
            { GraphSeriesType.AlbeviaPumpingStatus, new OxyplotSeriesAxisAlbeviaPumpEvents() },
            { GraphSeriesType.Cns, new OxyplotGenericSeriesAxis() },
            { GraphSeriesType.CO2, new OxyplotGenericSeriesAxis() },
            { GraphSeriesType.Deco, new OxyplotSeriesAxisDeco() },
            { GraphSeriesType.Depth,new OxyplotGenericSeriesAxis() },
            { GraphSeriesType.Events, new OxyplotSeriesAxisEvents() },
            { GraphSeriesType.GasDensity, new OxyplotGenericSeriesAxis() },
            { GraphSeriesType.GasSwitches, new OxyplotSeriesAxisGasSwitches() },
            { GraphSeriesType.GF99, new OxyplotSeriesAxisGF99() },
            { GraphSeriesType.NDL, new OxyplotGenericSeriesAxis() },
            { GraphSeriesType.O2H2N2, new OxyplotMultiSeriesAxis() },
            { GraphSeriesType.O2Sensor, new OxyplotMultiSeriesAxis() },
            { GraphSeriesType.Pressure, new OxyplotSeriesAxisPressure() },
            { GraphSeriesType.Sac, new OxyplotSeriesAxisSac() },
            { GraphSeriesType.Temperature, new OxyplotGenericSeriesAxis() },
            { GraphSeriesType.CCR, new OxyplotSeriesAxisPressure() }
        };
    }
}
