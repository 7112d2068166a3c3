/*
 * Works out which graph series a dive may show, as a map from series type to an on or off flag
 * that GraphDataManager.GetGraphData reads. GetGraphValidityMap gathers the product, OEM, display
 * mode and deco model from the log, works out an air integration flag and a SAC flag, and hands
 * them to GetValidityMap. GetValidityMap picks one of two tables by product number, and each table
 * then switches on display mode. Only the mode 7 branch of either table returns shared state, the
 * static FreeModeValidityMap. Every other branch builds a new dictionary on each call. No map here
 * has an entry for GasMixes or Events, so GraphDataManager falls back to turning them on, while an
 * explicit false entry stops a series even when it has an assembler.
 */
using System.Collections.Generic;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels;
using Assets.Scripts.DiveLog.DataModel;

namespace Assets.QuabeRix.Modules.Graph.Models
{
    /// <summary>
    /// Decides which series a dive may show, based on product, display mode, OEM, air integration,
    /// SAC tracking and deco model.
    /// </summary>
    public class ValidSeriesMapRetriever
    {
        /// <summary>
        /// Shared free mode map, returned by reference from both branches. A caller that mutates
        /// the returned map changes it for every later free mode dive. It has no CO2 entry, so CO2
        /// falls to the absent-key path in GraphDataManager.
        /// </summary>
        private static readonly Dictionary<GraphSeriesType, bool> FreeModeValidityMap =
            new Dictionary<GraphSeriesType, bool>
            {
                {GraphSeriesType.Depth, true},
                {GraphSeriesType.Deco, false},
                {GraphSeriesType.Temperature, true},
                {GraphSeriesType.O2H2N2, false},
                {GraphSeriesType.Pressure, false},
                {GraphSeriesType.XCCR, false},
                {GraphSeriesType.Sac, false},
                {GraphSeriesType.Battery, true},
                {GraphSeriesType.O2Sensor, false},
                {GraphSeriesType.Cns, false},
                {GraphSeriesType.GF99, false},
                {GraphSeriesType.Ascent, true},
                {GraphSeriesType.GasDensity, false}
            };

        /// <summary>
        /// Gathers dive attributes and selects the matching validity map. A missing FinalLog
        /// becomes product -1.
        /// </summary>
        public static Dictionary<GraphSeriesType, bool> GetGraphValidityMap(DiveLog diveLog)
        {
            // -1 marks "unknown product", and GetValidityMap sends it to the post-Predator rules
            // rather than the older-model rules.
            var product = diveLog.FinalLog?.Product ?? -1;
            // Air integration decides the Pressure series in every newer-model map except free
            // mode, and it is also required for SAC on the next line.
            var aiEnabled = Assets.Scripts.DiveLogs.Utils.DiveLogUtils.DiveLogAIUtil.IsAIEnabled(diveLog);
            // SAC needs both the DiveLogGtrUtil.GtrEnabled check and air integration. For example,
            // GtrEnabled true with AI off gives sacEnabled false, so Sac is off in every map even
            // though the GtrEnabled check passed.
            var sacEnabled = Assets.Scripts.DiveLogs.Utils.DiveLogUtils.DiveLogGtrUtil.GtrEnabled(diveLog) && aiEnabled;
            // Display mode is the switch key in both tables. Values outside 0 to 7 reach the
            // default branch of whichever table is chosen.
            var diveLogMode = diveLog.DiveLogHeader.DisplayMode;

            // OEM, deco model and the AI and SAC flags are read only on the newer-product path.
            // The older path looks at the display mode alone.
            return GetValidityMap(product, diveLog.DiveLogHeader.Oem, aiEnabled, diveLogMode,
                diveLog.DiveLogHeader.DecoModel, sacEnabled);
        }

        /// <summary>
        /// Routes on product number alone. For example, product 2 goes to the older table, while
        /// product 3 and the unknown -1 both go to the newer one.
        /// </summary>
        private static Dictionary<GraphSeriesType, bool> GetValidityMap(int product, int oem, bool aiEnabled, int diveLogMode, int decoModel, bool sacEnabled)
        {
            // Products 0 through 2, and negative values other than -1, use the older-model maps.
            // The explicit -1 check keeps an unknown product out of this branch.
            if (product <= 2 && product != -1)
            {
                // Here oem, aiEnabled, decoModel and sacEnabled are all dropped, which is why the
                // older maps hold fixed values for Pressure, Sac, GF99 and XCCR.
                return GetToggleValidityMapPredatorAndBelow(diveLogMode);
            }

            return GetValidityMapPostPredator(oem, aiEnabled, diveLogMode, decoModel, sacEnabled);
        }

