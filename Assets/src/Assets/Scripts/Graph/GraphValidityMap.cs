/*
 * Produces, for one dive, a map from the curve-name constants to on/off flags, chosen by product,
 * display mode, deco model, oem and the AI and SAC checks. The DiveLog overload reads these values
 * from the log and passes them to the private six-argument overload. The four-argument public
 * overload reaches that same point with an oem of 0. The six-argument overload picks the older or
 * the newer table, and each table switches on the mode: mode 7 returns one shared static map, and
 * every other mode builds a fresh dictionary. Every map that reaches a caller holds all fourteen
 * keys.
 */
using System.Collections.Generic;
using Assets.Scripts.DiveLog.DataModel;
using Assets.QuabeRix.Modules.GraphRender;

namespace Assets.Scripts.Graph
{
    /// <summary>
    /// Decides which chart curves apply to a dive. Every map it returns is keyed by the string
    /// constants below, each mapped to whether that curve applies.
    /// </summary>
    public static class GraphValidityMap
    {
        /// <summary>
        /// These strings are the keys callers look up in the returned maps, so renaming one changes
        /// every lookup.
        /// </summary>
        public const string DEPTH = "Depth";
        /// <summary>
        /// Some key strings differ from their constant names, for example TEMPERATURE is "Temp" and
        /// O2SENSOR is "O2", so lookups should use the constants.
        /// </summary>
        public const string TEMPERATURE = "Temp";
        public const string DECO = "Deco";
        public const string CNS = "CNS";
        public const string GF99 = "GF99";
        public const string GASES = "Gas";
        public const string PRESSURE = "Pressure";
        public const string BATTERY = "Battery";
        public const string O2SENSOR = "O2";
        public const string SAC = "SAC";
        public const string ASCENT = "Ascent";
        /// <summary>
        /// XCCR and CO2 are the only flags that depend on oem. Both can come out true only in the
        /// newer table, for modes 0 and 5 with oem 13.
        /// </summary>
        public const string XCCR = "XCCR";
        public const string GASDENSITY = "GasDensity";
        public const string CO2 = "CO2";

        /// <summary>
        /// When FinalLog is null, the product becomes -1, which selects the newer table instead of
        /// the older toggle table.
        /// </summary>
        public static Dictionary<string, bool> GetValidityMap(DiveLog.DataModel.DiveLog diveLog)
        {
            // The mode passed on is the header's DisplayMode. IsAIEnabled is called twice, once
            // for aiEnabled and again so that sacEnabled is true only when GtrEnabled and
            // IsAIEnabled are both true.
            return GetValidityMap(diveLog.FinalLog?.Product ?? -1,
                diveLog.DiveLogHeader.Oem,
                Assets.Scripts.DiveLogs.Utils.DiveLogUtils.DiveLogAIUtil.IsAIEnabled(diveLog),
                diveLog.DiveLogHeader.DisplayMode,
                diveLog.DiveLogHeader.DecoModel,
                Assets.Scripts.DiveLogs.Utils.DiveLogUtils.DiveLogGtrUtil.GtrEnabled(diveLog) && Assets.Scripts.DiveLogs.Utils.DiveLogUtils.DiveLogAIUtil.IsAIEnabled(diveLog));
        }

        /// <summary>
        /// This overload passes an oem of 0, so XCCR and CO2 can never come out true through it.
        /// </summary>
        public static Dictionary<string, bool> GetValidityMap(int product, bool aiEnabled, int diveLogMode, int decoModel, bool sacEnabled = false)
        {
            // sacEnabled defaults to false, so a caller that leaves it out gets SAC off in the
            // newer table.
            return GetValidityMap(product, 0, aiEnabled, diveLogMode, decoModel, sacEnabled);
        }

