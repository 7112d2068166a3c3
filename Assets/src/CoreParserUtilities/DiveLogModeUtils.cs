/*
 * Gives display labels for a dive's mode value and for a sample's circuit setting. The circuit
 * tests go through DiveLogSample.GetDiveMode, so IsOpenCircuit and GetCircuitModeName agree with
 * the mode value samples use. The Albevia test is forwarded to AlbeviaDiveLogUtil.
 */
using Assets.Scripts.AlbeviaTemp;
using CoreParserUtilities.Enums;

namespace CoreParserUtilities
{
    /// <summary>
    /// Names and tests for a dive's mode (header Mode/DisplayMode) and a sample's circuit setting.
    /// </summary>
    public static class DiveLogModeUtils
    {
        public static bool IsAlbeviaDive(DiveLog diveLog)
        {
            return AlbeviaDiveLogUtil.IsAlbeviaDive(diveLog);
        }

        /// <summary>
        /// Only mode decides the label. CC and BO share "CC/BO", and any unlisted mode gives an
        /// empty string.
        /// </summary>
        public static string GetModeName(int mode, int ocRecSubMode, int logVersion)
        {
            switch (mode)
            {
                case DiveMode.CC:
                case DiveMode.BO:
                    return "CC/BO";
                case DiveMode.OC_Tec:
                    return "OC Tec";
                case DiveMode.Gauge:
                    return "Gauge";
                case DiveMode.PPO2_Display:
                    return "PPO2 Display";
                case DiveMode.SC:
                    return "SC/BO";
                case DiveMode.OC:
                    return "OC Rec";
                case DiveMode.Freedive:
                    return "Free Dive";
                case DiveMode.Albevia:
                    return "Albevia";
                default:
                    return "";
            }
        }

        /// <summary>
        /// One of DiveLogSample's MODE_OC_BO, MODE_CC_BO or MODE_SC_BO.
        /// </summary>
        public static int GetDiveModeValueFromCircuitSetting(int circuitMode, int circuitSwitchType)
        {
            return DiveLogSample.GetDiveMode(circuitMode, circuitSwitchType);
        }

        public static bool IsOpenCircuit(int circuitMode, int circuitSwitchType)
        {
            // True only when the circuit setting maps to MODE_OC_BO; the CC and SC values give
            // false.
            return GetDiveModeValueFromCircuitSetting(circuitMode, circuitSwitchType) == DiveLogSample.MODE_OC_BO;
        }

        public static string GetCircuitModeName(int diveModeValue)
        {
            switch (diveModeValue)
            {
                case DiveLogSample.MODE_CC_BO:
                    return "CC/BO";
                case DiveLogSample.MODE_SC_BO:
                    return "SC/BO";
                // Any other value, including MODE_OC_BO and unknown values, is labelled "OC/BO".
                default:
                    return "OC/BO";
            }
        }
    }
}