        /// <summary>
        /// Builds the validity map for newer models, switching on display mode. Every branch except
        /// free mode returns a fresh dictionary.
        /// </summary>
        public static Dictionary<GraphSeriesType, bool> GetValidityMapPostPredator(int oem, bool aiEnabled, int diveLogMode, int decoModel, bool sacEnabled)
        {
            // Unrecognised modes fall to the default map, which matches mode 4.
            switch (diveLogMode)
            {
                // Mode 7 ignores AI, SAC, OEM and deco model entirely. For instance, an
                // air-integrated dive in free mode still gets Pressure false and Sac false.
                case 7:
                    return FreeModeValidityMap;
                // Only in modes 0 and 5 do XCCR and CO2 depend on OEM, and both are on only when
                // oem is 13.
                case 0:
                case 5:
                    // GF99 follows decoModel, so decoModel 3 turns it off and any other value
                    // turns it on. With oem 13 and decoModel 3, for example, this map has XCCR and
                    // CO2 true but GF99 false, while CNS stays true.
                    return new Dictionary<GraphSeriesType, bool>
                    {
                        {GraphSeriesType.Depth, true},
                        {GraphSeriesType.Deco, true},
                        {GraphSeriesType.Temperature, true},
                        {GraphSeriesType.O2H2N2, true},
                        {GraphSeriesType.Pressure, aiEnabled},
                        {GraphSeriesType.XCCR, oem == 13},
                        {GraphSeriesType.Sac, sacEnabled},
                        {GraphSeriesType.Battery, true},
                        {GraphSeriesType.O2Sensor, true},
                        {GraphSeriesType.Cns, true},
                        {GraphSeriesType.GF99, decoModel != 3},
                        {GraphSeriesType.Ascent, true},
                        {GraphSeriesType.GasDensity, true},
                        {GraphSeriesType.CO2, oem == 13 },
                    };
                // Modes 1 and 6 match modes 0 and 5, except that the O2 sensor, XCCR and CO2 are
                // always off.
                case 1:
                case 6:
                    // CO2 and XCCR have explicit false entries here. GraphDataManager treats an
                    // explicit false as final, so these series are not built even though both have
                    // assemblers.
                    return new Dictionary<GraphSeriesType, bool>
                    {
                        {GraphSeriesType.Depth, true},
                        {GraphSeriesType.Deco, true},
                        {GraphSeriesType.Temperature, true},
                        {GraphSeriesType.O2H2N2, true},
                        {GraphSeriesType.Pressure, aiEnabled},
                        {GraphSeriesType.XCCR, false},
                        {GraphSeriesType.Sac, sacEnabled},
                        {GraphSeriesType.Battery, true},
                        {GraphSeriesType.O2Sensor, false},
                        {GraphSeriesType.Cns, true},
                        {GraphSeriesType.GF99, decoModel != 3},
                        {GraphSeriesType.Ascent, true},
                        {GraphSeriesType.GasDensity, true},
                        {GraphSeriesType.CO2, false}
                    };
                // Mode 2 leaves only depth, temperature, battery, ascent, pressure and SAC
                // possible.
                case 2:
                    // decoModel has no effect in this mode because GF99 is fixed false. An
                    // air-integrated dive that fails the GtrEnabled check gets true for five
                    // series: depth, temperature, battery, ascent and pressure.
                    return new Dictionary<GraphSeriesType, bool>
                    {
                        {GraphSeriesType.Depth, true},
                        {GraphSeriesType.Deco, false},
                        {GraphSeriesType.Temperature, true},
                        {GraphSeriesType.O2H2N2, false},
                        {GraphSeriesType.Pressure, aiEnabled},
                        {GraphSeriesType.XCCR, false},
                        {GraphSeriesType.Sac, sacEnabled},
                        {GraphSeriesType.Battery, true},
                        {GraphSeriesType.O2Sensor, false},
                        {GraphSeriesType.Cns, false},
                        {GraphSeriesType.GF99, false},
                        {GraphSeriesType.Ascent, true},
                        {GraphSeriesType.GasDensity, false},
                        {GraphSeriesType.CO2, false },
                    };
                // Mode 3 matches mode 4, except that gas density is off.
                case 3:
                    // Like mode 4, this mode also drops XCCR and CO2 compared with modes 0 and 5
                    // at oem 13. The O2 sensor stays on here, unlike in modes 1 and 6.
                    return new Dictionary<GraphSeriesType, bool>
                    {
                        {GraphSeriesType.Depth, true},
                        {GraphSeriesType.Deco, true},
                        {GraphSeriesType.Temperature, true},
                        {GraphSeriesType.O2H2N2, true},
                        {GraphSeriesType.Pressure, aiEnabled},
                        {GraphSeriesType.XCCR, false},
                        {GraphSeriesType.Sac, sacEnabled},
                        {GraphSeriesType.Battery, true},
                        {GraphSeriesType.O2Sensor, true},
                        {GraphSeriesType.Cns, true},
                        {GraphSeriesType.GF99, decoModel != 3},
                        {GraphSeriesType.Ascent, true},
                        {GraphSeriesType.GasDensity, false},
                        {GraphSeriesType.CO2, false}
                    };
                case 4:
                    // Mode 4 turns on every series this table can turn on except XCCR and CO2,
                    // which only modes 0 and 5 can enable.
                    return new Dictionary<GraphSeriesType, bool>
                    {
                        {GraphSeriesType.Depth, true},
                        {GraphSeriesType.Deco, true},
                        {GraphSeriesType.Temperature, true},
                        {GraphSeriesType.O2H2N2, true},
                        {GraphSeriesType.Pressure, aiEnabled},
                        {GraphSeriesType.XCCR, false},
                        {GraphSeriesType.Sac, sacEnabled},
                        {GraphSeriesType.Battery, true},
                        {GraphSeriesType.O2Sensor, true},
                        {GraphSeriesType.Cns, true},
                        {GraphSeriesType.GF99, decoModel != 3},
                        {GraphSeriesType.Ascent, true},
                        {GraphSeriesType.GasDensity, true},
                        {GraphSeriesType.CO2, false}
                    };
                default:
                    // Reached for any mode outside 0 to 7, negative values included. Its entries
                    // match case 4, so a change to one needs the same change in the other if
                    // unknown modes are to keep behaving like mode 4.
                    return new Dictionary<GraphSeriesType, bool>
                    {
                        {GraphSeriesType.Depth, true},
                        {GraphSeriesType.Deco, true},
                        {GraphSeriesType.Temperature, true},
                        {GraphSeriesType.O2H2N2, true},
                        {GraphSeriesType.Pressure, aiEnabled},
                        {GraphSeriesType.XCCR, false},
                        {GraphSeriesType.Sac, sacEnabled},
                        {GraphSeriesType.Battery, true},
                        {GraphSeriesType.O2Sensor, true},
                        {GraphSeriesType.Cns, true},
                        {GraphSeriesType.GF99, decoModel != 3},
                        {GraphSeriesType.Ascent, true},
                        {GraphSeriesType.GasDensity, true},
                        {GraphSeriesType.CO2, false},
                    };
            }
        }