        /// <summary>
        /// A product of 2 or below uses the older table, but -1 means no final log and goes to the
        /// newer table. Example: product 2 uses the old table; product -1 or 3 uses the new one.
        /// </summary>
        private static Dictionary<string, bool> GetValidityMap(int product, int oem, bool aiEnabled, int diveLogMode, int decoModel, bool sacEnabled)
        {
            // Other negative products are not excluded, so a product of -5 or 0 also takes the
            // older table.
            if (product <= 2
                && product != -1)
            {
                // The older table reads only the mode; oem, aiEnabled, decoModel and sacEnabled
                // have no effect on this path.
                return GetToggleValidityMapPredatorAndBelow(diveLogMode);
            }

            // Every product above 2, and -1, ends up here.
            return GetValidityMapPostPredator(oem, aiEnabled, diveLogMode, decoModel, sacEnabled);
        }

        /// <summary>
        /// Every mode except 7 builds a new dictionary per call. PRESSURE always follows aiEnabled
        /// and SAC always follows sacEnabled. GF99 is off only when decoModel is 3.
        /// </summary>
        private static Dictionary<string, bool> GetValidityMapPostPredator(int oem, bool aiEnabled, int diveLogMode, int decoModel, bool sacEnabled)
        {
            // Modes 0 to 7 each have a case; any other value, such as 8 or -1, falls to default.
            switch (diveLogMode)
            {
                // Mode 7 returns a single shared static instance, so a caller that edits it
                // changes the result of every later mode-7 lookup.
                case 7:
                    return FreeModeValidityMap;
                case 0:
                case 5:
                    // In modes 0 and 5, XCCR and CO2 are on only when oem is 13.
                    return new Dictionary<string, bool>
                    {
                        [DEPTH] = true,
                        [DECO] = true,
                        [TEMPERATURE] = true,
                        [GASES] = true,
                        [PRESSURE] = aiEnabled,
                        [XCCR] = oem == 13,
                        [SAC] = sacEnabled,
                        [BATTERY] = true,
                        [O2SENSOR] = true,
                        [CNS] = true,
                        [GF99] = decoModel != 3,
                        [ASCENT] = true,
                        [GASDENSITY] = true,
                        [CO2] = oem == 13
                    };

                // Modes 1 and 6 match the 0/5 row, except that XCCR, O2SENSOR and CO2 are off
                // whatever the oem.
                case 1:
                case 6:
                    return new Dictionary<string, bool>
                    {
                        [DEPTH] = true,
                        [DECO] = true,
                        [TEMPERATURE] = true,
                        [GASES] = true,
                        [PRESSURE] = aiEnabled,
                        [XCCR] = false,
                        [SAC] = sacEnabled,
                        [BATTERY] = true,
                        [O2SENSOR] = false,
                        [CNS] = true,
                        [GF99] = decoModel != 3,
                        [ASCENT] = true,
                        [GASDENSITY] = true,
                        [CO2] = false
                    };
                // Mode 2 turns DECO, GASES, CNS, GF99 and GASDENSITY off whatever decoModel is.
                // Only depth, temperature, battery and ascent stay on, plus the AI-driven and
                // SAC-driven flags.
                case 2:
                    return new Dictionary<string, bool>
                    {
                        [DEPTH] = true,
                        [DECO] = false,
                        [TEMPERATURE] = true,
                        [GASES] = false,
                        [PRESSURE] = aiEnabled,
                        [XCCR] = false,
                        [SAC] = sacEnabled,
                        [BATTERY] = true,
                        [O2SENSOR] = false,
                        [CNS] = false,
                        [GF99] = false,
                        [ASCENT] = true,
                        [GASDENSITY] = false,
                        [CO2] = false
                    };

                // Mode 3 matches mode 4, except that GASDENSITY is off.
                case 3:
                    return new Dictionary<string, bool>
                    {
                        [DEPTH] = true,
                        [DECO] = true,
                        [TEMPERATURE] = true,
                        [GASES] = true,
                        [PRESSURE] = aiEnabled,
                        [XCCR] = false,
                        [SAC] = sacEnabled,
                        [BATTERY] = true,
                        [O2SENSOR] = true,
                        [CNS] = true,
                        [GF99] = decoModel != 3,
                        [ASCENT] = true,
                        [GASDENSITY] = false,
                        [CO2] = false
                    };

                // Mode 4 gives exactly the same flags as default.
                case 4:
                    return new Dictionary<string, bool>
                    {
                        [DEPTH] = true,
                        [DECO] = true,
                        [TEMPERATURE] = true,
                        [GASES] = true,
                        [PRESSURE] = aiEnabled,
                        [XCCR] = false,
                        [SAC] = sacEnabled,
                        [BATTERY] = true,
                        [O2SENSOR] = true,
                        [CNS] = true,
                        [GF99] = decoModel != 3,
                        [ASCENT] = true,
                        [GASDENSITY] = true,
                        [CO2] = false
                    };
                // Example: mode 9 with aiEnabled true gives PRESSURE true and GASDENSITY true,
                // with XCCR and CO2 off.
                default:
                    return new Dictionary<string, bool>
                    {
                        [DEPTH] = true,
                        [DECO] = true,
                        [TEMPERATURE] = true,
                        [GASES] = true,
                        [PRESSURE] = aiEnabled,
                        [XCCR] = false,
                        [SAC] = sacEnabled,
                        [BATTERY] = true,
                        [O2SENSOR] = true,
                        [CNS] = true,
                        [GF99] = decoModel != 3,
                        [ASCENT] = true,
                        [GASDENSITY] = true,
                        [CO2] = false
                    };
            }
        }

