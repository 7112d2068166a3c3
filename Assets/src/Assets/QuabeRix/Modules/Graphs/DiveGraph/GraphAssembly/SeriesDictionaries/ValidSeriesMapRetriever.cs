/*
 * Works out which dive-graph series may be shown for one dive or for a set of dives, as a map from
 * GraphSeriesType to bool. A dive's product value picks one of two table families. Products 2 and
 * below, except the -1 used when no final log exists, get a table chosen by display mode alone.
 * All other products get a table chosen by mode and filled in from the OEM, air-integration,
 * deco-model and SAC settings. GetGraphValidityMapForSingleDive then forces Battery off and writes
 * the Albevia keys, and GetMergedValidityMap ORs the single-dive maps so that a series shows if
 * any dive allows it. Every call returns a new dictionary, and the one shared static, the
 * free-mode table, is only ever copied.
 */
using System.Collections.Generic;
using Assets.Scripts.AlbeviaTemp;
using Assets.Scripts.DiveLog.DataModel;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.SeriesDictionaries
{
    /// <summary>
    /// Holds no state besides FreeModeValidityMap, which is only read in order to copy it, so the
    /// public methods can be called in any order and from any number of callers.
    /// </summary>
    public static class ValidSeriesMapRetriever
    {
        /// <summary>
        /// Picks a table by display mode and fills the dive-dependent cells from the arguments:
        /// Pressure and PressureRate follow aiEnabled, Sac follows sacEnabled, and GF99 is on
        /// unless decoModel is 3. For example, mode 4 with aiEnabled false and decoModel 3 gives
        /// Pressure, PressureRate and GF99 off and leaves GasDensity on.
        /// </summary>
        public static Dictionary<GraphSeriesType, bool> GetValidityMapPostPredator(int oem, bool aiEnabled, int diveLogMode, int decoModel, bool sacEnabled)
        {
            switch (diveLogMode)
            {
                case 7:
                    // Return a copy. Callers such as GetGraphValidityMapForSingleDive write
                    // Battery and the Albevia keys into the result, and writing into the shared
                    // static map would carry those values into every later free-mode call.
                    return new Dictionary<GraphSeriesType, bool>(FreeModeValidityMap);
                // Modes 0 and 5 share the only table where CCR and CO2 can be on, and then only
                // when oem is 13. With oem 12 both are false while O2Sensor stays on.
                case 0:
                case 5:
                {
                    return new Dictionary<GraphSeriesType, bool>
                    {
                        { GraphSeriesType.Depth, true },
                        { GraphSeriesType.Deco, true },
                        { GraphSeriesType.Temperature, true },
                        { GraphSeriesType.O2H2N2, true },
                        { GraphSeriesType.Pressure, aiEnabled },
                        { GraphSeriesType.PressureRate, aiEnabled },
                        { GraphSeriesType.CCR, oem == 13 },
                        { GraphSeriesType.Sac, sacEnabled },
                        { GraphSeriesType.Battery, true },
                        { GraphSeriesType.O2Sensor, true },
                        { GraphSeriesType.Cns, true },
                        { GraphSeriesType.GF99, decoModel != 3 },
                        { GraphSeriesType.Ascent, true },
                        { GraphSeriesType.GasDensity, true },
                        { GraphSeriesType.CO2, oem == 13 },
                        { GraphSeriesType.GasSwitches, true },
                        { GraphSeriesType.Milestones, true },
                        { GraphSeriesType.Events, true },
                        { GraphSeriesType.NDL, true },
                    };
                }
                // Same as the 0/5 table except that CCR, O2Sensor and CO2 are fixed off, so the
                // oem argument has no effect for modes 1 and 6.
                case 1:
                case 6:
                {
                    return new Dictionary<GraphSeriesType, bool>
                    {
                        { GraphSeriesType.Depth, true },
                        { GraphSeriesType.Deco, true },
                        { GraphSeriesType.Temperature, true },
                        { GraphSeriesType.O2H2N2, true },
                        { GraphSeriesType.Pressure, aiEnabled },
                        { GraphSeriesType.PressureRate, aiEnabled },
                        { GraphSeriesType.CCR, false },
                        { GraphSeriesType.Sac, sacEnabled },
                        { GraphSeriesType.Battery, true },
                        { GraphSeriesType.O2Sensor, false },
                        { GraphSeriesType.Cns, true },
                        { GraphSeriesType.GF99, decoModel != 3 },
                        { GraphSeriesType.Ascent, true },
                        { GraphSeriesType.GasDensity, true },
                        { GraphSeriesType.CO2, false },
                        { GraphSeriesType.GasSwitches, true },
                        { GraphSeriesType.Milestones, true },
                        { GraphSeriesType.Events, true },
                        { GraphSeriesType.NDL, true },
                    };
                }
                // Mode 2 switches off Deco, O2H2N2, Cns, GF99, GasDensity and NDL as well as the
                // sensor series, and it ignores decoModel. Only the Pressure, PressureRate and Sac
                // cells still come from the arguments.
                case 2:
                {
                    return new Dictionary<GraphSeriesType, bool>
                    {
                        { GraphSeriesType.Depth, true },
                        { GraphSeriesType.Deco, false },
                        { GraphSeriesType.Temperature, true },
                        { GraphSeriesType.O2H2N2, false },
                        { GraphSeriesType.Pressure, aiEnabled },
                        { GraphSeriesType.PressureRate, aiEnabled },
                        { GraphSeriesType.CCR, false },
                        { GraphSeriesType.Sac, sacEnabled },
                        { GraphSeriesType.Battery, true },
                        { GraphSeriesType.O2Sensor, false },
                        { GraphSeriesType.Cns, false },
                        { GraphSeriesType.GF99, false },
                        { GraphSeriesType.Ascent, true },
                        { GraphSeriesType.GasDensity, false },
                        { GraphSeriesType.CO2, false },
                        { GraphSeriesType.GasSwitches, true },
                        { GraphSeriesType.Milestones, true },
                        { GraphSeriesType.Events, true },
                        { GraphSeriesType.NDL, false },
                    };
                }
                // Matches the default table except that GasDensity is off.
                case 3:
                {
                    return new Dictionary<GraphSeriesType, bool>
                    {
                        { GraphSeriesType.Depth, true },
                        { GraphSeriesType.Deco, true },
                        { GraphSeriesType.Temperature, true },
                        { GraphSeriesType.O2H2N2, true },
                        { GraphSeriesType.Pressure, aiEnabled },
                        { GraphSeriesType.PressureRate, aiEnabled },
                        { GraphSeriesType.CCR, false },
                        { GraphSeriesType.Sac, sacEnabled },
                        { GraphSeriesType.Battery, true },
                        { GraphSeriesType.O2Sensor, true },
                        { GraphSeriesType.Cns, true },
                        { GraphSeriesType.GF99,  decoModel != 3 },
                        { GraphSeriesType.Ascent, true },
                        { GraphSeriesType.GasDensity, false },
                        { GraphSeriesType.CO2, false },
                        { GraphSeriesType.GasSwitches, true },
                        { GraphSeriesType.Milestones, true },
                        { GraphSeriesType.Events, true },
                        { GraphSeriesType.NDL, true },
                    };
                }
                // Returns the same map as the default branch, so an unrecognised mode displays
                // like mode 4.
                case 4:
                {
                    return new Dictionary<GraphSeriesType, bool>
                    {
                        { GraphSeriesType.Depth, true },
                        { GraphSeriesType.Deco, true },
                        { GraphSeriesType.Temperature, true },
                        { GraphSeriesType.O2H2N2, true },
                        { GraphSeriesType.Pressure, aiEnabled },
                        { GraphSeriesType.PressureRate, aiEnabled },
                        { GraphSeriesType.CCR, false },
                        { GraphSeriesType.Sac, sacEnabled },
                        { GraphSeriesType.Battery, true },
                        { GraphSeriesType.O2Sensor, true },
                        { GraphSeriesType.Cns, true },
                        { GraphSeriesType.GF99,  decoModel != 3 },
                        { GraphSeriesType.Ascent, true },
                        { GraphSeriesType.GasDensity, true },
                        { GraphSeriesType.CO2, false },
                        { GraphSeriesType.GasSwitches, true },
                        { GraphSeriesType.Milestones, true },
                        { GraphSeriesType.Events, true },
                        { GraphSeriesType.NDL, true },
                    };
                }
                // Reached for any mode without a case, negatives included. Every table in this
                // method lists the same nineteen keys except the free-mode copy, so the mode alone
                // decides whether CO2 is present as a key.
                default:
                {
                    return new Dictionary<GraphSeriesType, bool>
                    {
                        { GraphSeriesType.Depth, true },
                        { GraphSeriesType.Deco, true },
                        { GraphSeriesType.Temperature, true },
                        { GraphSeriesType.O2H2N2, true },
                        { GraphSeriesType.Pressure, aiEnabled },
                        { GraphSeriesType.PressureRate, aiEnabled },
                        { GraphSeriesType.CCR, false },
                        { GraphSeriesType.Sac, sacEnabled },
                        { GraphSeriesType.Battery, true },
                        { GraphSeriesType.O2Sensor, true },
                        { GraphSeriesType.Cns, true },
                        { GraphSeriesType.GF99,  decoModel != 3 },
                        { GraphSeriesType.Ascent, true },
                        { GraphSeriesType.GasDensity, true },
                        { GraphSeriesType.CO2, false },
                        { GraphSeriesType.GasSwitches, true },
                        { GraphSeriesType.Milestones, true },
                        { GraphSeriesType.Events, true },
                        { GraphSeriesType.NDL, true },
                    };
                }
            }
        }

        /// <summary>
        /// Used by both table families for mode 7 and returned only as a copy, so its contents stay
        /// as written here. It has eighteen keys and no CO2 entry, so a free-mode map lacks that
        /// key rather than holding false. None of its values depend on the dive's settings.
        /// </summary>
        private static readonly Dictionary<GraphSeriesType, bool> FreeModeValidityMap = new Dictionary<GraphSeriesType, bool>
        {
            { GraphSeriesType.Depth, true },
            { GraphSeriesType.Deco, false },
            { GraphSeriesType.Temperature, true },
            { GraphSeriesType.O2H2N2, false },
            { GraphSeriesType.Pressure, false },
            { GraphSeriesType.PressureRate, false },
            { GraphSeriesType.CCR, false },
            { GraphSeriesType.Sac, false },
            { GraphSeriesType.Battery, true },
            { GraphSeriesType.O2Sensor, false },
            { GraphSeriesType.Cns, false },
            { GraphSeriesType.GF99, false },
            { GraphSeriesType.Ascent, true },
            { GraphSeriesType.GasDensity, false },
            { GraphSeriesType.GasSwitches, true },
            { GraphSeriesType.Milestones, true },
            { GraphSeriesType.Events, true },
            { GraphSeriesType.NDL, false },
        };

        /// <summary>
        /// Takes only the mode, so each cell that the other family computes from the dive
        /// (Pressure, PressureRate, Sac, GF99, CCR, CO2) is fixed off here, and Cns is off in every
        /// mode. The modes are grouped the same way as in GetValidityMapPostPredator: 0/5, 1/6, 2,
        /// 3, 4, 7 and the rest.
        /// </summary>
        public static Dictionary<GraphSeriesType, bool> GetToggleValidityMapPredatorAndBelow(int mode)
        {
            switch (mode)
            {
                // Returns the same free-mode copy as GetValidityMapPostPredator, so a mode-7 dive
                // gets the same table whatever its product.
                case 7:
                    return new Dictionary<GraphSeriesType, bool>(FreeModeValidityMap);
                // Differs from the 1/6 table below only in O2Sensor, which is on here.
                case 0:
                case 5:
                {
                    return new Dictionary<GraphSeriesType, bool>
                    {
                        { GraphSeriesType.Depth, true },
                        { GraphSeriesType.Deco, true },
                        { GraphSeriesType.Temperature, true },
                        { GraphSeriesType.O2H2N2, true },
                        { GraphSeriesType.Pressure, false },
                        { GraphSeriesType.PressureRate, false },
                        { GraphSeriesType.CCR, false },
                        { GraphSeriesType.Sac, false },
                        { GraphSeriesType.Battery, true },
                        { GraphSeriesType.O2Sensor, true },
                        { GraphSeriesType.Cns, false },
                        { GraphSeriesType.GF99,  false },
                        { GraphSeriesType.Ascent, true },
                        { GraphSeriesType.GasDensity, true },
                        { GraphSeriesType.CO2, false },
                        { GraphSeriesType.GasSwitches, true },
                        { GraphSeriesType.Milestones, true },
                        { GraphSeriesType.Events, true },
                        { GraphSeriesType.NDL, true },
                    };
                }
                case 1:
                case 6:
                {
                    return new Dictionary<GraphSeriesType, bool>
                    {
                        { GraphSeriesType.Depth, true },
                        { GraphSeriesType.Deco, true },
                        { GraphSeriesType.Temperature, true },
                        { GraphSeriesType.O2H2N2, true },
                        { GraphSeriesType.Pressure, false },
                        { GraphSeriesType.PressureRate, false },
                        { GraphSeriesType.CCR, false },
                        { GraphSeriesType.Sac, false },
                        { GraphSeriesType.Battery, true },
                        { GraphSeriesType.O2Sensor, false },
                        { GraphSeriesType.Cns, false },
                        { GraphSeriesType.GF99,  false },
                        { GraphSeriesType.Ascent, true },
                        { GraphSeriesType.GasDensity, true },
                        { GraphSeriesType.CO2, false },
                        { GraphSeriesType.GasSwitches, true },
                        { GraphSeriesType.Milestones, true },
                        { GraphSeriesType.Events, true },
                        { GraphSeriesType.NDL, true },
                    };
                }
                // Deco, O2H2N2, O2Sensor and NDL are off, but unlike mode 2 in the other family
                // GasDensity stays on.
                case 2:
                {
                    return new Dictionary<GraphSeriesType, bool>
                    {
                        { GraphSeriesType.Depth, true },
                        { GraphSeriesType.Deco, false },
                        { GraphSeriesType.Temperature, true },
                        { GraphSeriesType.O2H2N2, false },
                        { GraphSeriesType.Pressure, false },
                        { GraphSeriesType.PressureRate, false },
                        { GraphSeriesType.CCR, false },
                        { GraphSeriesType.Sac, false },
                        { GraphSeriesType.Battery, true },
                        { GraphSeriesType.O2Sensor, false },
                        { GraphSeriesType.Cns, false },
                        { GraphSeriesType.GF99, false },
                        { GraphSeriesType.Ascent, true },
                        { GraphSeriesType.GasDensity, true },
                        { GraphSeriesType.CO2, false },
                        { GraphSeriesType.GasSwitches, true },
                        { GraphSeriesType.Milestones, true },
                        { GraphSeriesType.Events, true },
                        { GraphSeriesType.NDL, false },
                    };
                }
                // Cases 3, 4 and default return equal maps here. Mode 3 does not switch GasDensity
                // off as it does in GetValidityMapPostPredator.
                case 3:
                {
                    return new Dictionary<GraphSeriesType, bool>
                    {
                        { GraphSeriesType.Depth, true },
                        { GraphSeriesType.Deco, true },
                        { GraphSeriesType.Temperature, true },
                        { GraphSeriesType.O2H2N2, true },
                        { GraphSeriesType.Pressure, false },
                        { GraphSeriesType.PressureRate, false },
                        { GraphSeriesType.CCR, false },
                        { GraphSeriesType.Sac, false },
                        { GraphSeriesType.Battery, true },
                        { GraphSeriesType.O2Sensor, true },
                        { GraphSeriesType.Cns, false },
                        { GraphSeriesType.GF99, false },
                        { GraphSeriesType.Ascent, true },
                        { GraphSeriesType.GasDensity, true },
                        { GraphSeriesType.CO2, false },
                        { GraphSeriesType.GasSwitches, true },
                        { GraphSeriesType.Milestones, true },
                        { GraphSeriesType.Events, true },
                        { GraphSeriesType.NDL, true },
                    };
                }
                case 4:
                {
                    return new Dictionary<GraphSeriesType, bool>
                    {
                        { GraphSeriesType.Depth, true },
                        { GraphSeriesType.Deco, true },
                        { GraphSeriesType.Temperature, true },
                        { GraphSeriesType.O2H2N2, true },
                        { GraphSeriesType.Pressure, false },
                        { GraphSeriesType.PressureRate, false },
                        { GraphSeriesType.CCR, false },
                        { GraphSeriesType.Sac, false },
                        { GraphSeriesType.Battery, true },
                        { GraphSeriesType.O2Sensor, true },
                        { GraphSeriesType.Cns, false },
                        { GraphSeriesType.GF99, false },
                        { GraphSeriesType.Ascent, true },
                        { GraphSeriesType.GasDensity, true },
                        { GraphSeriesType.CO2, false },
                        { GraphSeriesType.GasSwitches, true },
                        { GraphSeriesType.Milestones, true },
                        { GraphSeriesType.Events, true },
                        { GraphSeriesType.NDL, true },
                    };
                }
                default:
                {
                    return new Dictionary<GraphSeriesType, bool>
                    {
                        { GraphSeriesType.Depth, true },
                        { GraphSeriesType.Deco, true },
                        { GraphSeriesType.Temperature, true },
                        { GraphSeriesType.O2H2N2, true },
                        { GraphSeriesType.Pressure, false },
                        { GraphSeriesType.PressureRate, false },
                        { GraphSeriesType.CCR, false },
                        { GraphSeriesType.Sac, false },
                        { GraphSeriesType.Battery, true },
                        { GraphSeriesType.O2Sensor, true },
                        { GraphSeriesType.Cns, false },
                        { GraphSeriesType.GF99, false },
                        { GraphSeriesType.Ascent, true },
                        { GraphSeriesType.GasDensity, true },
                        { GraphSeriesType.CO2, false },
                        { GraphSeriesType.GasSwitches, true },
                        { GraphSeriesType.Milestones, true },
                        { GraphSeriesType.Events, true },
                        { GraphSeriesType.NDL, true },
                    };
                }
            }
        }

        /// <summary>
        /// A list of exactly one dive takes the single-dive path. Any other count, zero included,
        /// goes to the merge, which returns an empty map for an empty list. A null list throws on
        /// Count.
        /// </summary>
        public static Dictionary<GraphSeriesType, bool> GetGraphValidityMap(List<DiveLog> diveLogList)
        {
            return diveLogList.Count == 1 ? GetGraphValidityMapForSingleDive(diveLogList[0]) : GetMergedValidityMap(diveLogList);
        }

        /// <summary>
        /// Builds a new map for one dive, in this order: table lookup, Battery forced off, then the
        /// Albevia keys and the SAC override. Later steps overwrite earlier ones, so reordering them
        /// changes the result.
        /// </summary>
        public static Dictionary<GraphSeriesType, bool> GetGraphValidityMapForSingleDive(DiveLog diveLog)
        {
            // A dive without a final log gets -1, which GetValidityMap sends to the post-predator
            // tables rather than the mode-only ones.
            int product = diveLog.FinalLog?.Product ?? -1;
            bool aiEnabled = diveLog.IsAIEnabled();
            bool sacEnabled = diveLog.IsSACEnabled();
            // DisplayMode chooses the table in both families. Oem and DecoModel are read from the
            // header as well, but only the post-predator tables use them.
            var mode = diveLog.DiveLogHeader.DisplayMode;
            var validSeriesMap = GetValidityMap(product, diveLog.DiveLogHeader.Oem, aiEnabled, mode, diveLog.DiveLogHeader.DecoModel, sacEnabled);
            // Battery is set after the lookup, so the true that most tables hold for it never
            // reaches callers of this method or of the merge.
            validSeriesMap[GraphSeriesType.Battery] = false;
            AppendAlbeviaFields(diveLog, validSeriesMap);
            return validSeriesMap;
        }

        /// <summary>
        /// The four Albevia keys are always written, so every single-dive map holds them, whatever
        /// table it came from.
        /// </summary>
        private static void AppendAlbeviaFields(DiveLog diveLog, Dictionary<GraphSeriesType, bool> validSeriesMap)
        {
            // The Albevia check is made once and its result drives three series keys and the SAC
            // override below.
            var isAlbeviaDive = AlbeviaDiveLogUtil.IsAlbeviaDive(diveLog);
            validSeriesMap[GraphSeriesType.AlbeviaBuoyancy] = isAlbeviaDive;
            validSeriesMap[GraphSeriesType.AlbeviaPercentAir] = isAlbeviaDive;
            validSeriesMap[GraphSeriesType.AlbeviaRMV] = isAlbeviaDive;
            // Pumping is defunct, we don't want it to show ever
            validSeriesMap[GraphSeriesType.AlbeviaPumpingStatus] = false;
            // This must run after the table lookup, because Albevia dives override the SAC value
            // that the tables took from sacEnabled.
            if (isAlbeviaDive) validSeriesMap[GraphSeriesType.Sac] = false;
        }

        /// <summary>
        /// Sends a dive to one of the two table families. Only the mode reaches the older family;
        /// oem, aiEnabled, decoModel and sacEnabled are dropped there.
        /// </summary>
        private static Dictionary<GraphSeriesType, bool> GetValidityMap(int product, int oem, bool aiEnabled, int diveLogMode, int decoModel, bool sacEnabled)
        {
            // Product 2 gives the mode-only table, while product 3 or -1 gives the post-predator
            // table. A product such as -4 still counts as 2 and below and gets the mode-only
            // table.
            return product is <= 2 and not -1 ? GetToggleValidityMapPredatorAndBelow(diveLogMode) : GetValidityMapPostPredator(oem, aiEnabled, diveLogMode, decoModel, sacEnabled);
        }

        /// <summary>
        /// Combines dives by logical OR, so a series is on if any dive turns it on, and a false
        /// from one dive never clears a true from another. For example, if dive A has Pressure
        /// false and dive B has it true, the merge shows Pressure. If both have it false, it stays
        /// false as taken from dive A's map.
        /// </summary>
        public static Dictionary<GraphSeriesType, bool> GetMergedValidityMap(List<DiveLog> diveLogList)
        {
            var mergedMap = new Dictionary<GraphSeriesType, bool>();

            foreach (var diveLog in diveLogList)
            {
                // Each dive goes through the full single-dive steps first. Battery-off, the
                // Albevia keys and the Albevia SAC override therefore apply per dive, and an
                // Albevia dive's Sac false does not hide Sac when another dive has it true.
                var validitySingleDive = GetGraphValidityMapForSingleDive(diveLog);
                // Only the first dive meets an empty map, because each single-dive map holds at
                // least the four Albevia keys. That dive's map becomes the result and is then
                // changed in place, which touches no other map because
                // GetGraphValidityMapForSingleDive builds a new one on each call.
                if (mergedMap.Count == 0)
                {
                    mergedMap = validitySingleDive;
                }
                else
                {
                    foreach (var pair in validitySingleDive)
                    {
                        // Only true values are carried over, so a key missing from the first map
                        // stays missing if later dives hold it as false. CO2, which a free-mode
                        // first dive lacks, is added here when a later dive has it true, for
                        // example a mode-0 dive with oem 13.
                        if (pair.Value)
                        {
                            if (!mergedMap.ContainsKey(pair.Key)) mergedMap.Add(pair.Key, true);
                            else mergedMap[pair.Key] = true;
                        }
                    }
                }
            }

            // Battery and AlbeviaPumpingStatus are false in every merged map, because each
            // single-dive map writes them false and no dive can turn them on.
            return mergedMap;
        }
    }
}