        /// <summary>
        /// Validity maps for products up to 2. Pressure, SAC, CNS, GF99, XCCR and CO2 are off in
        /// every mode, whatever the air integration or SAC setting.
        /// </summary>
        public static Dictionary<GraphSeriesType, bool> GetToggleValidityMapPredatorAndBelow(int mode)
        {
            // Only the mode is read, so two older-product dives with the same mode always get maps
            // with equal contents, whatever their OEM, deco or air integration settings.
            switch (mode)
            {
                // This is the same shared instance the newer table returns for mode 7, so the
                // product number makes no difference in free mode.
                case 7:
                    return FreeModeValidityMap;
                case 0:
                case 5:
                    // These entries equal those of modes 3, 4 and the default, so in the older
                    // table all of those produce the same contents. Only modes 1, 2, 6 and 7
                    // differ.
                    return new Dictionary<GraphSeriesType, bool>
                    {
                        {GraphSeriesType.Depth, true},
                        {GraphSeriesType.Deco, true},
                        {GraphSeriesType.Temperature, true},
                        {GraphSeriesType.O2H2N2, true},
                        {GraphSeriesType.Pressure, false},
                        {GraphSeriesType.XCCR, false},
                        {GraphSeriesType.Sac, false},
                        {GraphSeriesType.Battery, true},
                        {GraphSeriesType.O2Sensor, true},
                        {GraphSeriesType.Cns, false},
                        {GraphSeriesType.GF99, false},
                        {GraphSeriesType.Ascent, true},
                        {GraphSeriesType.GasDensity, true},
                        {GraphSeriesType.CO2, false },
                    };
                case 1:
                case 6:
                    // Differs from modes 0 and 5 only in having O2Sensor set to false.
                    return new Dictionary<GraphSeriesType, bool>
                    {
                        {GraphSeriesType.Depth, true},
                        {GraphSeriesType.Deco, true},
                        {GraphSeriesType.Temperature, true},
                        {GraphSeriesType.O2H2N2, true},
                        {GraphSeriesType.Pressure, false},
                        {GraphSeriesType.XCCR, false},
                        {GraphSeriesType.Sac, false},
                        {GraphSeriesType.Battery, true},
                        {GraphSeriesType.O2Sensor, false},
                        {GraphSeriesType.Cns, false},
                        {GraphSeriesType.GF99, false},
                        {GraphSeriesType.Ascent, true},
                        {GraphSeriesType.GasDensity, true},
                        {GraphSeriesType.CO2, false }
                    };
                // Unlike the post-Predator mode 2, gas density stays on here.
                case 2:
                    // Deco, O2H2N2 and O2Sensor are also off here, which leaves depth,
                    // temperature, battery, ascent and gas density as the only true entries.
                    return new Dictionary<GraphSeriesType, bool>
                    {
                        {GraphSeriesType.Depth, true},
                        {GraphSeriesType.Deco, false},
                        {GraphSeriesType.Temperature, true},
                        {GraphSeriesType.O2H2N2, false},
                        {GraphSeriesType.Pressure, false},
                        {GraphSeriesType.XCCR, false},
                        {GraphSeriesType.Sac, false},
                        {GraphSeriesType.Battery, true},
                        {GraphSeriesType.O2Sensor, false},
                        {GraphSeriesType.Cns, false},
                        {GraphSeriesType.GF99, false},
                        {GraphSeriesType.Ascent, true},
                        {GraphSeriesType.GasDensity, true},
                        {GraphSeriesType.CO2, false }
                    };
                case 3:
                    // The contents match modes 0, 4 and 5. In the newer table, by contrast, mode 3
                    // turns gas density off.
                    return new Dictionary<GraphSeriesType, bool>
                    {
                        {GraphSeriesType.Depth, true},
                        {GraphSeriesType.Deco, true},
                        {GraphSeriesType.Temperature, true},
                        {GraphSeriesType.O2H2N2, true},
                        {GraphSeriesType.Pressure, false},
                        {GraphSeriesType.XCCR, false},
                        {GraphSeriesType.Sac, false},
                        {GraphSeriesType.Battery, true},
                        {GraphSeriesType.O2Sensor, true},
                        {GraphSeriesType.Cns, false},
                        {GraphSeriesType.GF99, false},
                        {GraphSeriesType.Ascent, true},
                        {GraphSeriesType.GasDensity, true},
                        {GraphSeriesType.CO2, false }
                    };
                case 4:
                    // Every mode in this table sets CO2 to an explicit false, and the free mode
                    // map has no CO2 entry at all, so GraphDataManager never builds CO2 for
                    // products 0 to 2.
                    return new Dictionary<GraphSeriesType, bool>
                    {
                        {GraphSeriesType.Depth, true},
                        {GraphSeriesType.Deco, true},
                        {GraphSeriesType.Temperature, true},
                        {GraphSeriesType.O2H2N2, true},
                        {GraphSeriesType.Pressure, false},
                        {GraphSeriesType.XCCR, false},
                        {GraphSeriesType.Sac, false},
                        {GraphSeriesType.Battery, true},
                        {GraphSeriesType.O2Sensor, true},
                        {GraphSeriesType.Cns, false},
                        {GraphSeriesType.GF99, false},
                        {GraphSeriesType.Ascent, true},
                        {GraphSeriesType.GasDensity, true},
                        {GraphSeriesType.CO2, false }
                    };
                default:
                    // Unknown modes, such as 8 or -1, get the same contents as modes 0, 3, 4 and
                    // 5.
                    return new Dictionary<GraphSeriesType, bool>
                    {
                        {GraphSeriesType.Depth, true},
                        {GraphSeriesType.Deco, true},
                        {GraphSeriesType.Temperature, true},
                        {GraphSeriesType.O2H2N2, true},
                        {GraphSeriesType.Pressure, false},
                        {GraphSeriesType.XCCR, false},
                        {GraphSeriesType.Sac, false},
                        {GraphSeriesType.Battery, true},
                        {GraphSeriesType.O2Sensor, true},
                        {GraphSeriesType.Cns, false},
                        {GraphSeriesType.GF99, false},
                        {GraphSeriesType.Ascent, true},
                        {GraphSeriesType.GasDensity, true},
                        {GraphSeriesType.CO2, false }
                    };
            }
        }
    }
}