        /// <summary>
        /// Only DEPTH, TEMPERATURE, BATTERY and ASCENT are true here. Nothing in it depends on
        /// aiEnabled or sacEnabled, so PRESSURE and SAC stay off in mode 7 even when AI is enabled.
        /// </summary>
        private static readonly Dictionary<string, bool> FreeModeValidityMap = new Dictionary<string, bool>
        {
            [DEPTH] = true,
            [DECO] = false,
            [TEMPERATURE] = true,
            [GASES] = false,
            [PRESSURE] = false,
            [XCCR] = false,
            [SAC] = false,
            [BATTERY] = true,
            [O2SENSOR] = false,
            [CNS] = false,
            [GF99] = false,
            [ASCENT] = true,
            [GASDENSITY] = false,
            [CO2] = false
        };

        #region Old Toggle validity System
        /// <summary>
        /// In the older table, PRESSURE, SAC, CNS, GF99, XCCR and CO2 are always false. Only the
        /// mode changes DECO, GASES and O2SENSOR.
        /// </summary>
        private static Dictionary<string, bool> GetToggleValidityMapPredatorAndBelow(int mode)
        {
            // Mode 7 returns the same shared map as in the newer table, so both tables agree for
            // that mode.
            switch (mode)
            {
                case 7:
                    return FreeModeValidityMap;
                // In this table, modes 0, 5, 3, 4 and default all give identical flags. Only modes
                // 1 and 6 (O2SENSOR off) and mode 2 (DECO, GASES and O2SENSOR off) differ.
                case 0:
                case 5:
                    return new Dictionary<string, bool>
                    {
                        [DEPTH] = true,
                        [DECO] = true,
                        [TEMPERATURE] = true,
                        [GASES] = true,
                        [PRESSURE] = false,
                        [XCCR] = false,
                        [SAC] = false,
                        [BATTERY] = true,
                        [O2SENSOR] = true,
                        [CNS] = false,
                        [GF99] = false,
                        [ASCENT] = true,
                        [GASDENSITY] = true,
                        [CO2] = false
                    };
                // This row is the 0/5 row with O2SENSOR off.
                case 1:
                case 6:
                    return new Dictionary<string, bool>
                    {
                        [DEPTH] = true,
                        [DECO] = true,
                        [TEMPERATURE] = true,
                        [GASES] = true,
                        [PRESSURE] = false,
                        [XCCR] = false,
                        [SAC] = false,
                        [BATTERY] = true,
                        [O2SENSOR] = false,
                        [CNS] = false,
                        [GF99] = false,
                        [ASCENT] = true,
                        [GASDENSITY] = true,
                        [CO2] = false
                    };
                // Unlike mode 2 in the newer table, this row keeps GASDENSITY on.
                case 2:
                    return new Dictionary<string, bool>
                    {
                        [DEPTH] = true,
                        [DECO] = false,
                        [TEMPERATURE] = true,
                        [GASES] = false,
                        [PRESSURE] = false,
                        [XCCR] = false,
                        [SAC] = false,
                        [BATTERY] = true,
                        [O2SENSOR] = false,
                        [CNS] = false,
                        [GF99] = false,
                        [ASCENT] = true,
                        [GASDENSITY] = true,
                        [CO2] = false
                    };

                // This row is the same as the 0/5 row in this table.
                case 3:
                    return new Dictionary<string, bool>
                    {
                        [DEPTH] = true,
                        [DECO] = true,
                        [TEMPERATURE] = true,
                        [GASES] = true,
                        [PRESSURE] = false,
                        [XCCR] = false,
                        [SAC] = false,
                        [BATTERY] = true,
                        [O2SENSOR] = true,
                        [CNS] = false,
                        [GF99] = false,
                        [ASCENT] = true,
                        [GASDENSITY] = true,
                        [CO2] = false
                    };

                // This row is the same as the 0/5 row and mode 3 in this table.
                case 4:
                    return new Dictionary<string, bool>
                    {
                        [DEPTH] = true,
                        [DECO] = true,
                        [TEMPERATURE] = true,
                        [GASES] = true,
                        [PRESSURE] = false,
                        [XCCR] = false,
                        [SAC] = false,
                        [BATTERY] = true,
                        [O2SENSOR] = true,
                        [CNS] = false,
                        [GF99] = false,
                        [ASCENT] = true,
                        [GASDENSITY] = true,
                        [CO2] = false
                    };
                // Any other mode, such as 8, gets the same flags as modes 0 and 5 here.
                default:
                    return new Dictionary<string, bool>
                    {
                        [DEPTH] = true,
                        [DECO] = true,
                        [TEMPERATURE] = true,
                        [GASES] = true,
                        [PRESSURE] = false,
                        [XCCR] = false,
                        [SAC] = false,
                        [BATTERY] = true,
                        [O2SENSOR] = true,
                        [CNS] = false,
                        [GF99] = false,
                        [ASCENT] = true,
                        [GASDENSITY] = true,
                        [CO2] = false
                    };
            }
        }
        #endregion

