/*
 * Formats decompression settings from a dive log header for display: a short name for the deco
 * model and a conservatism string whose form depends on that model. Both methods switch on the
 * header's integer model value.
 */
using DiveLogModels;
using I2.Loc;

namespace Assets.Scripts.Utility
{
    using DiveLog = DiveLog.DataModel.DiveLog;
    public static class DecoModelUtil
    {
        private const string DECO_MODE_GF = "GF";
        private const string DECO_MODE_VPMB = "VPM-B";
        private const string DECO_MODE_VPMB_GFS = "VPM-B/GFS";
        private const string DECO_MODE_DCIEM = "DCIEM";
        /// <summary>
        /// Unknown model values fall back to the GF label, the same one used for gradient factors.
        /// </summary>
        public static string DecoModelString(int decoModel)
        {
            switch (decoModel)
            {
                case (int)DiveLogHeaderEnum.DecoModelEnum.GradientFactors:
                    return DECO_MODE_GF;
                case (int)DiveLogHeaderEnum.DecoModelEnum.Vpmb:
                    return DECO_MODE_VPMB;
                case (int)DiveLogHeaderEnum.DecoModelEnum.VpmbGfs:
                    return DECO_MODE_VPMB_GFS;
                case (int)DiveLogHeaderEnum.DecoModelEnum.DCIEM:
                    return DECO_MODE_DCIEM;
                default:
                    return DECO_MODE_GF;
            }
        }

        public static string GetConservatismString(DiveLog diveLog)
        {
            // Only positive VPM-B conservatism gets a plus sign; zero or negative values show as
            // 0.
            string vpmbConString = (diveLog.DiveLogHeader.VpmbConservatism > 0) ? $"+{diveLog.DiveLogHeader.VpmbConservatism}" : "0";
            switch (diveLog.DiveLogHeader.DecoModel)
            {
                case (int)DiveLogHeaderEnum.DecoModelEnum.DCIEM:
                    // DCIEM shows the localized not-applicable abbreviation instead of a number.
                    return $"{ScriptLocalization.dive_computer.not_applicable_abbreviation}";
                case (int)DiveLogHeaderEnum.DecoModelEnum.Vpmb:
                    return $"{vpmbConString}";
                case (int)DiveLogHeaderEnum.DecoModelEnum.VpmbGfs:
                    // For example, conservatism 3 with Gfs 90 gives +3/90.
                    return $"{vpmbConString}/{diveLog.DiveLogHeader.Gfs}";
                default:
                    // Gradient factors and any unknown model show low/high, for example 30/70.
                    return $"{diveLog.DiveLogHeader.GradientFactorLow}/{diveLog.DiveLogHeader.GradientFactorHigh}";
            }
        }
    }

}