        /// <summary>
        /// This writes into one static dictionary and returns it, so each call overwrites the map
        /// that earlier callers were handed.
        /// </summary>
        private static Dictionary<string, bool> GetValidDictionary(int bitmap)
        {
            ValidMapDictionary[DEPTH] = BitHelper.IsBitOn(bitmap, 2);
            ValidMapDictionary[DECO] = BitHelper.IsBitOn(bitmap, 4);
            ValidMapDictionary[TEMPERATURE] = BitHelper.IsBitOn(bitmap, 8);
            ValidMapDictionary[GASES] = BitHelper.IsBitOn(bitmap, 32);
            ValidMapDictionary[PRESSURE] = BitHelper.IsBitOn(bitmap, 64);
            ValidMapDictionary[XCCR] = BitHelper.IsBitOn(bitmap, 16384);
            ValidMapDictionary[SAC] = BitHelper.IsBitOn(bitmap, 512);
            ValidMapDictionary[BATTERY] = BitHelper.IsBitOn(bitmap, 128);
            ValidMapDictionary[O2SENSOR] = BitHelper.IsBitOn(bitmap, 256);
            ValidMapDictionary[CNS] = BitHelper.IsBitOn(bitmap, 4096);
            ValidMapDictionary[GF99] = BitHelper.IsBitOn(bitmap, 16);
            ValidMapDictionary[ASCENT] = BitHelper.IsBitOn(bitmap, 1024);
            ValidMapDictionary[GASDENSITY] = BitHelper.IsBitOn(bitmap, 32768);
            ValidMapDictionary[CO2] = BitHelper.IsBitOn(bitmap, 65536);
            return ValidMapDictionary;
        }

        private static readonly Dictionary<string, bool> ValidMapDictionary = new Dictionary<string, bool>();

        public static readonly int DefaultOn = -1;
        public static readonly int PredatorMissingMap = 4688;
        public static readonly int FreeModeBitMap = 1162;
    }
}
